/*
 * Plays the title camera flight. Awake registers this object with the start page, finds the main
 * camera, disables this object's own camera and hides the object. OnEnable replays the animation
 * from the start and parents the main camera to the animated camera, with LateUpdate pinning it
 * there. Skip jumps to the last frame and starts the start page animation. OnDisable puts the main
 * camera back under its previous parent.
 */
using UnityEngine;

public class TitleCutscene : MonoBehaviour
{
	public static bool IsInCutscene = false;
	
	protected UIStartPage startPage;
	protected Camera mainCamera;
	protected Camera cam;
	protected Transform mainCamPrevParent;
	
	void Awake()
	{
		startPage = UIRoot.Instance.transform.FindChild("StartPage").gameObject.GetComponent<UIStartPage>();
		// The start page keeps this reference to reach the cutscene.
		startPage.titleCutscene = this;
		
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").camera;
		
		cam = gameObject.GetComponentInChildren<Camera>();
		// The child camera only provides the animated transform; the main camera does the
		// rendering.
		cam.enabled = false;
		
		gameObject.SetActive(false);
	}

	void OnEnable()
	{
		animation.Rewind();
		animation.Play();
		
		string animName = animation.clip.name;
		// Time and speed are reset and sampled so the first frame's pose applies on the frame the
		// object is enabled.
		animation[animName].time = 0.0f;
		animation[animName].speed = 1.0f;
		animation.Sample();
		
		mainCamPrevParent = mainCamera.transform.parent;
		mainCamera.transform.parent = cam.transform;
		mainCamera.transform.localPosition = Vector3.zero;
		mainCamera.transform.localRotation = Quaternion.identity;

		IsInCutscene = true;
	}

	public void Skip()
	{
		string animName = animation.clip.name;
		// Setting time to the clip length and sampling applies the final pose at once.
		animation[animName].time = animation[animName].length;
		animation.Sample();
		
		StartPageAnim();
	}

	void OnDisable()
	{
		// The static flag makes the camera restore run only once per cutscene.
		if (IsInCutscene)
		{
			IsInCutscene = false;
			
			Vector3 prevPos = transform.position;
			mainCamera.transform.parent = mainCamPrevParent;
			mainCamPrevParent = null;
		}
	}

	void StartPageAnim()
	{
		startPage.PlayAnimation();
		WorldGame.Instance.GenericHUD.SkipCutsceneButton.SetActive(false);
	}
	
	void LateUpdate()
	{
		if (IsInCutscene)
		{
			// The main camera is re-zeroed after the animation has moved its parent each frame.
			mainCamera.transform.localPosition = Vector3.zero;
			mainCamera.transform.localRotation = Quaternion.identity;
		}
	}
}
