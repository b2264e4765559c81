/*
 * Shows the final reward page. The restart text fades in and pulses in scale, timed from the
 * moment the page is enabled. A left mouse press while master time is not paused reports the stage
 * as completed.
 */
using UnityEngine;

public class UIFinalRewardPage : MonoBehaviour {

	protected UITextField tfRestart;

	protected float textfieldAlpha;

	protected CutscenesManager cutscenesManager;

	protected float startTextScaleTime;
	protected float tapToPlayScale = 1;

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		// Alpha and start time are reset on each enable so the fade and the pulse start over.
		textfieldAlpha = 0;
		Color oldColor = tfRestart.color;
		tfRestart.color = new Color(oldColor.r, oldColor.g, oldColor.b, textfieldAlpha);
		tfRestart.ApplyParameters();
		startTextScaleTime = TimeManager.Instance.MasterSource.TotalTime;
	}

	/// <summary>
	/// Updates the text animation.
	/// </summary>
	private void UpdateTextAnimation()
	{
		float delta 	= TimeManager.Instance.MasterSource.DeltaTime;
		float time 		= TimeManager.Instance.MasterSource.TotalTime;
		
		if(tfRestart != null && textfieldAlpha < 1)
		{
			// Alpha rises by half the frame time, so it reaches 1 after two seconds of master
			// time; a 0.016 s frame, for example, adds 0.008.
			textfieldAlpha += delta * 0.5f;
			textfieldAlpha = Mathf.Clamp01(textfieldAlpha);
			Color currColor = tfRestart.color;
			tfRestart.color = new Color(currColor.r, currColor.g, currColor.b, textfieldAlpha);
			tfRestart.ApplyParameters();
		}
		
		
		tapToPlayScale = SBS.Math.SBSEasing.EaseInOutSine(time-startTextScaleTime, 1f, 0.1f, 1.5f);
		tfRestart.transform.localScale = Vector3.one * tapToPlayScale;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		tfRestart = transform.FindChild("TopCenterAnchor/TfRestart").GetComponent<UITextField>();
		Color c = tfRestart.color;
		tfRestart.color = new Color(c.r, c.g, c.b, 0f);
		cutscenesManager = CutscenesManager.Instance;	
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		UpdateTextAnimation();

		if (	Input.GetMouseButtonDown(0) 
		     &&	!TimeManager.Instance.MasterSource.IsPaused) 
		{
			// This fires on each press, with nothing stopping repeated calls.
			GameManager.Instance.StageCompleted();
		}
	}
}
