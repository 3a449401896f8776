// Stand-in for Unity's WWW: a real HTTP request (GET, or POST with a WWWForm) that a coroutine can
// wait for with "yield return www".
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        private readonly Task<(string text, string error)> request;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            request = Send(url, form);
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        /// <summary>The body of the answer; empty until it has come, or when the request failed.</summary>
        public string text
        {
            get { return isDone ? request.Result.text : string.Empty; }
        }

        /// <summary>Null unless the request failed or the server answered with an error status.</summary>
        public string error
        {
            get { return isDone ? request.Result.error : null; }
        }

        /// <summary>Escapes for a URL as Unity does: a space becomes '+'.</summary>
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        private static async Task<(string text, string error)> Send(string url, WWWForm form)
        {
            try
            {
                using HttpResponseMessage response = form == null
                    ? await client.GetAsync(url).ConfigureAwait(false)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception exception)
            {
                return (string.Empty, exception.Message);
            }
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }
}
