// Stand-in for UnityEngine (the Unity engine, not rebuilt): WWW, an HTTP request run in the background
// through System.Net.Http.HttpClient; a coroutine can yield on it until it is done.
using System;
using System.Collections;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        string errorText;
        byte[] received = new byte[0];

        // GET.
        public WWW(string url) : this(url, null, null) { }

        // POST when postData is given, else GET; headers as in Unity (Content-Type defaults to url-encoded form).
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            Task.Run(() => Send(url, postData, headers));
        }

        public bool isDone { get { return done; } }

        // Null on success; "<code> <reason>" for an HTTP error status; the failure message otherwise.
        public string error { get { return done ? errorText : null; } }

        public byte[] bytes { get { return done ? received : new byte[0]; } }

        public string text { get { return done ? Encoding.UTF8.GetString(received).TrimStart('\uFEFF') : ""; } }

        public override bool keepWaiting { get { return !done; } }

        // Aborts the request if it is still running.
        public void Dispose() { cancel.Cancel(); }

        async Task Send(string url, byte[] postData, Hashtable headers)
        {
            try
            {
                using (var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url))
                {
                    string contentType = "application/x-www-form-urlencoded";
                    if (headers != null)
                    {
                        foreach (DictionaryEntry h in headers)
                        {
                            string key = h.Key.ToString(), value = h.Value == null ? "" : h.Value.ToString();
                            if (key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = value;
                            else request.Headers.TryAddWithoutValidation(key, value);
                        }
                    }
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                    }
                    using (var response = await client.SendAsync(request, cancel.Token))
                    {
                        received = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                        if (!response.IsSuccessStatusCode)
                            errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                errorText = cancel.IsCancellationRequested ? "aborted" : "timeout";
            }
            catch (Exception e)
            {
                errorText = e.InnerException != null ? e.Message + " (" + e.InnerException.Message + ")" : e.Message;
            }
            finally
            {
                done = true;
            }
        }
    }
}
