// Stand-in for Unity's UnityEngine.Networking: UnityWebRequest (the real request is made with the
// framework's own WebRequest/HttpWebRequest on a background thread; the AsyncOperation that
// SendWebRequest returns is done when the answer is in), UploadHandlerRaw, DownloadHandlerBuffer and
// DownloadHandlerTexture (its texture is a blank placeholder holding the downloaded bytes' name).
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UploadHandler
    {
        internal byte[] m_data;

        public byte[] data => m_data;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_data = data; }
    }

    public class DownloadHandler
    {
        internal byte[] m_data = new byte[0];

        public byte[] data => m_data;

        internal virtual void Received(string url, byte[] bytes) { m_data = bytes ?? new byte[0]; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture() { }

        /// <summary>
        /// The readable argument is ignored here. In Unity it decides whether the downloaded
        /// texture's pixels can be read from script.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }

        /// <summary>A blank placeholder named after the URL the bytes came from.</summary>
        public Texture2D texture { get; private set; }

        internal override void Received(string url, byte[] bytes)
        {
            base.Received(url, bytes);
            texture = new Texture2D(2, 2) { name = url };
        }
    }

    public class UnityWebRequest : IDisposable
    {
        private readonly System.Collections.Generic.List<(string name, string value)> m_headers =
            new System.Collections.Generic.List<(string, string)>();

        private UnityWebRequestAsyncOperation m_operation;

        public UnityWebRequest(string url)
        {
            this.url = url;
            method = "GET";
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };

        public string url { get; }

        public string method { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        /// <summary>The HTTP status, or 0 when no answer came.</summary>
        public long responseCode { get; private set; }

        /// <summary>No answer came (connection refused, name not resolved, timeout...).</summary>
        public bool isNetworkError { get; private set; }

        public bool isDone => m_operation != null && m_operation.isDone;

        /// <summary>
        /// The name is not checked here. Unity throws an ArgumentException for a null or empty
        /// header name.
        /// </summary>
        public void SetRequestHeader(string name, string value) { m_headers.Add((name, value)); }

        /// <summary>
        /// Starts the request on a background thread; the operation is done when it has finished.
        /// A request is sent once: sending it again throws, as in Unity.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again");
            m_operation = new UnityWebRequestAsyncOperation();
            var thread = new Thread(Run) { IsBackground = true, Name = "UnityWebRequest" };
            thread.Start();
            return m_operation;
        }

        private void Run()
        {
            try
            {
                WebRequest request = WebRequest.Create(url);
                request.Method = method;
                foreach ((string name, string value) in m_headers) SetHeader(request, name, value);
                byte[] body = uploadHandler?.data;
                if (body != null && body.Length > 0 && !(request is FileWebRequest))
                {
                    if (string.IsNullOrEmpty(request.ContentType)) request.ContentType = "application/octet-stream";
                    request.ContentLength = body.Length;
                    using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                using (WebResponse response = request.GetResponse())
                {
                    responseCode = response is HttpWebResponse http ? (long)http.StatusCode : 200;
                    downloadHandler?.Received(url, ReadAll(response));
                }
            }
            catch (WebException e) when (e.Response is HttpWebResponse http)
            {
                responseCode = (long)http.StatusCode;
                try { downloadHandler?.Received(url, ReadAll(http)); } catch (Exception) { }
                http.Dispose();
            }
            catch (Exception)
            {
                responseCode = 0;
                isNetworkError = true;
            }
            finally
            {
                m_operation.MarkDone();
            }
        }

        private static void SetHeader(WebRequest request, string name, string value)
        {
            if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
            {
                request.ContentType = value;
                return;
            }
            if (request is HttpWebRequest http)
            {
                if (string.Equals(name, "User-Agent", StringComparison.OrdinalIgnoreCase)) { http.UserAgent = value; return; }
                if (string.Equals(name, "Accept", StringComparison.OrdinalIgnoreCase)) { http.Accept = value; return; }
            }
            request.Headers[name] = value;
        }

        private static byte[] ReadAll(WebResponse response)
        {
            using (Stream s = response.GetResponseStream())
            using (var ms = new MemoryStream())
            {
                s?.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Dispose does nothing here. In Unity it releases the request's native resources and, by
        /// default, its upload and download handlers.
        /// </summary>
        public void Dispose() { }
    }
}
