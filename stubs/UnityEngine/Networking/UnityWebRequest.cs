// Stand-in for the Unity engine's UnityWebRequest: a real HTTP GET through HttpClient, allowed only to this machine (UnityEngine.Networking).
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(Func<bool> poll) : base(poll)
        {
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3,
        }

        private static HttpClient s_client;
        private volatile bool _done;

        private UnityWebRequest(string url)
        {
            this.url = url;
        }

        private string url { get; }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public Result result { get; private set; }

        public string error { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            result = Result.InProgress;
            Task.Run(Run);
            return new UnityWebRequestAsyncOperation(() => _done);
        }

        private async Task Run()
        {
            try
            {
                var uri = new Uri(url);
                Uri proxy = ProxyFor(uri);
                // Hosts other than loopback fail with ConnectionError unless the default proxy is
                // itself on loopback, whereas Unity's UnityWebRequest may reach any host.
                if (!uri.IsLoopback && (proxy == null || !proxy.IsLoopback))
                {
                    Fail(Result.ConnectionError, "Cannot connect to destination host (only 127.0.0.1 may be reached; set HTTP_PROXY to a local proxy)");
                    return;
                }
                // Every request shares one HttpClient with a fixed 10-second timeout, while
                // Unity's timeout defaults to 0, which means no timeout.
                s_client ??= new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                using (HttpResponseMessage response = await s_client.GetAsync(uri))
                {
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        result = Result.Success;
                    }
                    else
                    {
                        Fail(Result.ProtocolError, "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase);
                    }
                }
            }
            catch (Exception e)
            {
                Fail(Result.ConnectionError, e.Message);
            }
            finally
            {
                _done = true;
            }
        }

        private static Uri ProxyFor(Uri uri)
        {
            IWebProxy proxy = HttpClient.DefaultProxy;
            if (proxy == null || proxy.IsBypassed(uri))
            {
                return null;
            }
            Uri p = proxy.GetProxy(uri);
            return p == null || p == uri ? null : p;
        }

        private void Fail(Result r, string message)
        {
            result = r;
            error = message;
        }

        /// <summary>
        /// Dispose does nothing in this stub, while Unity's releases the request's native
        /// resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
