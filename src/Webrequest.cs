using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;

/// <summary>
/// One instance per request: the callbacks are single fields, and the component destroys itself
/// after answering.
/// </summary>
public class Webrequest : MonoBehaviour {
	public enum RequestStatus {
		RequestFailed = 0, 
		RequestSucceeded = 1
	}
	private static string baseurl = "https://live.api.example/";
	private static string betaurl = "https://beta.api.example/";	
	
	public delegate void RequestResponseDelegate(RequestStatus s, string response, object dico);
	protected RequestResponseDelegate dlg;
	protected Action<Texture2D> imageRequestCompletionHandler;
	
	public void SendJsonRequest(string action, string parameters, RequestResponseDelegate d) {
		dlg = d;
		
		// Distribution builds always use baseurl; betaserver only counts outside distribution.
		string url = (Data.distribution ? baseurl : (Data.betaserver ? betaurl : baseurl)) + action;
		
		WWWForm f = new WWWForm();
		// All parameters travel in the single form field "data"; passing a form makes WWW send a
		// POST.
		f.AddField("data", parameters);
		
		WWW w = new WWW(url, f);
		ConsoleLog.Log("Calling "+ url + " with Params: " + parameters );
		StartCoroutine(WaitForPostRequest(w));
		
	}
	
	/// <summary>
	/// The type must match exactly, so a long stored under "value" read as int gives default. A
	/// missing or null value or a non-dictionary also gives default.
	/// </summary>
	public static T GetDicoValue<T>(object o) {
		if (o != null && o.GetType() == typeof(Dictionary<string, object>)) {
			var d = o as Dictionary<string, object>;
			if (d.ContainsKey("value") && d["value"] != null) {
				var value = d["value"];
				if (value.GetType() == typeof(T)) {
					return (T)value;
				}
				ConsoleLog.Log("WWW Response Error ('value' is a " + value.GetType().ToString() + " instead of " + typeof(T).ToString());
			}		
		}
		return default(T);
	}
	
	protected IEnumerator WaitForPostRequest(WWW www) {
		yield return www;

		// check for errors
		if (www.error == null)
		{
			if (dlg != null ) {
				dlg(RequestStatus.RequestSucceeded, www.text, www.text.dictionaryFromJson());
			}
		} else {
			ConsoleLog.Log("WWW Error: "+ www.error + " (" + www.url + ")");
			if (dlg != null ) {
				dlg(RequestStatus.RequestFailed, www.error, null);
			}
		}  
		www.Dispose();
		
		// Destruction waits a frame, after the callback has run.
		EventManager.Instance.InvokeNextFrame(delegate {
				Destroy(this);
			});
	}
	
	public void RequestImage(string imageurl, Action<Texture2D> completionHandler){
		imageRequestCompletionHandler = completionHandler;
		WWW w = new WWW (imageurl);
		StartCoroutine(WaitForImageRequest(w));
	}
	
	protected IEnumerator WaitForImageRequest(WWW www) {
		yield return www;
		
		// LoadImageIntoTexture resizes the texture to the downloaded image. The handler is called
		// even when the download reported an error.
		Texture2D t = new Texture2D (900, 1600, TextureFormat.RGB24, false);
		www.LoadImageIntoTexture (t);
		www.Dispose ();
				
		imageRequestCompletionHandler(t);
		EventManager.Instance.InvokeNextFrame(delegate {
			Destroy(this);
		});

	}
	
	public static string md5(string input) {
		MD5 md5Hasher = MD5.Create();
		// ASCII turns non-ASCII characters into '?' before hashing. The result is 32 uppercase hex
		// characters.
		byte[] data = md5Hasher.ComputeHash(System.Text.Encoding.ASCII.GetBytes(input));
		// Create a new Stringbuilder to collect the bytes
		// and create a string.
		System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();
		
		// Loop through each byte of the hashed data 
		// and format each one as a hexadecimal string.
		for (int i = 0; i < data.Length; i++)
		{
			sBuilder.Append(data[i].ToString("X2"));
		}
		
		// Return the hexadecimal string.
		return sBuilder.ToString();
	}
}
