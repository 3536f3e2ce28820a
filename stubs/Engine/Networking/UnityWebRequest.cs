// Stands in for Unity's UnityWebRequest (UnityEngine.Networking): real HTTP through one shared HttpClient,
// run in the background; a coroutine yields the async operation and resumes once isDone.
// A URL without a scheme is taken as http; file:// reads the file. Env UNITY_WEB_REDIRECT=http://127.0.0.1:PORT
// sends every http(s) request to that address, keeping path, query and the original Host header.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly string url;
        public int timeout; // seconds, 0 = none
        public DownloadHandler downloadHandler = new DownloadHandler();
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        volatile bool done; // written last by the background task, so the results above are visible once it is set
        public bool isDone => done;

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Interlocked.Increment(ref EngineHost.pendingRequests);
            Task.Run(Send);
            return new UnityWebRequestAsyncOperation(this);
        }

        async Task Send()
        {
            try
            {
                Uri address = new Uri(url.Contains("://") ? url : "http://" + url);
                if (address.IsFile)
                {
                    downloadHandler.data = await File.ReadAllBytesAsync(address.LocalPath);
                }
                else
                {
                    var message = new HttpRequestMessage(HttpMethod.Get, address);
                    string redirect = Environment.GetEnvironmentVariable("UNITY_WEB_REDIRECT");
                    if (!string.IsNullOrEmpty(redirect))
                    {
                        message.RequestUri = new Uri(new Uri(redirect), address.PathAndQuery);
                        message.Headers.Host = address.Authority;
                    }
                    using var cancel = new CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : Timeout.InfiniteTimeSpan);
                    using HttpResponseMessage response = await client.SendAsync(message, cancel.Token);
                    responseCode = (long)response.StatusCode;
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    if (responseCode >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/" + response.Version + " " + responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                isNetworkError = true;
                error = "Request timeout";
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            done = true;
            Interlocked.Decrement(ref EngineHost.pendingRequests);
        }

        // Nothing native to free here.
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public override bool isDone => webRequest.isDone;
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? "" : Encoding.UTF8.GetString(data);
    }

    // Only the hook that subclasses override; src/ never attaches one to a request.
    public class CertificateHandler
    {
        protected virtual bool ValidateCertificate(byte[] certificateData) => false;
    }
}
