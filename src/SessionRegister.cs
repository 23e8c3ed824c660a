/*
 * Maps integer session ids to one SessionContent each. Register creates it with new T(), and
 * Dictionary.Add throws on a repeated id.
 */
using System.Collections.Generic;

public abstract class SessionContent
{
    public abstract void Reset();
}

public class SessionRegisterBase{

    protected Dictionary<int, SessionContent> m_dics;

	protected SessionRegisterBase ()
    {
        m_dics = new Dictionary<int,SessionContent>();
	}

    public void Register<T>(int sessionId) where T : SessionContent,new()
    {
        m_dics.Add(sessionId, new T());
    }

    /// <summary>
    /// Resets and returns the same stored instance on every call. An unknown id gives null, and a
    /// mismatched T throws InvalidCastException.
    /// </summary>
    public T Get<T>(int sessionId) where T : SessionContent
    {
        SessionContent content;
        if (m_dics.TryGetValue(sessionId, out content))
        {
            content.Reset();
            return (T)content;
        }
        return default(T);
    }
}
