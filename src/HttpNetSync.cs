/*
 * Posts one encrypted message per call through a UnityWebRequest, run as a coroutine on
 * AppFacade.Instance, and tells the callback whether the server answered 200.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class HttpNetSync : NetHttpBase
{
    public HttpNetSync(string url, string key)
        : base(url, key)
    {
    }

    /// <summary>
    /// Stores the type as a header, which RequestPost copies onto the request, rather than in the
    /// base field.
    /// </summary>
    public override void SetContentType(string contentType)
    {
        SetHeader("Content-Type", contentType);
    }

    public override void Post(string message, HttpCallback callback)
    {
        AppFacade.Instance.StartCoroutine(RequestPost(message, callback));
    }
    IEnumerator RequestPost(string message ,HttpCallback callback)
    {
        // A web request is sent only once: each post makes its own, with the headers set so far.
        UnityWebRequest request = new UnityWebRequest(Url);
        request.method = "POST";
        foreach (var header in m_headers)
        {
            request.SetRequestHeader(header.Key, header.Value);
        }
        // 加密
        string cipher_message = RijndaelMgr.Encrypt128(message, Key);
        var data = System.Text.Encoding.Default.GetBytes(cipher_message);
        request.uploadHandler = new UploadHandlerRaw(data);
        request.downloadHandler = new DownloadHandlerBuffer();

        yield return request.SendWebRequest();
        // A network error reports false; otherwise only status 200 counts, so any other HTTP
        // status also reports false.
        if (request.isNetworkError)
        {
            callback.Invoke(false);
        }
        else
        {
            callback.Invoke(request.responseCode == 200);
        }
        request.Dispose();
    }
}
