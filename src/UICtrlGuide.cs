/*
 * Shows a tutorial overlay that points at the GameObject given in GuideData. It aims GuideImage at
 * the target's rect and sets the tip text. It lifts the target above the overlay with a sorting
 * canvas and places the tip box and hand relative to the target. OnDestroy undoes the hand's
 * reparenting and removes the added components before removing the UI.
 */
using UnityEngine;
using ui.framework;
using DG.Tweening;
using UnityEngine.UI;

public class UICtrlGuide : UICtrlBase<UIViewGuide>
{
    private GuideData m_GuideData;
    private Canvas m_AddedCanvas;
    private GraphicRaycaster m_AddedRaycaster;

    public override void Open(UIDataBase data)
    {
        // Open expects GuideData; InitGuideData then reads its Guide_Object directly.
        m_GuideData = data as GuideData;
        Refresh();
    }

    public override void Refresh()
    {
        InitGuideData();
        Show();
    }

    private void InitGuideData()
    {
        RectTransform rectTrans = m_GuideData.Guide_Object.GetComponent<RectTransform>();
        View.GuideImage.SetRaycastPosition(rectTrans);
        View.Tips.text = m_GuideData.Tips_Content;

        // The override canvas lifts the target above the overlay, and the raycaster keeps it
        // clickable; a target's own ones are used, and only those added here are removed again
        // in OnDestroy.
        Canvas canvas = m_GuideData.Guide_Object.GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = m_AddedCanvas = m_GuideData.Guide_Object.AddComponent<Canvas>();
        }
        canvas.overrideSorting = true;
        canvas.sortingOrder = 2500;
        if (m_GuideData.Guide_Object.GetComponent<GraphicRaycaster>() == null)
        {
            m_AddedRaycaster = m_GuideData.Guide_Object.AddComponent<GraphicRaycaster>();
        }

        //目标对象的位置
        float tipsHeight = (this.View.MainRoot_Trans.rect.height / 1920f - 1f) * 0.6f + m_GuideData.Tips_Distance;
        Vector3 guideObjPos = rectTrans.position;
        // Any Tips_Position other than 1 puts the tips below. The offset grows with root height
        // beyond 1920: a root 2400 tall gives (2400/1920 - 1) * 0.6 = 0.15, plus Tips_Distance.
        float tipsy = m_GuideData.Tips_Position == 1 ? guideObjPos.y + tipsHeight : guideObjPos.y - tipsHeight;
        View.Tips.transform.position = new Vector3(guideObjPos.x + (0.4f - rectTrans.pivot.x), tipsy, 0f);            //手指和文本框的起点都跟对象的中心点对齐

        //手指位置
        this.View.Hand.SetParent(rectTrans);
        // With pivot (0.5, 0.5) and a 200 by 100 rect, the hand sits at (80, -20), right of and
        // below the target's centre.
        this.View.Hand.localPosition = new Vector3(rectTrans.rect.width * (0.9f - rectTrans.pivot.x), -rectTrans.rect.height * rectTrans.pivot.y * 0.4f);
    }

    public override void Close()
    {
        this.OnDestroy();
    }

    public override void OnDestroy()
    {
        // The hand was parented to the target, so it is moved back first rather than being left on
        // the target when this UI is destroyed.
        this.View.Hand.SetParent(View.transform);
        MonoBehaviour.Destroy(m_AddedRaycaster);
        MonoBehaviour.Destroy(m_AddedCanvas);

        UIManager.Instance.RemoveUI<UICtrlGuide>();
        Destroy(true);
    }

    #region UICtrlBase自动接入
    public override void OnViewNotify(int state)
    {

    }

    #endregion
}
