/*
 * Blinks blinkObject on and off, timed by the UI time source. StartBlink sets the on, off and
 * total durations and shows the object. Update toggles it whenever the current phase has lasted
 * its duration. When a positive total has passed, Update resets the blinker and sends
 * BlinkFinished to the parent. BlinkSettings can shorten both periods in steps at a fixed
 * interval.
 */
using UnityEngine;

public class UIPumpFlyer : MonoBehaviour {

    public GameObject blinkObject;
	
    [System.NonSerialized]
    public float totalDuration = 0;
    [System.NonSerialized]
    public float onDuration = 0;
    [System.NonSerialized]
    public float offDuration = 0;

    /// <summary>
    /// A totalBlinkTimer of -1 marks the blinker idle; Update does nothing until StartBlink sets
    /// it.
    /// </summary>
    protected float blinkTimer = -1;
    protected float totalBlinkTimer = -1;

    protected float changePeriodAtTime = -1;
    protected float periodChange = -1;
    protected int timesToChange = -1;
    protected float changeTimer = -1;
    
    public UITextField pumpText;

    void OnEnable() {
        // A negative off time falls back to the on time, giving an even blink.
        if(offDuration < 0){
            offDuration = onDuration;
        }

        ResetBlink();
    }

    void Update() {
        if (totalBlinkTimer < 0) {
            return;
        }   

        float timer = UIManager.Instance.UITimeSource.TotalTime;

        // Every changePeriodAtTime seconds after BlinkSettings, both periods shrink once, until
        // timesToChange runs out.
        if (timesToChange > 0 && changeTimer > 0 && timer - changeTimer > changePeriodAtTime) {
            changeTimer = timer;
            ApplyBlinkChanges();
        }

        // A totalDuration of 0 or less blinks until ResetBlink is called.
        if (totalDuration > 0 && totalBlinkTimer > 0 && timer - totalBlinkTimer > totalDuration) {
            ResetBlink();
            transform.parent.SendMessage("BlinkFinished", SendMessageOptions.DontRequireReceiver);
            return;
        }
        
        if (blinkObject.activeInHierarchy) {            
            if (timer - blinkTimer >= onDuration) {
                blinkObject.SetActive(false);
                blinkTimer = timer;
            }
        } else {            
            if (timer - blinkTimer >= offDuration) {
                blinkObject.SetActive(true);
                blinkTimer = timer;
            }
        }
    }

    public void BlinkSettings(float change, float changeAtTime, int numberOfChanges) {
        periodChange = change;
        changePeriodAtTime = changeAtTime;
        timesToChange = numberOfChanges;
        changeTimer = UIManager.Instance.UITimeSource.TotalTime;
    }

    public void ResetBlink() {
        totalBlinkTimer = -1;
        blinkTimer = -1;
        blinkObject.SetActive(false);
    }

    public void StartBlink(float onDur, float offDur, float totalDur) {
        // New durations are taken only when both on and off are positive; otherwise the previous
        // on, off and total durations are reused.
        if (onDur > 0 && offDur > 0) {
            onDuration = onDur;
            offDuration = offDur;
            totalDuration = totalDur;
        }

        totalBlinkTimer = UIManager.Instance.UITimeSource.TotalTime;
        blinkTimer = UIManager.Instance.UITimeSource.TotalTime;
        blinkObject.SetActive(true);
    }   

    public void ApplyBlinkChanges() {
        if (changePeriodAtTime < 0 || timesToChange <= 0) {
            return;
        }

        // A period shrinks only while it is larger than the step, so it stays positive. For
        // example, an on time of 0.5 with a step of 0.2 goes to 0.3, then 0.1, then stays at 0.1.
        if (onDuration > 0 && onDuration > periodChange) {
            onDuration -= periodChange;
        }
        if (offDuration > 0 && offDuration > periodChange) {
            offDuration -= periodChange;
        }

        timesToChange--;
    }
}
