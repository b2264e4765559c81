/*
 * Tutorial popup that plays its opening animation when shown and closes itself once duration
 * seconds of master time have passed. It then records that it was watched and saves the player
 * data.
 */
using UnityEngine;

public class UICollectTutorialWeb : MonoBehaviour 
{

	public UITextField tfGlowing;
	public UITextField tfClick;

	Animation anim;

	public float duration = 4f;
	
	float showStartTime = -1f;
	
	void OnShow( UIPopup popup )
	{
		tfGlowing.text = LocalizationsManager.GetLocaleString("web_tutorial_glowing_items");
		tfClick.text = LocalizationsManager.GetLocaleString("web_tutorial_glowing_items_click");

		// Rewinding and sampling make the animation start from its first frame on every show.
		anim["QuestMenuOpen@"].time = 0;
		anim.Sample();
		anim.Play("QuestMenuOpen@");
		GameAudioManager.Instance.PlaySound("Interface/click", true);

		showStartTime = (TimeManager.Instance.MasterSource.TotalTime);
	}

	void Awake()
	{
		anim = transform.FindChild("AnimatedObj").GetComponent<Animation>();
	}

	void Update()
	{
		if (showStartTime > 0 && (TimeManager.Instance.MasterSource.TotalTime - showStartTime) > duration)
		{
			// Resetting to -1 makes the close run only once.
			showStartTime = -1f;
			UIRoot.Instance.ClosePopup("Collect_TutorialWebPopup");
			GameAudioManager.Instance.PlaySound("Interface/close_quest_popup", true);

			DataManager.SetGenericData("Collect_TutorialWebPopupWatched", true);
			DataManager.SavePlayerData();
		}
	}

}
