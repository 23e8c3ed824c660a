using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class HttpNetSync : NetHttpBase
{
    private UnityWebRequest m_request;

    public HttpNetSync(string url, string key)
        : base(url, key)
    {
        m_request = new UnityWebRequest(Url);
    }

    public override void SetHeader(string header, string val)
    {
        m_request.SetRequestHeader(header, val);
    }

    public override void SetContentType(string contentType)
    {
        m_request.SetRequestHeader("Content-Type", contentType);
    }

    public override void Post(string message, HttpCallback callback)
    {
        m_request.method = "POST";
        AppFacade.Instance.StartCoroutine(RequestPost(message, callback));
    }
    IEnumerator RequestPost(string message ,HttpCallback callback)
    {
        // 加密
        string cipher_message = RijndaelMgr.Encrypt128(message, Key);
        var data = System.Text.Encoding.Default.GetBytes(cipher_message);
        m_request.uploadHandler = new UploadHandlerRaw(data);
        m_request.downloadHandler = new DownloadHandlerBuffer();

        yield return m_request.SendWebRequest();
        if (m_request.isNetworkError)
        {
            callback.Invoke(false);
        }
        else
        {
            callback.Invoke(m_request.responseCode == 200);
        }
    }
}
