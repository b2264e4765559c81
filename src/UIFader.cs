/*
 * Fades the alpha of a white SpriteRenderer on fadeGo between 0 and 1 over real time, so time
 * scale does not affect it; Start registers the fader with UIRoot, and Update moves fadeValue
 * toward its target.
 */
using UnityEngine;

public class UIFader : MonoBehaviour
{
    public GameObject fadeGo;
    private float fadeStartValue;
    private float fadeEndValue;
    private float fadeValue;
    /// <summary>
    /// A fadeEndTime of -1 means no fade is running.
    /// </summary>
    private float fadeEndTime = -1;
    private float fadeStartTime = -1;

    public void ResetFade()
    {
		fadeEndTime = -1; // Stops the fade.
		fadeStartTime = -1;
		fadeValue = 0f; // Regardless off crossfading.
		fadeEndTime = -1;
		fadeGo.SetActive(false); //Cut the fadego.
    }

    // Fading
    public void StartFadeOut(float duration, float startingValue)
    {
        if (null == fadeGo) return;
        fadeGo.SetActive(true);
        // A negative startingValue continues from the current fadeValue.
        if (startingValue >= 0f) fadeValue = startingValue;
        fadeStartTime = Time.realtimeSinceStartup;
        fadeStartValue = fadeValue;
        fadeEndValue = 1f;
        // Duration covers a full 0 to 1 fade and is scaled by the distance left; e.g. duration 2
        // starting from 0.5 ends after 1 second.
        fadeEndTime = fadeStartTime + duration * (fadeEndValue - fadeStartValue);
    }

    public void StartFadeIn(float duration, float startingValue)
    {
        if (null == fadeGo) return;
        fadeGo.SetActive(true);
        if (startingValue >= 0f) fadeValue = startingValue;
        fadeStartTime = Time.realtimeSinceStartup;
        fadeStartValue = fadeValue;
        fadeEndValue = 0f;
        fadeEndTime = fadeStartTime + duration * (fadeStartValue - fadeEndValue);
    }

    private void Start()
    {		
		UIRoot _root = Manager<UIRoot>.Get ();
		_root.fader = this;
		this.ResetFade ();
    }

    private void Update()
    {
		if (!fadeGo.activeSelf) 
		{
			return;
		}
		if (fadeEndTime > 0)
		{
			// A zero-length fade, where the start value already equals the target, snaps straight
			// to the end value.
			if (fadeEndTime > fadeStartTime) 
			{
				float now = Time.realtimeSinceStartup;
				float alpha = Mathf.Clamp01((now - fadeStartTime) / (fadeEndTime - fadeStartTime));
				float fadeAlphaOMegaLengthOfTheNight = (1f - alpha);
				fadeValue = fadeStartValue * fadeAlphaOMegaLengthOfTheNight + fadeEndValue * alpha;
				if (now > fadeEndTime) 
				{
					fadeValue = fadeEndValue; 
					fadeEndTime = -1; // Stop here
					// fadeGo is switched off only when a fade reaches 0.
					if (fadeValue <= 0f)
					{
						fadeGo.SetActive(false);
					}
				}
			} 
			else 
			{
				fadeValue = fadeEndValue;
				fadeEndTime = -1; // Stop here
			}
			fadeGo.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, fadeValue);
		}
    }
}
