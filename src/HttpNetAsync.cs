/*
 * Uploads messages from a background thread. SendMessage appends to a list under the write lock.
 * The thread started in the constructor takes the oldest entry, releases the lock, then encrypts
 * and posts it, and sleeps ten seconds whenever the list is empty. Responses arrive
 * asynchronously: 200 reports success to m_callback, and 403 and 422 count as success too, but
 * only after the event actions, status and decrypted server reply are sent to a second endpoint.
 * OnQuit ends the loop by aborting the thread.
 */
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

public class HttpNetAsync : NetHttpBase
{

    private HttpCallback m_callback = null;
    /// <summary>
    /// Guards m_lst between SendMessage callers and the post thread.
    /// </summary>
    private ReaderWriterLockSlim m_lock = new ReaderWriterLockSlim();
    /// <summary>
    /// Pending messages, oldest first.
    /// </summary>
    private List<string> m_lst = new List<string>();
    private Thread m_post = null;
    private bool m_isQuit = false;
    private string m_Schema_URL = "https://console.datalog.example/validation/datalog";

    /// <summary>
    /// Its length is the count of leading bytes that ConvertStreamToString tells Decrypt to skip.
    /// </summary>
    private byte[] Header = new byte[]{};

    public HttpNetAsync(string url, string key, HttpCallback callback)
        : base(url, key)
    {

        m_callback = callback;
        // The thread starts at construction, so a message queued right away is sent without any
        // other call.
        m_post = new Thread(new ThreadStart(AysncPostThread));
        m_post.Name = "match3-es-netpost";
        m_post.Start();

    }

    /// <summary>
    /// Overridden to do nothing, so SetHeader calls add no headers to this class's posts.
    /// </summary>
    public override void SetHeader(string header, string val)
    {
    }

    public void OnPause(bool isPause)
    {
    }

    public void OnQuit()
    {
        // A second call returns at once.
        if (m_isQuit)
        {
            return;
        }
        if (m_post != null)
        {
            // Aborting raises ThreadAbortException in AysncPostThread; its handler logs it and
            // resets the abort, so the thread method returns.
            m_post.Abort();
            m_post = null;
        }

        m_isQuit = true;
    }

    /// <summary>
    /// Callable from any thread. The message waits until the post thread reaches it, up to ten
    /// seconds if that thread is sleeping.
    /// </summary>
    public void SendMessage(string message)
    {
        m_lock.EnterWriteLock();
        try
        {
            m_lst.Add(message);
        }
        finally
        {
            m_lock.ExitWriteLock();
        }
    }

    public void AysncPostThread()
    {
        try
        {
            while (!m_isQuit)
            {
                m_lock.EnterWriteLock();
                try
                {
                    if (m_lst.Count > 0)
                    {
                        string message = m_lst[0];
                        // The message is removed before posting, so a post that throws is not
                        // retried.
                        m_lst.RemoveAt(0);
                        // Posted outside the lock, so SendMessage never waits for an upload.
                        m_lock.ExitWriteLock();
                        Post(message);
                    }
                }
                catch (Exception)
                {
                    // An exception from Post reports failure. The lock was already released, so
                    // the finally block skips the sleep and the next message is tried at once.
                    m_callback.Invoke(false);
                }
                finally
                {
                    // Wait only when the queue was empty (the lock is still held); else send the next one.
                    if (m_lock.IsWriteLockHeld)
                    {
                        m_lock.ExitWriteLock();
                        Thread.Sleep(10000);
                    }
                }
            }
        }
        catch (ThreadAbortException ex)
        {
            DebugView.assert("AysncPostThread ThreadAbortException:" + ex.Message);
            Thread.ResetAbort();
        }
    }

    public override void Post(string message)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
        request.ContentType = ContentType;
        request.Method = "POST";
        request.KeepAlive = false;

        // 添加header
        foreach (var header in m_headers)
        {
            request.Headers.Add(header.Key, header.Value);
        }

