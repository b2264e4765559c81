/*
 * Loads a scene asynchronously and, while loading, writes three caller-supplied strings plus the
 * percent progress into an optional text field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageLoader : MonoBehaviour
{
	public UITextField LoadingText;
	private string m_strInfo1;
	private string m_strInfo2;
	private string m_strInfo3;
	
	private void Start()
	{
		// Keeps this object alive across the load it starts, so the progress coroutine is not cut
		// off.
		Object.DontDestroyOnLoad(this);
	}
	
	public void SetLoadingText(UITextField pTextfield,string arg1 = "",string arg2 = "",string arg3 = "")
	{
		LoadingText = pTextfield;
		m_strInfo1 = arg1;
		m_strInfo2 = arg2;
		m_strInfo3 = arg3;
	}
	
	public void LoadStage(string strStageName)
	{
		StartCoroutine(LoadAsync(strStageName));
	}
	
	IEnumerator LoadAsync(string strStage)
	{
		AsyncOperation asyncOp = Application.LoadLevelAsync(strStage);
		while(asyncOp.isDone == false)
		{
			// Progress runs from 0 to 1; for example, 0.456 becomes 45.6 and rounds to 46.
			float fPercent = asyncOp.progress * 100;
			int iPercent = Mathf.RoundToInt(fPercent);
			
			// With no text field set, loading proceeds without any display.
			if(LoadingText != null)
			{
				LoadingText.text = string.Format("{0} {1} {2} {3}%", m_strInfo1, m_strInfo2, m_strInfo3, iPercent);
			}
			
			yield return new WaitForEndOfFrame();
		}
	}
}
