// Stand-in for Unity's engine: UnityEngine.WWW (sent over WebTransport; the result is taken on the
// main thread, in the frame after the request was made).
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly CancellationTokenSource m_Abort = new CancellationTokenSource();
        readonly Task<WebResponse> m_Task;
        readonly int m_SentFrame = Time.frameCount;
        bool m_Done;
        byte[] m_Bytes;
        string m_Error;

        /// <summary>A GET of url.</summary>
        public WWW(string url) : this(url, null, new Dictionary<string, string>()) { }

        /// <summary>A POST of postData with the headers (a GET when postData is null).</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Task = WebTransport.Send(postData == null ? "GET" : "POST", url, postData, headers, 0, m_Abort.Token);
        }

        /// <summary>False in the frame the request was made; in any later frame the first look waits
        /// for the response (or error) and takes it in on the calling (main) thread, so the result
        /// comes on the next frame whatever the clock.</summary>
        public bool isDone
        {
            get
            {
                if (!m_Done && Time.frameCount > m_SentFrame)
                {
                    WebResponse response = m_Task.Result;
                    m_Bytes = response.body ?? new byte[0];
                    m_Error = response.error ?? (response.code >= 400 ? response.status : null);
                    m_Done = true;
                }
                return m_Done;
            }
        }

        public override bool keepWaiting { get { return !isDone; } }

        /// <summary>Null until done, and after a success.</summary>
        public string error { get { return isDone ? m_Error : null; } }

        public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public static string EscapeURL(string s)
        {
            return WebTransport.Escape(s);
        }

        public void Dispose()
        {
            m_Abort.Cancel();
        }
    }
}
