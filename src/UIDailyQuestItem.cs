/*
 * Fills one daily-quest row from a quest step and marks it completed or shows its status. When a
 * step is completed, the tick animation and a delayed sound play only once, because
 * m_bAnimationShown records that they have already played. OnEnable uses the same flag to jump the
 * tick to its last frame, so a re-enabled row shows it finished without replaying it.
 */
using UnityEngine;
using System.Collections;


public class UIDailyQuestItem : MonoBehaviour 
{
	private bool m_bAnimationShown;
	
	public void Setup(QuestStep pStep) 
	{
		// Tracking runs only for new steps, and only when the tracking manager instance exists.
		if (pStep.IsNew && BeastQuest_OmniataManager.Instance != null)
			BeastQuest_OmniataManager.Instance.TrackQuestStarted(pStep.GetQuest().name);

		transform.FindChild("Title/tfTitle").GetComponent<UITextField>().text 		= pStep.StepName;
		transform.FindChild("tfDescription").GetComponent<UITextField>().text 		= pStep.StepDescription;		
		
		if(pStep.IsCompleted)
		{
			// Repeated Setup calls on an already completed step skip the animation and only call
			// SetCompleted.
			if(!m_bAnimationShown)
			{
				m_bAnimationShown 	=	true;

				transform.FindChild("Check").gameObject.SetActive(false);
				transform.FindChild("Check").gameObject.SetActive(true);
				// The sound starts 0.55 seconds after the animation, through OnCheckSoundDelayed.
				StartCoroutine(OnCheckSoundDelayed());
				transform.FindChild("Check").gameObject.GetComponent<Animation>().Play();
			}
			
			SetCompleted();
		}
		else
		{
			// Clearing the flag lets a later completion of this step animate again.
			m_bAnimationShown = false;
			
			transform.FindChild("tfStatus").gameObject.SetActive(true);
			
			transform.FindChild("tfStatus").GetComponent<UITextField>().text = pStep.GetStatusStripped();
			
			transform.FindChild("Check").gameObject.SetActive(false);
		}
	}
	
	IEnumerator OnCheckSoundDelayed()
	{
		yield return new WaitForSeconds(0.55f);
		
		GameAudioManager.Instance.PlaySound("Interface/get_xp");
	}
	
	void OnEnable()
	{
		Animation animationCheck = transform.FindChild("Check").gameObject.GetComponent<Animation>();
		if(m_bAnimationShown)
		{
			// Setting the clip time to its length and sampling poses the tick at its final frame.
			animationCheck["DailyQuestTick@"].time = animationCheck["DailyQuestTick@"].length;
			animationCheck.Sample();
			animationCheck.Play();
		}
	}
	
	void OnDisable()
	{
	}
	
	public void SetCompleted() 
	{
		transform.FindChild("Check").gameObject.SetActive(true);
		transform.FindChild("tfStatus").gameObject.SetActive(false);
	}
	
}
