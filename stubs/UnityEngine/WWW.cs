// Stand-in for the Unity engine: WWW, a download that a coroutine yields or polls (isDone). http(s) runs
// on HttpClient and completes on the frame loop; file:// reads the file. Only 127.0.0.1 and localhost are
// contacted: a request to any other host goes to the server LANRIVEX_SERVER names (same path and query),
// and fails when that is unset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();

        readonly string m_url;
        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        volatile bool m_done;
        string m_error;
        byte[] m_bytes = new byte[0];
        Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
        AssetBundle m_assetBundle;
        Hash128? m_cacheHash;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, new Dictionary<string, string>())
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_url = url;
            Start(postData, headers);
        }

        WWW(string url, Hash128 hash)
        {
            m_url = url;
            m_cacheHash = hash;
            if (Caching.IsVersionCached(url, hash))
                m_done = true;
            else
                Start(null, null);
        }

        /// <summary>A bundle from the cache when it holds this version (no download), else downloaded and
        /// cached.</summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            return new WWW(url, hash);
        }

        public string url
        {
            get { return m_url; }
        }

        public bool isDone
        {
            get { return m_done; }
        }

        public override bool keepWaiting
        {
            get { return !m_done; }
        }

        /// <summary>
        /// This is only 0 before completion and 1 after it, while Unity's WWW reports the fraction
        /// downloaded so far.
        /// </summary>
        public float progress
        {
            get { return m_done ? 1f : 0f; }
        }

        public string error
        {
            get { return m_done ? m_error : null; }
        }

        public byte[] bytes
        {
            get { return m_done ? m_bytes : new byte[0]; }
        }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return m_done ? m_responseHeaders : new Dictionary<string, string>(); }
        }

        /// <summary>The bundle the URL names (see AssetBundle), once the request has ended well.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_done || !string.IsNullOrEmpty(m_error))
                    return null;
                if (ReferenceEquals(m_assetBundle, null))
                    m_assetBundle = AssetBundle.FromUrl(m_url);
                return m_assetBundle;
            }
        }

        public void Dispose()
        {
            m_cancel.Cancel();
        }

        void Start(byte[] postData, Dictionary<string, string> headers)
        {
            Uri uri;
            if (!Uri.TryCreate(m_url, UriKind.Absolute, out uri))
            {
                Finish(null, "Invalid URL: " + m_url, null);
                return;
            }
            if (uri.IsFile)
            {
                Task.Run(() => File.ReadAllBytes(uri.LocalPath)).ContinueWith(t =>
                    Finish(t.IsFaulted ? null : t.Result, t.IsFaulted ? "Couldn't open file " + uri.LocalPath : null, null));
                return;
            }
            if (uri.Host != "127.0.0.1" && uri.Host != "localhost")
            {
                string server = Environment.GetEnvironmentVariable("LANRIVEX_SERVER");
                if (string.IsNullOrEmpty(server))
                {
                    Finish(null, "Cannot resolve destination host: " + uri.Host, null);
                    return;
                }
                uri = new Uri(server.TrimEnd('/') + uri.PathAndQuery);
            }
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            Send(request);
        }

        async void Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await s_client.SendAsync(request, m_cancel.Token))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                    Finish(body, error, headers);
                }
            }
            catch (Exception e)
            {
                Finish(null, e is OperationCanceledException ? "Aborted" : e.Message, null);
            }
        }

        /// <summary>The result becomes visible on the main thread, at the start of a frame.</summary>
        void Finish(byte[] body, string error, Dictionary<string, string> headers)
        {
            EngineLoop.RunOnMainThread(() =>
            {
                m_bytes = body ?? new byte[0];
                m_error = error;
                if (headers != null)
                    m_responseHeaders = headers;
                if (error == null && m_cacheHash.HasValue)
                    Caching.Add(m_url, m_cacheHash.Value);
                m_done = true;
            });
        }
    }

    /// <summary>Form fields sent as application/x-www-form-urlencoded.</summary>
    public class WWWForm
    {
        readonly StringBuilder m_data = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_data.Length > 0)
                m_data.Append('&');
            // Uri.EscapeDataString writes a space as %20, while Unity's form encoder writes it as
            // +; both decode the same as form data.
            m_data.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(m_data.ToString()); }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
