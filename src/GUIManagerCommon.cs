/*
 * Keeps one lazily created, shared list of common UI controllers and routes the Escape key to
 * them. On a frame where Escape goes down, the list is searched from its last entry back, and the
 * first active IUICtrlBase whose AndroidBackPressed returns true ends the search.
 */
using UnityEngine;
using System.Collections.Generic;
using ui.framework;




public class GUIManagerCommon {
	private List<IUICommonCtrlBase> m_uiLst;


	private static GUIManagerCommon s_instance = null;

	public List<IUICommonCtrlBase>  UIList{get{return m_uiLst;}}
	private GUIManagerCommon()
	{
		m_uiLst  = new List<IUICommonCtrlBase>();

	}
	public static GUIManagerCommon Instance
	{
		get
		{
			if(s_instance == null)
			{
				s_instance = new GUIManagerCommon();
			}
			return s_instance;
		}
	}

	public void OnFixedUpdate()
	{
		if( Input.GetKeyDown(KeyCode.Escape) && m_uiLst.Count > 0)
		{
			for (int i = m_uiLst.Count - 1; i >= 0; --i) {
				if (m_uiLst [i] is IUICtrlBase) {
					IUICtrlBase uictrl = m_uiLst [i] as IUICtrlBase;
					if (uictrl.IsActive)
					{
						if(uictrl.AndroidBackPressed ())
						{
							return;
						}
					}
				}
			}
		}
	}
	
	public bool SafeState{get{
			return UIManager.Instance.SafeState;
		}}
	
	/// <summary>
	/// Moves a controller that is already listed to the end, where the Escape search starts. A
	/// controller that is not listed is ignored, not added.
	/// </summary>
	public void ChangeUIList(IUICommonCtrlBase ctrl)
    {
        if (m_uiLst.Contains(ctrl))
        {
            m_uiLst.Remove(ctrl);
            m_uiLst.Add(ctrl);
        }
    }
}
