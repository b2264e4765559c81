/*
 * Shows a popup with two localized lines and an optional callback. Setup must run before Start, or
 * the texts stay empty. OnClose closes the popup first, then runs the callback once and clears it.
 */
using UnityEngine;
public class UINoticePopup : MonoBehaviour
{
	public delegate void PopupFunction();

	public UITextField InfoText;

	public UITextField InfoText2;

	private UINoticePopup.PopupFunction m_pFun;

	private string m_strInfo1 = string.Empty;

	private string m_strInfo2 = string.Empty;

	private void Start()
	{
		this.InfoText.text = this.m_strInfo1;
		this.InfoText2.text = this.m_strInfo2;
	}

	public void Setup(string strInfoLocale1, string strInfoLocale2, UINoticePopup.PopupFunction pOnCloseFunction)
	{
		this.m_strInfo1 = LocalizationsManager.GetLocaleString(strInfoLocale1);
		this.m_strInfo2 = LocalizationsManager.GetLocaleString(strInfoLocale2);
		this.m_pFun = pOnCloseFunction;
	}

	private void OnClose(UIButton pButton)
	{
		UIRoot.Instance.ClosePopup(base.gameObject);
		if (this.m_pFun != null)
		{
			this.m_pFun();
			this.m_pFun = null;
		}
	}
}
