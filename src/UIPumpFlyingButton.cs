/*
 * Drives a shrinking "pump" circle that the player keeps inflating. Each Update shrinks tapCircle
 * by reducingScaleSpeed per second of UI time, and UpdateTapButton sets a new scale from outside.
 * Reaching maxScaleValue swaps tapCircle for finalCircle. Sitting at minScaleValue for longer than
 * BeforeBecomeRedInterval swaps it for redCircle. pumpScaleFactor and beforeRedTimer are shared
 * between the per-frame steps and the external calls, and OnEnable must run first so that
 * uiTimeSource is set.
 */
using UnityEngine;

public class UIPumpFlyingButton : MonoBehaviour
{
    public GameObject bgCircle;
    public GameObject tapCircle;
    public GameObject finalCircle;
    public GameObject redCircle;

    protected TimeSource uiTimeSource;

    protected float startTapScale = 0.4f;
    protected float pumpScaleFactor = 0.4f;
    protected float maxScaleValue = 1;
    protected float minScaleValue = 0.3f;
    protected float startTapValue = 0.4f;

    protected float reducingScaleSpeed = 1;//In seconds
    protected float BeforeBecomeRedInterval = 1;//In seconds

    protected float beforeRedTimer = -1;
    protected float redTimer = -1;
    protected float redInterval = 2;// How much time will last red circle until finish

    protected float persistTimeAfterGoodFinish = 1;

    public void InitTapButton(float startTapValue, float maxTap, float minTap, float reduceSpeed, float timeToRed,float lifeTimeWhenGood)
    {
        tapCircle.transform.localScale = Vector3.one * startTapValue;
    }

    public void UpdateTapButton(float nextTapValue)
    {
        // Clamps the pumped value into [0.3, 1], so 1.5 gives 1 and 0.1 gives 0.3.
        this.pumpScaleFactor = Mathf.Clamp(nextTapValue, this.minScaleValue, this.maxScaleValue);
        tapCircle.transform.localScale = Vector3.one * pumpScaleFactor;

        if (nextTapValue >= 1)
        {
            tapCircle.transform.localScale = Vector3.one;
        }

        // A pump cancels any running countdown to the red circle.
        this.beforeRedTimer = -1;
    }

    void UpdateReducingAnimation(float dt)
    {
        if(tapCircle.activeInHierarchy)
        {
            // With a speed of 1 per second, the start scale of 0.4 reaches the minimum of 0.3
            // after 0.1 s.
            this.pumpScaleFactor -= dt * this.reducingScaleSpeed;
            this.pumpScaleFactor = Mathf.Clamp(pumpScaleFactor, this.minScaleValue, this.maxScaleValue);

            tapCircle.transform.localScale = Vector3.one * pumpScaleFactor;

            // The countdown is only stamped once, while it is still unset (negative), so staying
            // at the minimum does not keep pushing it forward.
            if (pumpScaleFactor <= this.minScaleValue && this.beforeRedTimer < 0)
            {
                this.beforeRedTimer = this.uiTimeSource.TotalTime;
            }
            else if (pumpScaleFactor >= this.maxScaleValue)
            {
                // Once tapCircle is hidden, activeInHierarchy is false and the shrinking stops for
                // good.
                tapCircle.SetActive(false);
                finalCircle.SetActive(true);
            }
        }
    }

    void UpdateRedCircle(float now)
    {
        if (this.beforeRedTimer > 0)
        {
            // Goes red after the scale has been held at the minimum for more than one second
            // without a pump.
            if (now - this.beforeRedTimer > this.BeforeBecomeRedInterval)
            {
                tapCircle.SetActive(false);
                redCircle.SetActive(true);

                redTimer = this.uiTimeSource.TotalTime;
                this.beforeRedTimer = -1; 
            }
        }

        if (redCircle.activeInHierarchy && this.redTimer > 0)
        {
            if (now - this.redTimer > this.redInterval)
            {
            }
        }
    }

	void Awake () 
    {
        bgCircle.SetActive(true);
        tapCircle.SetActive(true);
        finalCircle.SetActive(false);
        redCircle.SetActive(false);
	}


    /// <summary>
    /// Resets every circle, the scale and the countdown, so a reused button starts fresh each time
    /// it is enabled.
    /// </summary>
    void OnEnable()
    {
        this.uiTimeSource = UIManager.Instance.UITimeSource;
        bgCircle.SetActive(true);
        tapCircle.SetActive(true);
        finalCircle.SetActive(false);
        redCircle.SetActive(false);

        this.tapCircle.transform.localScale = Vector3.one * startTapScale;
        this.pumpScaleFactor = startTapScale;
        this.beforeRedTimer = -1;
    }

	void Update () 
    {
        float now = this.uiTimeSource.TotalTime;
        float dt = this.uiTimeSource.DeltaTime;

        // Shrinking runs before the red check, so a countdown stamped this frame is seen in the
        // same frame.
        UpdateReducingAnimation(dt);
        UpdateRedCircle(now);

	}
}
