/*
 * Advances every Animation under this object by hand while master time is paused. Each step uses
 * the UIRoot time source's delta scaled by the clip's speed, so UI animations keep moving during a
 * pause.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAnimationsUpdater : MonoBehaviour
{
	TimeSource m_kTimeSource;
	private Animation[] m_aAnims;
	private int m_iCount;
		
	void Start()
	{
		m_kTimeSource = UIRoot.Instance.GetComponent<TimeSource>();
		List<Animation> kList = new List<Animation>();
		GameUtils.GetAllComponents<Animation>(transform, ref kList);
		m_aAnims = kList.ToArray();
		m_iCount = m_aAnims.Length;		
	}
	
	void Update()
	{
		if (!TimeManager.Instance.MasterSource.IsPaused)
		{
			return;
		}
		
		for (int i = 0; i < m_iCount; i++)
		{
			Animation pAnim = m_aAnims[i];
			if (pAnim != null)
			{
				if (pAnim.isPlaying)
				{
					pAnim[pAnim.clip.name].time += m_kTimeSource.DeltaTime * (pAnim[pAnim.clip.name].speed);
				}
			}
		}
	}
}
