using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui.framework
{
    /// <summary>
    /// Controller bound to view type T and proxy type P. It receives proxy notifications and owns
    /// its child controllers.
    /// </summary>
    public abstract class UICtrlBase<T, P> : UICtrlBase<T> where T : UIViewBase, new() where P : UIProxyBase, new()
    {
        private P m_proxy;
        private UICtrlBase<T>.UIState m_state;

        /// <summary>
        /// The proxy calls this with a state code once Attach has added it to NotifyUI.
        /// </summary>
        public abstract void OnProxyNotify(int state);

        /// <summary>
        /// Returns the live list rather than a copy, so callers can change this controller's
        /// children.
        /// </summary>
        public List<IUICtrlBase> Childs
        {
            get
            {
                return m_childs;
            }
        }

		public override void Attach(UIProxyBase ProxyBase,GameObject root)
		{
			// The cast throws if the proxy passed in is not of type P.
			m_proxy = (P)ProxyBase;
			// Hooked before base.Attach so the callback is already in place while the base attach
			// runs. Added, not assigned: child controllers share this proxy.
			m_proxy.NotifyUI += OnProxyNotify;
			base.Attach(ProxyBase,root);
		}

		public override void Destroy(bool imme = true)
		{
			// Unhook first so the proxy stops calling into a destroyed controller. Requires Attach
			// to have run, otherwise m_proxy is null. The children go with this controller.
			m_proxy.NotifyUI -= OnProxyNotify;
			foreach (IUICtrlBase child in m_childs)
			{
				child.OnDestroy();
			}
			m_childs.Clear();
			base.Destroy(imme);
		}

		public P Proxy
		{
			get { return m_proxy; }
		}

		private List<IUICtrlBase> m_childs = new List<IUICtrlBase>();

		public void Instantiate<C>(GameObject obj, Transform parent, UIDataBase data = null) where C : IUICtrlBase, new()
		{
			C ctrl = new C();
			// The child is recorded before attach and open, so it stays listed even if either of
			// them throws.
			m_childs.Add(ctrl);
			GameObject newChild = GameObject.Instantiate(obj);
            // Passing false keeps the clone's local layout instead of preserving its world
            // position.
            newChild.transform.SetParent(parent, false);
			// Children share this controller's proxy.
			ctrl.Attach(Proxy, newChild);
			ctrl.Open(data);
		}
		/// <summary>
		/// Same as above, but with a controller the caller has already built.
		/// </summary>
		public void Instantiate<C>(C ctrl, GameObject obj, Transform parent, UIDataBase data = null) where C : IUICtrlBase, new()
		{
			m_childs.Add(ctrl);
			GameObject newChild = GameObject.Instantiate(obj);
			newChild.transform.SetParent(parent,false);
			ctrl.Attach(Proxy, newChild);
			ctrl.Open(data);
		}

		/// <summary>
		/// Binds to the existing object without cloning it.
		/// </summary>
		public void AttachUI<C>(GameObject obj, UIDataBase data = null) where C : IUICtrlBase, new()
		{
			C ctrl = new C();
			m_childs.Add(ctrl);
			ctrl.Attach(Proxy, obj);
			ctrl.Open(data);
		}
	}

	/// <summary>
	/// Proxy-less controller that also handles banner, reward video and interstitial callbacks.
	/// </summary>
	public abstract class UICtrlBaseWithAd<T> : UICtrlBase<T>, IUIAdBase where T : UIViewBase, new()
	{
		public abstract void BannerAdapter();

		public abstract void OnRewardVideoClick();

		public abstract void OnRewardVideoShown();

		public abstract void OnRewardVideoFailed();

		public abstract void OnRewardVideoSucceed();

		public abstract void OnInterstitialDismissedCallback();
	}

	/// <summary>
	/// Proxy-bound variant of the same advert callbacks.
	/// </summary>
	public abstract class UICtrlBaseWithAd<T,P>:UICtrlBase<T,P>,IUIAdBase where T :UIViewBase,new() where P:UIProxyBase,new()
	{
		public abstract void BannerAdapter();

		public abstract void OnRewardVideoClick();

		public abstract void OnRewardVideoShown();

		public abstract void OnRewardVideoFailed();

		public abstract void OnRewardVideoSucceed();

		public abstract void OnInterstitialDismissedCallback();
	}

	/// <summary>
	/// Controller bound to view type T on a screen root. It shows and hides the root, and keeps the
	/// tap and dispatcher events it added so UnRegisterEvents can take back any still in place.
	/// </summary>
	public abstract class UICtrlBase<T> : IUICtrlBase where T : UIViewBase, new()
	{
		public enum UIState
		{
			None,
			Opened,
			Closed
		}

		private GameObject m_root;
		private T m_view;
		private List<KeyValuePair<string, Delegate>> m_events = new List<KeyValuePair<string, Delegate>>();

		public T View
		{
			get { return m_view; }
		}

		public bool IsActive
		{
			get { return m_root != null && m_root.activeSelf; }
		}

		public abstract void Open(UIDataBase data);

		public abstract void Refresh();

		public abstract void Close();

		public abstract void OnDestroy();

		public abstract void OnViewNotify(int state);

		public virtual void RegisterEvents()
		{
		}

		/// <summary>
		/// Removes every dispatcher event added through AddEvent and not yet removed.
		/// </summary>
		public virtual void UnRegisterEvents()
		{
			foreach (var pair in m_events)
			{
				EventDispatcher.RemoveListener(pair.Key, pair.Value);
			}
			m_events.Clear();
		}

		/// <summary>
		/// UIManager calls this each fixed frame while the screen is alive.
		/// </summary>
		public virtual void Tick()
		{
		}

		public virtual void OnReceived(int sessionId, SessionContent content)
		{
		}

		public virtual bool AndroidBackPressed()
		{
			return false;
		}

		/// <summary>
		/// Binds View to the root's T component and starts the ticks.
		/// </summary>
		public virtual void Attach(UIProxyBase ProxyBase, GameObject root)
		{
			m_root = root;
			m_view = root.GetComponent<T>();
			UIManager.Instance.AddTick(this, root);
		}

		public virtual void Destroy(bool imme = true)
		{
			UIManager.Instance.RemoveTick(this);
			UnityEngine.Object.Destroy(m_root);
		}

		public void Show()
		{
			m_root.SetActive(true);
		}

		public void Hide()
		{
			m_root.SetActive(false);
		}

		public GameObject Instantiate(GameObject obj, Transform parent)
		{
			return UnityEngine.Object.Instantiate(obj, parent);
		}

		public void AddUIEvent(GameObject obj, UIEventListener.VoidDelegate handler, string evt = "onClick")
		{
			if (evt == "onClick")
			{
				UIEventListener.Get(obj).onClick += handler;
			}
		}

		public void RemoveUIEvent(GameObject obj, UIEventListener.VoidDelegate handler, string evt = "onClick")
		{
			if (evt == "onClick")
			{
				UIEventListener.Get(obj).onClick -= handler;
			}
		}

		public void AddEvent(string key, Action handler)
		{
			EventDispatcher.AddListener(key, handler);
			m_events.Add(new KeyValuePair<string, Delegate>(key, handler));
		}

		public void AddEvent<A>(string key, Action<A> handler)
		{
			EventDispatcher.AddListener(key, handler);
			m_events.Add(new KeyValuePair<string, Delegate>(key, handler));
		}

		public void AddEvent<A, B>(string key, Action<A, B> handler)
		{
			EventDispatcher.AddListener(key, handler);
			m_events.Add(new KeyValuePair<string, Delegate>(key, handler));
		}

		public void RemoveEvent(string key, Action handler)
		{
			RemoveRecordedEvent(key, handler);
		}

		public void RemoveEvent<A>(string key, Action<A> handler)
		{
			RemoveRecordedEvent(key, handler);
		}

		public void RemoveEvent<A, B>(string key, Action<A, B> handler)
		{
			RemoveRecordedEvent(key, handler);
		}

		private void RemoveRecordedEvent(string key, Delegate handler)
		{
			EventDispatcher.RemoveListener(key, handler);
			m_events.RemoveAll(pair => pair.Key == key && pair.Value.Equals(handler));
		}
	}
}
