using System;
using System.Collections.Generic;

namespace ui.framework
{
    /// <summary>
    /// Holds a screen family's UI data by type name and answers session requests for it.
    /// </summary>
    public class UIProxyBase
    {
        protected Dictionary<string, UIDataBase> m_uidatas;

        /// <summary>
        /// Each attached controller adds its callback; the proxy calls it with a state code.
        /// </summary>
        public Action<int> NotifyUI;

        /// <summary>
        /// Registering the same data type twice throws, as Dictionary.Add does.
        /// </summary>
        public void RegisterUIData<D>() where D : UIDataBase, new()
        {
            D data = new D();
            data.Reset();
            m_uidatas.Add(typeof(D).Name, data);
        }

        /// <summary>
        /// The one registered instance of D, or null when D was never registered.
        /// </summary>
        public D GetUIData<D>() where D : UIDataBase
        {
            UIDataBase data;
            m_uidatas.TryGetValue(typeof(D).Name, out data);
            return data as D;
        }

        public T Fetch<T>(int sessionId) where T : SessionContent
        {
            return SessionRegister.Instance.Get<T>(sessionId);
        }

        /// <summary>
        /// A proxy with no routes answers nothing, so the action is not called.
        /// </summary>
        public virtual void Request<D>(int sessionId, Action<int, D> action) where D : SessionContent
        {
        }

        public virtual void Respond<D>(int sessionId, Action<int, D> action) where D : SessionContent
        {
        }
    }
}
