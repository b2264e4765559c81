/*
 * Plays the AudioSequenceStep children one after another, with Update beginning the next queued
 * step once the current one reports IsFinished. Enabled sequences register in a shared GameManager
 * list, and each Restart deactivates every other registered sequence. Pause and Resume rebuild the
 * queue from a child index. At the end the sequence either loops from 0 or deactivates itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class AudioSequence : MonoBehaviour
{
	private Queue<AudioSequenceStep> m_aSteps = new Queue<AudioSequenceStep>();
	public bool Loop = false;

	private AudioSequenceStep m_pCurrentStep = null;
	private int m_iTotalSteps = 0;
	private int m_iLastIndex = 0;
	
	void OnEnable()
    {
        if(!GameManager.Instance.AudioSequences.Contains(this))
        {
            GameManager.Instance.AudioSequences.Add(this);
        }
    }
    private void Restart(int iIndex = 0)
    {
	 	AudioSequenceStep[] aSteps = GetComponentsInChildren<AudioSequenceStep>();	
		m_iTotalSteps = aSteps.Length;
		m_aSteps.Clear();
		    
		for ( int i = iIndex, count = aSteps.Length; i < count; ++i)
		{
			aSteps[i].Reset();
            m_aSteps.Enqueue(aSteps[i]);
		}
		
		m_pCurrentStep = null;
        DisableOtherSequences();
    }
	
	void Update()
	{
		if( m_pCurrentStep == null )
		{
			if( m_aSteps.Count == 0 )
			{
				if(Loop)
					GotoAndPlay(0);
				else
					gameObject.SetActive(false);
				return;
			}
			m_pCurrentStep = m_aSteps.Dequeue();
			m_pCurrentStep.Begin();
		}
		else if( m_pCurrentStep.IsFinished )
		{
			m_pCurrentStep = null;
		}
	}
	
	public void Pause()
	{
		// Steps dequeued so far minus one gives the index of the step now running. With 5 steps
		// and 2 still queued it is 2; before any dequeue it is -1, which the clamp turns into 0.
		m_iLastIndex = m_iTotalSteps - m_aSteps.Count - 1;		
		m_iLastIndex = Mathf.Clamp( m_iLastIndex, 0, m_iLastIndex );
		GotoAndStop(m_iLastIndex);
	}
	
	public void Resume()
	{
		GotoAndPlay(m_iLastIndex);
	}
	
	public void GotoAndStop( int iIndex )
    {
        Restart(iIndex);
        gameObject.SetActive(false);
    }

    public void GotoAndPlay(int iIndex)
    {
        gameObject.SetActive(true);
        Restart(iIndex);
    }

    private void DisableOtherSequences()
    {
        for (int i = 0, count = GameManager.Instance.AudioSequences.Count; i < count; ++i)
        {
            if (GameManager.Instance.AudioSequences[i] != this)
            {
                GameManager.Instance.AudioSequences[i].gameObject.SetActive(false);
            }
        }
    }
}
