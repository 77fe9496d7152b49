// Stand-in for the Unity engine (UnityEngine): plain replacement so the game runs without Unity.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    // Real HTTP on a background task: a GET, or a form POST when a WWWForm is given. `yield return www` waits for it.
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        volatile bool done;
        string _error, _text = "";
        byte[] _bytes = new byte[0];

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            // Unity requests the URL as given; this stub first rewrites it through WWW_REWRITE.
            string target = Rewrite(url);
            Task.Run(() =>
            {
                try
                {
                    using (var response = (form == null ? http.GetAsync(target) : http.PostAsync(target, new FormUrlEncodedContent(form.fields))).Result)
                    {
                        _bytes = response.Content.ReadAsByteArrayAsync().Result;
                        _text = Encoding.UTF8.GetString(_bytes);
                        if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (AggregateException e) { _error = e.InnerException is TaskCanceledException ? "Request timeout" : e.InnerException.Message; }
                catch (Exception e) { _error = e.Message; }
                done = true;
            });
        }

        public bool isDone { get { return done; } }
        public string error { get { return done ? _error : null; } }
        public string text { get { return done ? _text : ""; } }
        public string url { get; private set; }

        // The texture takes the downloaded PNG's size; anything else gives Unity's 8x8 placeholder.
        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (!done) return;
            int w, h;
            // Unity decodes the image into the texture's pixels; this stub sets only the width and
            // height.
            if (!Texture.PngSize(_bytes, out w, out h)) { w = 8; h = 8; }
            tex.width = w;
            tex.height = h;
        }

        // Frees the downloaded data.
        public void Dispose() { _bytes = new byte[0]; _text = ""; }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        // WWW_REWRITE="prefix=replacement;prefix=replacement": the first matching prefix is replaced.
        static string Rewrite(string url)
        {
            string rules = Environment.GetEnvironmentVariable("WWW_REWRITE");
            if (string.IsNullOrEmpty(rules) || url == null) return url;
            foreach (var rule in rules.Split(';'))
            {
                int eq = rule.IndexOf('=');
                if (eq <= 0) continue;
                string prefix = rule.Substring(0, eq);
                if (url.StartsWith(prefix, StringComparison.Ordinal)) return rule.Substring(eq + 1) + url.Substring(prefix.Length);
            }
            return url;
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }
}
