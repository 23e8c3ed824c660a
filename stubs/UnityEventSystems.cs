// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, the pointer and drag handler
// interfaces, BaseEventData/PointerEventData, RaycastResult, EventSystem (its raycast hits only the
// object just tapped through EngineLoop.Tap), ExecuteEvents (delivery to an object's handler
// components, and bubbling up through parents) and EventTrigger.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_current;

        /// <summary>The scene's event system; one is made on first use if the scene has none.</summary>
        public static EventSystem current
        {
            get
            {
                if (s_current == null) s_current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_current;
            }
        }

        /// <summary>Hits the object tapped just before this frame (through EngineLoop.Tap), if any.</summary>
        public void RaycastAll(PointerEventData eventDataCurrentPosition, List<RaycastResult> raycastResults)
        {
            GameObject tapped = Input.CurrentTap;
            if (tapped != null && tapped.activeInHierarchy) raycastResults.Add(new RaycastResult { gameObject = tapped });
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (data is T t) return t;
            throw new ArgumentException("Invalid type: " + data?.GetType() + " passed to event expecting " + typeof(T));
        }

        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler =
            (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));

        public static readonly EventFunction<IBeginDragHandler> beginDragHandler =
            (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));

        public static readonly EventFunction<IDragHandler> dragHandler =
            (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));

        public static readonly EventFunction<IEndDragHandler> endDragHandler =
            (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));

        public static readonly EventFunction<IScrollHandler> scrollHandler =
            (h, d) => h.OnScroll(ValidateEventData<PointerEventData>(d));

        /// <summary>The object's enabled components that handle T (all of them when none is a Behaviour).</summary>
        private static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (Object.IsNull(target) || !target.activeInHierarchy) return list;
            foreach (Component c in target.GetComponents<Component>())
            {
                if (!(c is T handler)) continue;
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                list.Add(handler);
            }
            return list;
        }

        /// <summary>Calls the functor on each handler of the object; an exception is logged per handler.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        /// <summary>The nearest object from root up through its parents that handles T, or null.</summary>
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = Object.IsNull(root) ? null : root.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            }
            return null;
        }

        /// <summary>Executes on the nearest object from root upward that handles T; returns it, or null.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction)
            where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler == null) return null;
            Execute(handler, eventData, callbackFunction);
            return handler;
        }
    }

    /// <summary>Receives pointer events; a subclass overrides the ones it wants.</summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }
}
