// Stand-in for the Unity engine: web requests (a real HTTP GET), and the analytics namespace the scripts name.
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        string url;

        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public Result result { get; private set; }

        public string error { get; private set; }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        // Done when the GET has finished on a worker thread.
        public AsyncOperation SendWebRequest()
        {
            var op = new AsyncOperation();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    using (var client = new WebClient { Encoding = Encoding.UTF8 }) downloadHandler.text = client.DownloadString(url);
                    result = Result.Success;
                }
                catch (WebException e)
                {
                    error = e.Message;
                    result = e.Response != null ? Result.ProtocolError : Result.ConnectionError;
                }
                op.done = true;
            });
            return op;
        }

        // Unity frees the request's native buffers here; the stand-in holds none.
        public void Dispose()
        {
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }
}

namespace UnityEngine.Analytics
{
    // AudioHelper enumerates its values.
    public enum Gender
    {
        Male,
        Female,
        Unknown
    }
}
