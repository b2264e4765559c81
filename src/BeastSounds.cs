/*
 * Every sound is played by clip name through GameAudioManager, and random clips are chosen as
 * Random.Range(0, 10000) modulo the array length. Groans and pain cries must first win a voice
 * slot: two end times measured on TimeManager's master clock, each booked for the played clip's
 * length. Swishes, impacts and blocks skip the slot check. The suffer cooldown, last groan index
 * and slot end times persist across calls.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class BeastSounds : MonoBehaviour
{
    public AudioClip[]	beastGroan;
    public AudioClip[]	beastHit;
    public AudioClip	beastHitGround;
    public AudioClip[]	beastSwish;
    public AudioClip[]	beastThrowSwish;
    public AudioClip	beastBlock;
   
    /// <summary>
    /// Starting at -1 lets the first check pass as soon as the clock is above -1.
    /// </summary>
    protected float		nextSufferSoundTime = -1.0f;
	protected int		previousGroar = -1;
	protected float		nextVoice1FreeTime = -1.0f;
	protected float		nextVoice2FreeTime = -1.0f;


    public void PlayCutsceneBeastSounds(CutscenesManager.CutsceneSoundData soundDatas)
    {
    }

    void OnPlayMoveCustomSound(MoveData.CustomSoundData soundData)
    {
        GameAudioManager.Instance.PlaySound(soundData.audioclip.name, soundData.volume);
    }

    void OnPlayBeastBlockSound()
    {
        GameAudioManager.Instance.PlaySound(beastBlock.name, false);
    }

    /// <summary>
    /// Slot 1 is tried before slot 2, and the granted slot is held until now plus the clip length;
    /// when both are busy nothing is booked and the caller drops its sound.
    /// </summary>
    bool CheckVoiceAvailability(float lenght)
    {
        float gameTime = TimeManager.Instance.MasterSource.TotalTime;
        if(gameTime > nextVoice1FreeTime)
        {
            nextVoice1FreeTime = gameTime + lenght;
            return true;
        }
        else if (gameTime > nextVoice2FreeTime)
        {
            nextVoice2FreeTime = gameTime + lenght;
            return true;
        }
        return false;
    }

    void PlayBeastGroarSound( float volume )
	{
		if(beastGroan == null || beastGroan.Length == 0)
			return;
		int id = Random.Range(0, 10000)%beastGroan.Length;
		// A repeat is bumped to the next index, e.g. with 3 clips a repeated 2 becomes 3 and wraps
		// to 0.
		if(id == previousGroar)
		{
			id = previousGroar+1;
			
			if(id >= beastGroan.Length)
				id = 0;
		}
		
		// Stored even if no voice slot is free, so a dropped groan still counts as the previous
		// one.
		previousGroar = id;		
		
		if(CheckVoiceAvailability(beastGroan[id].length))
		{
			GameAudioManager.Instance.PlaySound(beastGroan[id].name, volume);
		}
	}
    
    void PlayBeastSufferSound( bool forced )
	{
		if(beastHit != null && beastHit.Length > 0)
		{		
			float currentGameTime = TimeManager.Instance.MasterSource.TotalTime;
			if(currentGameTime > nextSufferSoundTime || forced)
			{
				int id = Random.Range(0, 10000)%beastHit.Length;
				
	            // The 3 to 5 second cooldown restarts even when the voice check then drops this
	            // cry, and forced calls reset it too.
	            nextSufferSoundTime = currentGameTime + Random.Range( 3.0f, 5.0f );
				if(CheckVoiceAvailability(beastHit[id].length))
				{
					GameAudioManager.Instance.PlaySound(beastHit[id].name, false);
				}
			}
		}
    }
	
	void PlayBeastGroundHit( )
	{		
		if(beastHitGround != null)
		{	
			GameAudioManager.Instance.PlaySound(beastHitGround.name, false);
		}
	}
		
	void OnNotifyChargeReady( AttackMoveData attackMoveData )
	{	
		if(beastSwish != null && beastSwish.Length > 0)
		{		
			int id = Random.Range(0, 10000)%beastSwish.Length;
			GameAudioManager.Instance.PlaySound(beastSwish[id].name, false);
		}

		// The groan plays whether or not a swish was played.
		PlayBeastGroarSound(1.0f);
	}			

	void OnPlayBeastThrowSwish(float pan)
    {
        if (beastThrowSwish != null && beastThrowSwish.Length > 0)
        {
            int id = Random.Range(0, 10000) % beastThrowSwish.Length;
            GameAudioManager.Instance.PlaySound(beastThrowSwish[id].name, 1.0f, pan);
        }
	}
}
