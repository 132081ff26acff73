// Stand-in for the engine's web requests (UnityWebRequest, WWWForm): real HTTP form posts through System.Net.Http.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    // SendWebRequest posts on a background task; the operation is done when the reply or the failure has come.
    // Game time stands still until then (the loop outruns real time), so a yielding coroutine sees it on the next frame.
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        string url;
        WWWForm form;

        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest { url = uri, form = formData };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            bool offline = Application.internetReachability == NetworkReachability.NotReachable;
            Task sending = Task.Run(async () =>
            {
                try
                {
                    if (offline)
                        throw new HttpRequestException("Cannot resolve destination host");
                    var content = new FormUrlEncodedContent(form.fields);
                    using (HttpResponseMessage reply = await client.PostAsync(url, content, cancel.Token))
                    {
                        downloadHandler.text = await reply.Content.ReadAsStringAsync();
                        if (!reply.IsSuccessStatusCode)
                            error = "HTTP/1.1 " + (int)reply.StatusCode + " " + reply.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.Message;
                }
                Thread.MemoryBarrier();
                operation.isDone = true;
            });
            sending.Wait();
            return operation;
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}
