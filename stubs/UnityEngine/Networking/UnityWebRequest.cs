// Stand-in for Unity's engine: UnityEngine.Networking.UnityWebRequest, DownloadHandler and
// UnityWebRequestAsyncOperation (sent over WebTransport; the result is taken on the main thread,
// in the frame after the request was sent).
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// <summary>Yielded to wait for a request: done once its response (or error) has been taken.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest m_Request;

        protected override bool GetIsDone() { return m_Request.isDone; }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        readonly CancellationTokenSource m_Abort = new CancellationTokenSource();
        byte[] m_Body;
        Task<WebResponse> m_Task;
        int m_SentFrame;
        bool m_Done;

        public string method { get; set; }
        public string url { get; set; }

        /// <summary>Seconds before the request gives up; 0 waits for ever.</summary>
        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; } = -1;
        public string error { get; private set; }

        /// <summary>The request failed before a response came (the HTTP status is in responseCode).</summary>
        public bool isError { get { return isDone && error != null; } }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        /// <summary>A POST of postData, URL-escaped, as a form body.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer() };
            request.m_Body = Encoding.UTF8.GetBytes(WebTransport.Escape(postData));
            request.m_Headers["Content-Type"] = "application/x-www-form-urlencoded";
            return request;
        }

        /// <summary>A POST of the fields as key=value pairs joined by '&amp;', each part URL-escaped.</summary>
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer() };
            StringBuilder form = new StringBuilder();
            foreach (KeyValuePair<string, string> field in formFields)
            {
                if (form.Length > 0) form.Append('&');
                form.Append(WebTransport.Escape(field.Key)).Append('=').Append(WebTransport.Escape(field.Value));
            }
            request.m_Body = Encoding.UTF8.GetBytes(form.ToString());
            request.m_Headers["Content-Type"] = "application/x-www-form-urlencoded";
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            m_Headers[name] = value;
        }

        [Obsolete("UnityWebRequest.Send() has been renamed to SendWebRequest().")]
        public UnityWebRequestAsyncOperation Send()
        {
            m_Task = WebTransport.Send(method, url, m_Body, m_Headers, timeout, m_Abort.Token);
            m_SentFrame = Time.frameCount;
            return new UnityWebRequestAsyncOperation { m_Request = this };
        }

        /// <summary>False in the frame the request was sent; in any later frame the first look waits
        /// for the response (or error) and takes it in on the calling (main) thread, so the result
        /// comes on the next frame whatever the clock.</summary>
        public bool isDone
        {
            get
            {
                if (!m_Done && m_Task != null && Time.frameCount > m_SentFrame)
                {
                    WebResponse response = m_Task.Result;
                    responseCode = response.code;
                    error = response.error;
                    if (downloadHandler != null) downloadHandler.data = response.body ?? new byte[0];
                    m_Done = true;
                }
                return m_Done;
            }
        }

        public void Dispose()
        {
            m_Abort.Cancel();
        }
    }
}
