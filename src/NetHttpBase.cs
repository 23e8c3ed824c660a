/*
 * Holds the url, key, content type and headers shared by the HTTP senders. Post and Get are
 * virtual hooks that do nothing here.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetHttpBase: NetBase
{
    protected Dictionary<string, string> m_headers = new Dictionary<string,string>();

    private string m_url;
    private string m_key;
    private string m_contentType;

    public string Url { get { return m_url; } }
    public string Key { get { return m_key; } }
    public string ContentType { get { return m_contentType; } }

    public NetHttpBase(string url)
    {
        m_url = url;
    }

    public NetHttpBase(string url, string key)
    {
        m_url = url;
        m_key = key;
    }

    public virtual void Post(string message)
    {
    }

    public virtual void Post(string message, HttpCallback callback)
    {
    }

    public virtual void Get(string message, HttpCallback callback)
    {
    }

    public virtual void SetContentType(string contentType)
    {
        m_contentType = contentType;
    }

    public virtual void SetHeader(string header, string val)
    {
        // Setting the same header again replaces its value instead of adding a duplicate.
        m_headers[header] = val;
    }
}
