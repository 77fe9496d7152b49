/*
 * Shows one button per language that Language.GetLanguages returns, labelled with its native name
 * from the languages map. A button switches the language and tells Main. The close button leaves
 * for the game page and shows the options popup again.
 */
using UnityEngine;
	using System;
	using System.Collections.Generic;

	public class LanguagePage : PageComponent {
	
		Dictionary<string, string> languages = new Dictionary<string, string>();
	
		public LanguagePage ()
		{
		}
		
		public void Start (){
		
			languages.Add (LanguageCode.EN.ToString (), "English");
			languages.Add (LanguageCode.FR.ToString(), "Français");
			languages.Add (LanguageCode.DE.ToString (), "Deutsch");
			languages.Add (LanguageCode.NL.ToString (), "Nederlands");
			languages.Add (LanguageCode.ES.ToString (), "Español");
			languages.Add (LanguageCode.PT.ToString (), "Português");
			languages.Add (LanguageCode.IT.ToString (), "Italiano");
			languages.Add (LanguageCode.RU.ToString (), "Русский");
			languages.Add (LanguageCode.ZH.ToString (), "简体中国");
			languages.Add (LanguageCode.ZH_TW.ToString (), "中國傳統");
			languages.Add (LanguageCode.JA.ToString (), "日本の");
			
			EntityFactory.CreateButtonGameObject(this.gameObject, new Vector2 (Futile.screen.width - 40 * Main.Instance.SpriteScale, Futile.screen.height - 40 * Main.Instance.SpriteScale), OnBtnBack, string.Empty, "btnclose.png", "btnclose.png",  "LuckiestGuy", Color.white, Color.black, 24);
		
			// Places six buttons per column, top down at steps of one seventh of the screen
			// height: the first six at x -125, then the right column at +125. The seventh language
			// goes to the top of the right column.
			int i = 0;
			int x = -125;
			
			foreach (string lg in Language.GetLanguages()) {
				// Copied for each iteration so that every button's closure switches to its own
				// language.
				string curlang = lg;
				string langlabel = lg;
				languages.TryGetValue (lg, out langlabel);
				
				StdButton btn = new StdButton (langlabel, true); 
				btn.SignalRelease += delegate(FButton b) {
					Language.SwitchLanguage (curlang);
					Main.Instance.LanguageChanged ();
				};
				btn.SetPosition (Futile.screen.halfWidth + x * Main.Instance.SpriteScale, Futile.screen.height - (i+1) * (Futile.screen.height / 7));
				
				this.AddChild (btn);
				
				i++;
				if (i == 6) {
					x = 125;
					i = 0;
				}
			}
		}
	
		/// <summary>
		/// Destroys this page, creates the options popup, goes to the game page immediately, then
		/// shows the popup.
		/// </summary>
		void Close ()
		{			
			Destroy (this.gameObject);
			GameObject go = EntityFactory.CreatePage (Main.Instance.gameObject, "OptionsPopup");
			Main.Instance.GoToPage (Main.Instance.Gamepage, PageTransitionType.Immediate);
			go.GetComponent<OptionsPopup> ().Show ();
		}
		
		void OnBtnBack ()
		{
			Close ();
		}
		
		public void HandleAddedToStage ()
		{
			Futile.instance.camera.backgroundColor = ColorTools.ColorFromHexa (0xfedc96);
		}
		
		public void HandleRemovedFromStage () 
		{
		}
	}
