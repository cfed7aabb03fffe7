// Stand-in for the engine's (UnityEngine) WWW and WWWForm. No sockets: a request goes to the
// in-process handler registered for its URL's host; an unknown host, or no network, is an error.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWWForm
    {
        public readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int value) => AddField(fieldName, value.ToString());
    }

    public class WWW
    {
        /// <summary>Handlers by host name: each takes the URL's path and the form, and returns the body or throws.</summary>
        public static readonly Dictionary<string, Func<string, WWWForm, string>> Hosts = new Dictionary<string, Func<string, WWWForm, string>>();

        public readonly string url;
        public string text, error;
        public bool isDone = true;

        public WWW(string url) : this(url, new WWWForm()) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Uri uri = new Uri(url);
            if (Application.internetReachability == NetworkReachability.NotReachable || !Hosts.TryGetValue(uri.Host, out var handler))
            {
                error = "Couldn't resolve host name";
                return;
            }
            try { text = handler(uri.PathAndQuery, form); }
            catch (Exception e) { error = e.Message; }
        }

        public Texture2D texture => new Texture2D { name = url };
    }
}
