/*
 * Each frame while any key or mouse button is held, raycasts the UI under the mouse through the
 * current EventSystem. It deactivates this GameObject if the top hit is this object, a direct
 * child of it, or IgnoreObj.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AnyKeyTrigger : MonoBehaviour
{
    public GameObject IgnoreObj;
    // Update is called once per frame
    void Update()
    {
        if (Input.anyKey)
        {
            //定义一个新的点击事件
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            //设置按下的位置
            eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            //射线抛出，接收返回的物体信息
            System.Collections.Generic.List<RaycastResult> results = new System.Collections.Generic.List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);

            //判断射线碰撞物体体（按下到的物体）
            if (results.Count > 0)
            {
                // Matching is by name only, and && binds tighter than ||, which yields those three
                // alternatives.
                if (IgnoreObj != null && IgnoreObj.name == results[0].gameObject.name || results[0].gameObject.name == gameObject.name || results[0].gameObject.transform.parent!=null && results[0].gameObject.transform.parent.name == gameObject.name)
                {
                    gameObject.SetActive(false);
                    return;
                }
            }
        }
    }

}
