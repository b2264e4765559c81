/*
 * Plays random one-shot ambient sounds for whichever habitat is active. Each frame it checks that
 * this component is the current habitat's Audio, that it has clips and that no magic chest is
 * enabled. Once the wait has passed, it plays a random clip at a random volume between 0.5 and 1.
 */
using UnityEngine;

public class HabitatAudio : MonoBehaviour {

    public string Music;
    public float MusicVolume;

    public string Ambient;
    public float AmbientVolume;

    public string[] AmbientSounds;
    public float Delay;
    public float RandomAdd;

    public float[] StartOffsets;

    HabitatsManager m_pManager;

    float m_fTimer;
    float m_fNextTime;

	void Start () {

        m_pManager = HabitatsManager.Instance;
        m_fTimer = TimeManager.time;
	}
	
	void Update () {

        if (m_pManager == null)
        {
            return;
        }

        if (m_pManager.CurrentHabitat == null)
        {
            return;
        }

        if (m_pManager.CurrentHabitat.Audio != this)
        {
            return;
        }

        if (AmbientSounds.Length == 0)
        {
            return;
        }

        if (WorldGame.Instance.CurrentMagicChest != null && WorldGame.Instance.CurrentMagicChest.MagicChestEnabled)
        {
            return;
        }
        
        // The next wait is Delay plus up to RandomAdd seconds; for example, Delay 4 and RandomAdd
        // 2 give a wait of 4 to 6 s. m_fNextTime starts at 0, so the first sound plays on the
        // first eligible frame.
        if (TimeManager.time - m_fTimer > m_fNextTime)
        {
            m_fTimer = TimeManager.time;
            m_fNextTime = Delay + Random.Range(0f, RandomAdd);
            GameAudioManager.Instance.PlaySound(AmbientSounds[Random.Range(0, AmbientSounds.Length)], Random.Range(0.5f, 1f));
        }
	}
}
