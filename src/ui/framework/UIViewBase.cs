using UnityEngine;

namespace ui.framework
{
    /// <summary>
    /// Component on a screen prefab's root; subclasses hold the widgets the controller drives.
    /// </summary>
    public class UIViewBase : MonoBehaviour
    {
        public RectTransform MainRoot_Trans;
    }
}
