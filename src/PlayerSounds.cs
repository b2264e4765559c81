/*
 * Plays the hero's combat sounds through GameAudioManager by clip name. For each event it picks a
 * random clip from the matching inspector array. Voice clips (effort and ouch) go through
 * PlayHumanVoice. That method remembers the last voice clip and when it ends, so a new grunt cuts
 * off one still playing instead of overlapping it. Sword swings and blocks add a grunt only on a
 * random share of calls.
 */
using UnityEngine;

public class PlayerSounds : MonoBehaviour {

	public AudioClip[] humanEffort;
	public AudioClip[] humanOuch;
	public AudioClip[] humanDodge;
	public AudioClip[] playerFall;
	public AudioClip[] playerHit;
	public AudioClip[] swordSwish;
	public AudioClip[] swordHit;
	public AudioClip hitShield;
	public AudioClip brokenShield;
	public AudioClip[] groundMovements;
	public AudioClip[] hitByProjectile;
	public AudioClip rallenty;
	public AudioClip potion;
	
	protected float nextSufferSoundTime = 3f;		
	protected float sufferTimer;
	protected AudioClip currentVoiceClip;
	protected float voiceFreeTime = -1f;
	
	private void OnPlayPotionSound ()
	{
		GameAudioManager.Instance.PlaySound(potion.name);
	}
	
	private void OnPlayRallentySound ()
	{
		if (rallenty != null)
			GameAudioManager.Instance.PlaySound(rallenty.name);
	}
	
	private void PlaySwordSwish (bool mustPlayHumanEffort)
	{
		// Random.Range with ints excludes 10000, and the modulo folds the roll onto a valid index:
		// with 3 clips, a roll of 7 picks index 1. An empty array makes the modulo divide by zero
		// and throw.
		int randomSword = Random.Range (0, 10000)%swordSwish.Length;
		GameAudioManager.Instance.PlaySound (swordSwish[randomSword].name);

		if (mustPlayHumanEffort) {
			// About one call in three adds a grunt, since 3334 of the 10000 possible rolls are
			// multiples of 3.
			if (Random.Range (0, 10000)%3 == 0) {
				PlayHumanEffort ();
			}
		}
	}
	
	private void PlayGroundMovement ()
	{
		GameAudioManager.Instance.PlaySound (groundMovements[Random.Range (0, 10000)%groundMovements.Length].name);
	}
	
	private void PlayBrokenShield ()
	{
		GameAudioManager.Instance.PlaySound (brokenShield.name);
	}

	private void PlayHasBlocked ()
	{
		GameAudioManager.Instance.PlaySound (hitShield.name, 0.75f);
	
		// Roughly every other block adds a grunt on top of the shield clip.
		if (Random.Range (0, 10000)%2 == 0) {
			PlayHumanEffort ();
		}
	}
	
	private void PlayHumanVoice (AudioClip clip)
	{
		float now = TimeManager.Instance.MasterSource.TotalTime;
		// voiceFreeTime starts at -1, so the first voice never stops anything. Later, a call made
		// before the previous clip's end time stops that clip by name.
		if ((now < voiceFreeTime) && (currentVoiceClip != null)) {
			GameAudioManager.Instance.StopSound (currentVoiceClip.name);
		}
		
		GameAudioManager.Instance.PlaySound (clip.name);
		// Example: a 0.8 s clip started at master time 10 keeps the voice busy until 10.8.
		voiceFreeTime = now + clip.length;
		currentVoiceClip = clip;
	}
	
	private void PlayHumanEffort ()
	{
		PlayHumanVoice (humanEffort[Random.Range (0, 10000)%humanEffort.Length]);
	}
	
	private void PlayRaiseShieldSound ()
	{
		PlaySwordSwish (false);
		PlayGroundMovement ();
	}
	
	private void OnProjectileHitSound () 
	{	
		int randomSound = Random.Range (0, 10000)%hitByProjectile.Length;
		GameAudioManager.Instance.PlaySound (hitByProjectile[randomSound].name);
	}
	
	private void PlayHitSuffer ()
	{	
		int randomSound = Random.Range (0, 10000)%playerHit.Length;
		GameAudioManager.Instance.PlaySound (playerHit[randomSound].name);
		
		PlayHumanVoice (humanOuch[Random.Range (0, 10000)%humanOuch.Length]);
	}
	
	private void PlayEvade () 
	{
		int randomSound = Random.Range (0, 10000)%humanDodge.Length;		
		GameAudioManager.Instance.PlaySound (humanDodge[randomSound].name);
		
		PlayGroundMovement ();
	}
	
	private void PlayHitEnemySound () 
	{
		int randomSound = Random.Range(0, 10000)%swordHit.Length;
		GameAudioManager.Instance.PlaySound (swordHit[randomSound].name, 0.58f);
	}
	
	private void PlayerFalls ()
	{	
		int randomSound = Random.Range (0, 10000)%playerFall.Length;
		GameAudioManager.Instance.PlaySound (playerFall[randomSound].name);
	}
	
}
