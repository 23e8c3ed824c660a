// Stand-in for Unity's uGUI (UnityEngine.UI) and UnityEngine.Events as the game uses them: Graphic,
// MaskableGraphic, Image, Text, Selectable, Button (a tap runs onClick while interactable),
// InputField, ScrollRect, LayoutElement, HorizontalLayoutGroup, GraphicRaycaster, VertexHelper with
// a real vertex list, UIVertex, BaseMeshEffect, ICanvasRaycastFilter; UnityEvent and UnityAction.
// Nothing is drawn: these hold the values the game sets and reads.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Base of the events; Instantiate gives a clone fresh events rather than the original's listeners.</summary>
    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_listeners.Add(call); }

        public void RemoveListener(UnityAction call) { m_listeners.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in m_listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }

        public void RemoveAllListeners() { m_listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Unity's raycaster asks it whether a point hits; the stand-in's raycast never does, so it declares nothing.</summary>
    public interface ICanvasRaycastFilter
    {
    }

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic, ICanvasRaycastFilter
    {
        public enum Type
        {
            Simple = 0,
            Filled = 3,
        }

        public enum FillMethod
        {
            Radial360 = 4,
        }

        private float m_fillAmount = 1f;

        public Sprite sprite { get; set; }

        public Type type { get; set; } = Type.Simple;

        public FillMethod fillMethod { get; } = FillMethod.Radial360;

        public bool fillClockwise { get; } = true;

        /// <summary>Kept within 0..1, as Unity does.</summary>
        public float fillAmount
        {
            get => m_fillAmount;
            set => m_fillAmount = Mathf.Clamp01(value);
        }

        /// <summary>The image takes its sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            if (sprite == null) return;
            var rt = (RectTransform)transform;
            rt.sizeDelta = new Vector2(sprite.rect.width - Screen.width, sprite.rect.height - Screen.height);
        }

        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) => true;
    }

    public class Text : MaskableGraphic
    {
        private string m_text = "";

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; } = true;

        /// <summary>Interactable and enabled on an active object.</summary>
        public virtual bool IsInteractable() => interactable && IsActive();
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        /// <summary>A tap runs onClick when the button is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        private string m_text = "";

        public string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }
    }

    /// <summary>
    /// A drag moves content with the pointer along the enabled axes. After each frame (LateUpdate)
    /// onValueChanged is raised if content moved, whoever moved it, with the content's anchored
    /// position (nothing reads the value). No inertia, elasticity or wheel scrolling: velocity is
    /// what the game sets.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private bool m_dragging;
        private Vector2 m_pointerStart;
        private Vector2 m_contentStart;
        private Vector2 m_prevPosition;

        public RectTransform content { get; set; }

        public bool horizontal { get; set; } = true;

        public bool vertical { get; set; } = true;

        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (content == null || !IsActive()) return;
            m_dragging = true;
            m_pointerStart = eventData.position;
            m_contentStart = content.anchoredPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_dragging) return;
            Vector2 move = eventData.position - m_pointerStart;
            content.anchoredPosition = m_contentStart + new Vector2(horizontal ? move.x : 0f, vertical ? move.y : 0f);
        }

        public virtual void OnEndDrag(PointerEventData eventData) { m_dragging = false; }

        public virtual void OnScroll(PointerEventData data) { }

        private void LateUpdate()
        {
            if (content == null || content.anchoredPosition == m_prevPosition) return;
            m_prevPosition = content.anchoredPosition;
            onValueChanged.Invoke(m_prevPosition);
        }
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth { get; set; } = -1f;

        public float preferredHeight { get; set; } = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public struct UIVertex
    {
        public Vector3 position;
    }

    /// <summary>A mesh being built, as a list of vertices.</summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> m_vertices = new List<UIVertex>();

        public int currentVertCount => m_vertices.Count;

        public void AddVert(UIVertex v) { m_vertices.Add(v); }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_vertices[i]; }

        public void SetUIVertex(UIVertex vertex, int i) { m_vertices[i] = vertex; }
    }

    /// <summary>A component that rewrites its Graphic's mesh.</summary>
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
