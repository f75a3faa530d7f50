// Stand-in for the engine's web requests (not the real engine): only URLs mapped by GAME_URL_MAP to this machine are fetched.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    // One finished GET, fetched synchronously so frames stay deterministic.
    internal class WebResponse
    {
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
        {
            UseProxy = false,
            ConnectTimeout = TimeSpan.FromSeconds(10)
        })
        {
            Timeout = TimeSpan.FromSeconds(10)
        };

        internal bool networkError;
        internal string error;
        internal byte[] bytes;
        internal readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal WebResponse(string url)
        {
            string mapped = Map(url);
            if (mapped == null)
            {
                networkError = true;
                error = "Cannot resolve destination host";
                return;
            }
            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Get, mapped))
                using (HttpResponseMessage response = client.Send(request))
                {
                    var body = new MemoryStream();
                    response.Content.ReadAsStream().CopyTo(body);
                    bytes = body.ToArray();
                    foreach (var h in response.Headers.NonValidated.Concat(response.Content.Headers.NonValidated))
                    {
                        headers[h.Key] = h.Value.ToString();
                    }
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception)
            {
                networkError = true;
                error = "Cannot connect to destination host";
                bytes = null;
            }
        }

        // The URL rewritten by the first GAME_URL_MAP prefix it starts with; null unless that gives http to this machine.
        private static string Map(string url)
        {
            foreach (string entry in (Environment.GetEnvironmentVariable("GAME_URL_MAP") ?? "").Split(';'))
            {
                int eq = entry.IndexOf('=');
                string prefix = eq > 0 ? entry.Substring(0, eq).Trim() : "";
                if (prefix.Length > 0 && url.StartsWith(prefix, StringComparison.Ordinal))
                {
                    string to = entry.Substring(eq + 1).Trim() + url.Substring(prefix.Length);
                    Uri uri;
                    return Uri.TryCreate(to, UriKind.Absolute, out uri) && uri.Scheme == "http" && uri.IsLoopback ? to : null;
                }
            }
            return null;
        }
    }

    public class WWW : CustomYieldInstruction
    {
        private static readonly Dictionary<string, WebResponse> cache = new Dictionary<string, WebResponse>();
        private readonly WebResponse response;
        private AssetBundle bundle;
        private bool bundleMade;

        static WWW()
        {
            EngineLoop.Resetting += () => cache.Clear();
        }

        /// <summary>
        /// The download runs inside this constructor, so it is finished when the constructor
        /// returns, whereas Unity's WWW starts it in the background.
        /// </summary>
        public WWW(string url)
        {
            response = new WebResponse(url);
        }

        private WWW(WebResponse response)
        {
            this.response = response;
        }

        // Downloads once per (url, version) while the program runs; later calls use the kept download.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            WebResponse r;
            string key = version + " " + url;
            if (!cache.TryGetValue(key, out r))
            {
                r = new WebResponse(url);
                if (r.error == null)
                {
                    cache[key] = r;
                }
            }
            return new WWW(r);
        }

        /// <summary>
        /// Never waits here, since the fetch is already done; Unity's WWW keeps waiting until the
        /// download finishes.
        /// </summary>
        public override bool keepWaiting
        {
            get { return false; }
        }

        /// <summary>
        /// Always true here, whereas Unity gives false while the download is still running.
        /// </summary>
        public bool isDone
        {
            get { return true; }
        }

        public string error
        {
            get { return response.error; }
        }

        public byte[] bytes
        {
            get { return response.bytes ?? new byte[0]; }
        }

        public string text
        {
            get { return new StreamReader(new MemoryStream(bytes), Encoding.UTF8).ReadToEnd(); }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!bundleMade)
                {
                    bundleMade = true;
                    bundle = response.bytes == null ? null : AssetBundle.LoadFromMemory(response.bytes);
                }
                return bundle;
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        private readonly string url;
        private WebResponse response;

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        // Fetches at once; the operation is done when it returns.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            response = new WebResponse(url);
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        public bool isNetworkError
        {
            get { return response != null && response.networkError; }
        }

        public string GetResponseHeader(string name)
        {
            string v;
            return response != null && response.headers.TryGetValue(name, out v) ? v : null;
        }

        public void Dispose()
        {
            response = null;
        }
    }
}
