/*
 * Makes an object that breaks after several taps. Each accepted Crumble call counts down from
 * TapTimes and plays the crumble clip and sound until the count hits zero; Fall then plays the
 * fall clip and sounds. When the fall clip ends, OnFall fires and the fallen state may be saved
 * under the object's name. Update reports the interaction to the quest manager and re-shows the
 * distance effect after a tap. With SaveAndLoad, Awake jumps straight to the fallen pose.
 */
using SBS.Core;
using UnityEngine;

public class CrumbleObject : MonoBehaviour
{
	public int TapTimes;
	public Animation Anim;
	public AnimationClip CrumbleClip , FallClip;
	public Signal OnFall;
	public bool						SaveAndLoad = false;
	
	public string tapSoundName;
	
	public string crumbleSoundName;
	public float crumbleSoundDelay;
	
	public string thudSoundName;
	public float thudSoundDelay;
	
	private int m_iCurrentTapTimes;
	private float m_fAnimTime;

	private bool Fallen;
	private float questManagerNotifyTime = -1f;
	
	public GameObject distanceEffect;
	float distanceReactivateTime;
	
	void Awake()
	{
		m_iCurrentTapTimes = TapTimes;

		if(SaveAndLoad)
			if(bool.Parse(DataManager.GetGenericData(this.name+"Fallen", false)) == true)
				SkipFall();
	}

	private void Crumble()
	{
		if( WorldGame.CanInteractWithWorld() == false )
			return;
		
		// Taps less than 0.3 s after the last accepted one are ignored.
		if(TimeManager.time - m_fAnimTime < 0.3f)
			return;
		
		// -1 marks an object that has already fallen, so further taps do nothing.
		if( m_iCurrentTapTimes <= -1 )
			return;

		m_fAnimTime = TimeManager.time;

		--m_iCurrentTapTimes;

		if(distanceEffect != null)
			distanceEffect.SetActive(false);
		
		// With TapTimes 3, the first two taps crumble (3→2→1) and the third reaches 0 and falls;
		// TapTimes 0 or 1 falls on the first tap.
		if( m_iCurrentTapTimes <= 0)
		{
			m_iCurrentTapTimes = -1;
			distanceReactivateTime = -1;
			Fall();
		}
		else
		{
			Anim.clip = CrumbleClip;
			Anim.Play(CrumbleClip.name);
			
			GameAudioManager.Instance.PlaySound(tapSoundName, false);
			
			distanceReactivateTime = TimeManager.time + 0.15f;

		}
	}

	private void SkipFall()
	{
		m_iCurrentTapTimes = -1;
		Anim.clip = FallClip;
		// Setting time to the clip length and sampling puts the model in the fall clip's final
		// pose at once.
		Anim[Anim.clip.name].time = Anim.clip.length;
		Anim.Sample();
		Anim.Play();
		
		if(OnFall != null)
			OnFall.Invoke();
			
		Fallen = true;
	}

	private void Restore()
	{
		Debug.Log("crumble restore");
		DataManager.SetGenericData(this.name+"Fallen", false);
		Fallen = false;
		Anim.clip = CrumbleClip;
		Anim.Play(CrumbleClip.name);
		m_iCurrentTapTimes = TapTimes;
	}

	private void Fall()
	{
		Anim.clip = FallClip;
		Anim.Play(FallClip.name);
		Fallen = true;
		questManagerNotifyTime = -1;

		GameAudioManager.Instance.PlaySoundDelayed( crumbleSoundName, crumbleSoundDelay );
		GameAudioManager.Instance.PlaySoundDelayed( thudSoundName, thudSoundDelay );
		
		if(OnFall != null)
		{
			StartCoroutine(InvokeFall());
		}
	}

	
	System.Collections.IEnumerator InvokeFall()
	{
		yield return new WaitForSeconds(Anim.clip.length);
		OnFall.Invoke();
		
		if(SaveAndLoad)
			DataManager.SetGenericData(this.name+"Fallen", true);

	}

	void Update()
	{
		if(distanceEffect != null && distanceReactivateTime > 0 && TimeManager.time > distanceReactivateTime)
		{
			distanceEffect.SetActive(true);
			distanceReactivateTime = -1;
		}

		// Once the clip started by the last tap has run its length, a fallen object schedules the
		// quest notification 0.25 s later.
		if( Anim != null && Anim.clip != null && m_fAnimTime > 0.0f && (TimeManager.time - m_fAnimTime) > Anim.clip.length )
		{
			m_fAnimTime = -1;
			
			if(Fallen)
				questManagerNotifyTime = TimeManager.time + 0.25f;
		}

		
		if(questManagerNotifyTime > 0.0f && TimeManager.time > questManagerNotifyTime)
		{
			questManagerNotifyTime = -1;
			QuestManager.Instance.Notify("InteractWithObject", transform.name, false);
		}
	}
}
