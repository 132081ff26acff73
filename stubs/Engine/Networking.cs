// Stand-in for the engine's web requests (UnityWebRequest, WWWForm): real HTTP form posts through System.Net.Http.
using System;
using System.Collections.Generic;
using System.Net.Http;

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

    // SendWebRequest posts at once and waits for the reply or the failure: game time stands still until then (the loop
    // outruns real time), so a yielding coroutine sees the done operation on the next frame.
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();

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
            try
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                    throw new HttpRequestException("Cannot resolve destination host");
                using (HttpResponseMessage reply = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).GetAwaiter().GetResult())
                {
                    downloadHandler.text = reply.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!reply.IsSuccessStatusCode)
                        error = "HTTP/1.1 " + (int)reply.StatusCode + " " + reply.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        public void Dispose()
        {
        }
    }
}