        // 加密
        string cipher_message = RijndaelMgr.Encrypt128(message, Key);
        byte[] data = Encoding.Default.GetBytes(cipher_message);
        request.ContentLength = data.Length;
        using (Stream stream = request.GetRequestStream())
        {
            stream.Write(data, 0, data.Length);
        }
        // 异步回包
        request.BeginGetResponse((asyncResult) => { OnResponse(asyncResult, message); }, request);
    }

    public void OnResponse(IAsyncResult asyncResult, string message)
    {
        try
        {
            HttpWebRequest request = asyncResult.AsyncState as HttpWebRequest;
            try
            {
                using HttpWebResponse response = request.EndGetResponse(asyncResult) as HttpWebResponse;
                // 403 and 422 are reported to the schema endpoint and still count as delivered, so
                // m_callback gets true for them as well as for 200.
                bool isCheckSchema = response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == (HttpStatusCode)422;
                if (isCheckSchema)
                {
                    OnCheckSchema(response, message);
                    DebugView.assert($"校验Schema出错：{response.StatusCode} message:{message}");
                }
                m_callback.Invoke(response.StatusCode == HttpStatusCode.OK || isCheckSchema);
                if (response != null)
                {
                    response.Close();
                }
                if (request != null)
                {
                    request.Abort();
                }
            }
            catch (WebException ex)
            {
                // Error statuses arrive as a WebException. With no response at all the status is
                // taken as 500, which counts as failure.
                HttpWebResponse res = ex.Response as HttpWebResponse;
                HttpStatusCode statusCode = res != null ? res.StatusCode: HttpStatusCode.InternalServerError;
                if (res != null)
                {
                    // Every error response is reported, but only 403 and 422 pass true to the
                    // callback.
                    OnCheckSchema(res, message);
                }
                bool isCheckSchema = statusCode == HttpStatusCode.Forbidden || statusCode == (HttpStatusCode)422;
                if (isCheckSchema)
                {
                    DebugView.assert($"校验Schema出错：{statusCode}, Message : {message}, ex.Message: {ex.Message}");
                }
                m_callback.Invoke(isCheckSchema);
                if (request != null)
                {
                    request.Abort();
                }
            }
            catch (Exception ex)
            {
                DebugView.assert("上传ES事件出错：" + ex.Message + ", Message : " + message);
                m_callback.Invoke(false);
                if (request != null)
                {
                    request.Abort();
                }
            }
        }
        catch (Exception ex)
        {
            DebugView.assert("上传ES事件出错：" + ex.Message + ", Message : " + message);
            m_callback.Invoke(false);
        }
    }

    /// <summary>
    /// The report combines the event actions from the original plain message, the numeric status
    /// and the decrypted server body, and is posted unencrypted.
    /// </summary>
    private void OnCheckSchema(HttpWebResponse res, string message)
    {
        // json body 参数
        var jsonBody = new JObject()
        {
            ["events"] = OnGetRequestEventList(message),
            ["status_code"] = (int)res.StatusCode,
            ["error_info"] = OnGetServerResponse(res),
        };
        OnUploadResult(jsonBody.ToString());
    }

    /// <summary>
    /// 获取上传事件的列表
    /// </summary>
    private JArray OnGetRequestEventList(string message)
    {
        // 上传的事件
        var actions = new List<string>();
        JObject requestObject = JsonConvert.DeserializeObject<JObject>(message);
        if (requestObject != null)
        {
            // Each element of events adds its action as text and elements without one are skipped,
            // so three events with one missing action yield a two-item array.
            List<JObject> requestObjectEvents = requestObject["events"].ToObject<List<JObject>>();
            if (requestObjectEvents != null)
            {
                foreach (JObject req in requestObjectEvents)
                {
                    JToken actionToken = req["action"];
                    if (actionToken != null)
                    {
                        actions.Add(actionToken.ToString());
                    }
                }
            }
        }
        return new JArray(actions);
    }

    private JObject OnGetServerResponse(HttpWebResponse res)
    {
        using Stream resStream = res.GetResponseStream();
        // The body is base64 ciphertext; it is decrypted with Key and parsed as JSON.
        return JsonConvert.DeserializeObject<JObject>(ConvertStreamToString(resStream));
    }

    /// <summary>
    /// Stream转字符
    /// </summary>
    private string ConvertStreamToString(Stream stream)
    {
        using var reader = new StreamReader(stream, Encoding.UTF8);
        // 解密
        var bytes = RijndaelMgr.Decrypt(Convert.FromBase64String(reader.ReadToEnd()), Key, Header);
        return Encoding.Default.GetString(bytes);
    }

    private void OnUploadResult(string message)
    {
        // Fire-and-forget: the response is only closed and every error in the callback is
        // swallowed, so a failed report never reaches m_callback.
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_Schema_URL);
        request.ContentType = ContentType;
        request.Method = "POST";
        request.KeepAlive = false;
        request.Headers.Add("app-id", "YOUR_APP_ID");
        byte[] data = Encoding.Default.GetBytes(message);
        request.ContentLength = data.Length;
        using (Stream stream = request.GetRequestStream())
        {
            stream.Write(data, 0, data.Length);
        }
        request.BeginGetResponse((asyncResult) => {
            try
            {
                HttpWebRequest httrequest = asyncResult.AsyncState as HttpWebRequest;
                try
                {
                    HttpWebResponse res = httrequest.EndGetResponse(asyncResult) as HttpWebResponse;
                    if (res != null)
                    {
                        res.Close();
                    }
                    if (httrequest != null)
                    {
                        httrequest.Abort();
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
        }, request);
    }
}
