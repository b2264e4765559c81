/*
 * Shows a reward icon that idles with rotating rays and random bounce clips until it is tapped. A
 * tap plays the collect effect and a sound, then fades every sprite and the number text to alpha
 * zero. animFinished becomes true once the fade is done and the particles have stopped. Callers
 * can poll the public tapped and animFinished fields; the path runs OnTap, then UpdateAlpha, then
 * ControlAnimations.
 */
using UnityEngine;

public class UIRewardElement : MonoBehaviour 
{
    public SpriteRenderer Icon;
    public UITextField tfNumber;
    public SpriteRenderer raysRndr;
    public UIButton collectButton;

    public SpriteRenderer circle;
    public SpriteRenderer glow;
    
    public ParticleSystem collectFX;
    public string collectSound;

    [System.NonSerialized]
    public bool tapped = true;

    [System.NonSerialized]
    public bool animFinished = true;

    protected bool alphaPlayed = false;

    protected float alpha = 1.0f;
    protected float nextAnimTime = -1f;
    protected float bounceAnimTimer = -1f;

    protected float enableTime = 0f;

    protected float raysZRotation = 0f;

    protected string[] bounceNames = new string[] { "RewardCirclesAnim", "RewardCircleAnimSingle" };
    protected Animation elemAnim;
    
	void Start () 
    {
	    if(collectButton.transform.FindChild("Circle") != null)
            elemAnim = collectButton.transform.FindChild("Circle").GetComponent<Animation>();

        // The first bounce waits a random 0–5 s, so several elements on screen don't bounce in
        // step.
        nextAnimTime = Random.Range(0f, 5f);

        if (collectFX != null)
        {
            collectFX.Stop();

            foreach (ParticleSystem ps in collectFX.GetComponentsInChildren<ParticleSystem>())
            {
                if (Icon != null)
                {
                    // Each particle system draws one sorting order above the icon, so the effect
                    // appears on top of it.
                    ps.renderer.sortingOrder = Icon.sortingOrder + 1;
                }
            }
        }
	}

    /// <summary>
    /// Enabling resets the tap and fade state and restarts the bounce clock at the current UI time.
    /// </summary>
    void OnEnable()
    {
        collectFX.gameObject.SetActive(false);
        tapped = false;
        alphaPlayed = false;
        animFinished = false;
        alpha = 1.0f;

        SetAlpha(alpha);

        if(UIManager.Instance.UITimeSource != null)
            enableTime = UIManager.Instance.UITimeSource.TotalTime;

        bounceAnimTimer = enableTime;
    }

	// Update is called once per frame
	void Update () 
    {
        float totalTime = UIManager.Instance.UITimeSource.TotalTime;
        float dt = UIManager.Instance.UITimeSource.DeltaTime;

        UpdateRays(totalTime, dt);
        UpdateBounce(totalTime);
        UpdateAlpha(totalTime, dt);
        ControlAnimations();
	}

    void UpdateRays(float now, float dt)
    {
        if (raysRndr != null && enableTime > 0)
        {
            // The rays turn at 15 degrees per second, so after 2 s they have turned 30 degrees.
            raysZRotation += dt * 15;
            raysRndr.transform.eulerAngles = new Vector3(0, 0, raysZRotation);
        }
    }

    void UpdateBounce(float now)
    {
        if (elemAnim == null)
            return;

        if (Icon != null && !tapped && this.gameObject.activeSelf)
        {
            if (bounceAnimTimer > 0)
            {
                if (now - bounceAnimTimer > nextAnimTime)
                {
                    // Each later bounce waits 0–4 s; the integer Random.Range leaves out its upper
                    // bound, so the index is 0 or 1.
                    nextAnimTime = Random.Range(0f, 4f);
                    bounceAnimTimer = now;
                    int index = Random.Range(0, bounceNames.Length);
                    elemAnim.Play(bounceNames[index]);
                }
            }
        }
    }

    void UpdateAlpha(float now, float dt)
    {
        if (elemAnim == null && !tapped)
            return;

        if (tapped)
        {
            if (alpha > 0 && !animFinished)
            {
                // The fade runs at 2 per second, so going from full alpha to zero takes 0.5 s.
                alpha -= dt * 2;
                alpha = Mathf.Clamp01(alpha);
                SetAlpha(alpha);

                if (alpha <= 0)
                {
                    SetAlpha(0);
                    alpha = 0;
                    alphaPlayed = true;
                }
            }
        }
    }

    void ControlAnimations()
    {
        if(alphaPlayed)
        {
            // The element counts as finished only after the fade and once the particles are no
            // longer playing.
            if(!collectFX.isPlaying)
                animFinished = true;
        }
    }

    void SetAlpha(float a)
    {
        // Each element keeps its RGB and only its alpha is replaced; null sprites are skipped.
        Color orgColor = tfNumber.color;
        tfNumber.color = new Color(orgColor.r, orgColor.g, orgColor.b, a);
        tfNumber.ApplyParameters();

        if (glow != null)
        {
            orgColor = glow.color;
            glow.color = new Color(orgColor.r, orgColor.g, orgColor.b, a);
        }

        if (raysRndr != null)
        {
            orgColor = raysRndr.color;
            raysRndr.color = new Color(orgColor.r, orgColor.g, orgColor.b, a);
        }

        if (Icon != null)
        {
            orgColor = Icon.color;
            Icon.color = new Color(orgColor.r, orgColor.g, orgColor.b, a);
        }

        if (circle != null)
        {
            orgColor = circle.color;
            circle.color = new Color(orgColor.r, orgColor.g, orgColor.b, a);
        }
    }

    public void OnTap()
    {
        // Further taps are ignored until OnEnable clears tapped.
        if (!tapped)
        {
            tapped = true;
            collectFX.gameObject.SetActive(true);

            if (collectSound != null)
            {
                float volume = 1;
                // Sounds whose name contains "fragment" play at 0.8 volume instead of 1.
                if (collectSound.Contains("fragment"))
                {
                    volume = 0.8f;
                }
                GameAudioManager.Instance.PlaySound(collectSound, volume);
            }
            collectFX.Play();
        }
    }
}
