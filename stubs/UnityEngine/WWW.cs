// Stand-in for the Unity engine: WWW and WWWForm over a real HttpClient. The setting GAME_SERVER_URL (environment
// variable), when set, replaces the scheme and host of every request, so runs reach a server on this machine.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
    }

    public class WWW
    {
        /// <summary>
        /// The twenty-second timeout turns a slow request into an error here; Unity's WWW sets no
        /// timeout of its own.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task<(string text, string error)> request;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = Redirect(url);
            HttpContent body = form == null ? null : new FormUrlEncodedContent(form.fields);
            request = Send(this.url, body);
        }

        public string url { get; }
        public bool isDone { get { return request.IsCompleted; } }
        public string text { get { return isDone ? request.Result.text : ""; } }
        public string error { get { return isDone ? request.Result.error : null; } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }

        static string Redirect(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out Uri original)) return url;
            return server.TrimEnd('/') + original.PathAndQuery;
        }

        static async Task<(string, string)> Send(string url, HttpContent body)
        {
            try
            {
                using (HttpResponseMessage response = body == null ? await client.GetAsync(url) : await client.PostAsync(url, body))
                {
                    string text = await response.Content.ReadAsStringAsync();
                    return response.IsSuccessStatusCode ? (text, null) : (text, (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e) { return ("", e.Message); }
        }
    }
}
