/*
 * Guides the player to pick a tutorial herb. The help prompt only starts after ActivateStuff shows
 * the center anchor, and picking the herb sinks it, advances the tutorial and brings back the HUD.
 */
using UnityEngine;

public class UICollectablesTutorial : Tutorial
{
	public UITextField Text;
	public GameObject HelpObject;
	public GameObject CenterAnchor;
	
	private float m_fTimeSpentIdle;
	protected float hidePlantTime = -1f;
	protected GameObject plantToHide;
	

	void Start()
	{
		m_fTimeSpentIdle = 0;
		Text.text = LocalizationsManager.GetLocaleString("tutorial_collectables_tutorial");
		HelpObject.SetActive(false);
		CenterAnchor.SetActive(false);
		hidePlantTime = -1f;
	}

	private void PickedTutorialCollectable()
	{
		m_fTimeSpentIdle = 0;
		HelpObject.SetActive(false);

		if (plantToHide == null)
		{
			// The herb is looked up by object name once and cached; if it is absent, the effect
			// and move are skipped but the tutorial still advances.
			plantToHide = GameObject.Find("Persistent_ArcticHerb_TUTORIAL");
		}
		if (plantToHide != null)
		{
			EffectsManager.Instance.AddCollectEffect(plantToHide.transform.position);
			// The herb is sunk 2 units rather than destroyed.
			plantToHide.transform.position = plantToHide.transform.position + new Vector3(0, -2, 0);
		}
		
		Next();
		WorldGame.Instance.HUD.gameObject.SetActive(true);
	}

	private void ActivateStuff()
	{
		CenterAnchor.SetActive(true);
		// Starting the counter at 4 makes the help appear about one second later instead of after
		// 5 s.
		m_fTimeSpentIdle = 4;
	}

	void Update()
	{
		if (m_fTimeSpentIdle > 5)
		{
			m_fTimeSpentIdle = 0;
			HelpObject.SetActive(false);
			HelpObject.SetActive(true);
		}

		if (CenterAnchor.activeSelf)
		{
			// The idle clock runs only while the center anchor is shown, so no help appears before
			// ActivateStuff.
			m_fTimeSpentIdle += m_pTimeSource.DeltaTime;
		}
	}

}
