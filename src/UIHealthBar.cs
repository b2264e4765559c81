/*
 * Shows a character's health as three layers: a fill for current HP, a trailing "fake" bar that
 * shrinks to the fill after a delay, and a light that marks the fill's end. InitBar stores the
 * character and calls ResetBar to size both bars at once; UpdateBar is then used on HP changes.
 * When HP drops, UpdateBar starts a timer and Update, once 0.6 seconds have passed, shrinks the
 * fake bar at a growing rate while the light scales and fades. Awake scales all widths to the
 * screen's aspect ratio and guards itself with awakeDone, since ResetBar calls it directly.
 */
using System;
using UnityEngine;

public class UIHealthBar : MonoBehaviour
{
	protected const float widthDiff = 0.1f;

	protected static float barDecorationOffsetX = 0.05f;

	protected const float timeBeforeResizeFakeBar = 0.6f;

	/// <summary>
	/// -1 means no pending shrink; otherwise it holds the TotalTime of the hit that started the
	/// delay.
	/// </summary>
	protected float fakeBarResizeTimer = -1f;

	public GameObject barDecoration;

	public UINineSlice barBG;

	public UINineSlice barFill;

	public UINineSlice barFake;

	public UITextField barText;

	public SpriteRenderer barLight;

	public UIButton barTextBG;

	public SpriteRenderer charIco;

	protected UINineSlice barFrame;

	protected float baseFrameWidth;

	protected float maxBarWidth;

	protected Character charRef;

	protected bool barIsUpdating;

	/// <summary>
	/// Extra shrink per frame, starting at one frame's deltaTime and growing a little every frame,
	/// so the fake bar speeds up as it drains.
	/// </summary>
	protected float dtAdder;

	protected float barLightScale = 1f;

	protected float barLightStartScaleTime = -1f;

	protected float barLightStartAlphaTime = -1f;

	protected float barLightScaleTime = 0.3f;

	protected float barLightAlphaTime = 0.7f;

	protected bool awakeDone;

	protected bool charRefIsPlayer;

	private void OnEnable()
	{
		// maxBarWidth is read again on each enable, so it follows the background width that Awake
		// set.
		this.maxBarWidth = this.barBG.transform.GetComponent<UINineSlice>().width;
		this.barFake.width = this.barFill.width;
		this.SetBarLightAlpha(0f);
		this.SetBarLightPosition(this.barFill.transform.localPosition, this.barFill.width);
		this.barLightStartScaleTime = -1f;
		this.barLightStartAlphaTime = -1f;
		this.barLightScale = 1f;
		this.barTextBG.State = UIButton.StateType.Disabled;
	}

	/// <summary>
	/// Clears any pending or running shrink so a re-enabled bar does not resume an old animation.
	/// </summary>
	private void OnDisable()
	{
		this.fakeBarResizeTimer = -1f;
		this.barIsUpdating = false;
	}

	private void Awake()
	{
		// ResetBar calls Awake directly, and this guard keeps the aspect scaling from being
		// applied twice.
		if (this.awakeDone)
		{
			return;
		}
		this.barFrame = base.transform.GetComponent<UINineSlice>();
		this.baseFrameWidth = this.barFrame.width;
		float referenceAspect;
		referenceAspect = 1.5f;
		float screenAspect;
		screenAspect = (float)Screen.width / (float)Screen.height;
		float aspectScale;
		// Example: base width 5 on a 16:9 screen gives a scale of about 1.185, a frame of about
		// 5.926, inner bars 0.1 narrower at 5.826, and the decoration at about 5.876.
		aspectScale = screenAspect / referenceAspect;
		this.barFrame.width = this.baseFrameWidth * aspectScale;
		this.barFill.width = this.barFrame.width - widthDiff;
		this.barBG.width = this.barFrame.width - widthDiff;
		this.barFake.width = this.barFrame.width - widthDiff;
		this.barDecoration.transform.localPosition = new Vector3(this.barFrame.width - widthDiff + UIHealthBar.barDecorationOffsetX, this.barDecoration.transform.localPosition.y, this.barDecoration.transform.localPosition.z);
		this.SetBarLightPosition(this.barFill.transform.localPosition, this.barFill.width);
		this.barLight.gameObject.SetActive(true);
		this.maxBarWidth = this.barBG.transform.GetComponent<UINineSlice>().width;
		this.awakeDone = true;
	}

	private void Update()
	{
		float totalTime;
		totalTime = TimeManager.Instance.MasterSource.TotalTime;
		float deltaTime;
		deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
		// Once 0.6 seconds have passed since the hit, the timer is cleared and the shrink begins
		// with the light fully visible at the fill's end.
		if (this.fakeBarResizeTimer > 0.0 && totalTime - this.fakeBarResizeTimer > timeBeforeResizeFakeBar)
		{
			this.fakeBarResizeTimer = -1f;
			this.barIsUpdating = true;
			this.dtAdder = deltaTime;
			this.SetBarLightAlpha(1f);
			this.SetBarLightPosition(this.barFill.transform.localPosition, this.barFill.width);
			this.barLightStartAlphaTime = totalTime;
		}
		if (this.barIsUpdating)
		{
			// Shrinking ends when the fake bar reaches the fill; it snaps to the fill width and
			// the light is hidden.
			if (this.barFake.width <= this.barFill.width)
			{
				this.barIsUpdating = false;
				this.barFake.width = this.barFill.width;
				this.SetBarLightAlpha(0f);
			}
			else
			{
				// At 60 fps (dt ≈ 0.0167) the first frame removes about 0.033 units, and each
				// later frame removes slightly more.
				this.barFake.width -= deltaTime + this.dtAdder;
				this.dtAdder += deltaTime * 0.03f;
			}
			this.barFake.width = Mathf.Clamp(this.barFake.width, 0f, this.maxBarWidth);
			this.barFake.gameObject.SetActive(this.barFake.width > 0f);
		}
		if (this.barLight.color.a > 0f)
		{
			// The clamp is below the limit only while less than barLightScaleTime has passed since
			// the start time (or the start time lies ahead); after that the scale rests at 1.
			if (Mathf.Clamp(totalTime - this.barLightStartScaleTime, 0f, this.barLightScaleTime) < this.barLightScaleTime)
			{
				this.barLightScale = SBS.Math.SBSEasing.EaseInOutCirc(totalTime - this.barLightStartScaleTime, 1f, 1f, this.barLightScaleTime);
			}
			else
			{
				this.barLightScale = 1f;
			}
			this.barLight.transform.localScale = this.barLightScale * Vector3.one;
			if (Mathf.Clamp(totalTime - this.barLightStartAlphaTime, 0f, this.barLightAlphaTime) < this.barLightAlphaTime)
			{
				float alpha;
				alpha = SBS.Math.SBSEasing.EaseInCubic(totalTime - this.barLightStartScaleTime, 1f, -1f, this.barLightAlphaTime);
				this.SetBarLightAlpha(alpha);
			}
		}
	}

	private void SetReferences()
	{
		this.barFrame = base.transform.GetComponent<UINineSlice>();
		this.barBG = base.transform.FindChild("BarBG").GetComponent<UINineSlice>();
		this.barFill = base.transform.FindChild("BarFill").GetComponent<UINineSlice>();
		this.barFake = base.transform.FindChild("BarFake").GetComponent<UINineSlice>();
		this.barText = base.transform.FindChild("BarText").GetComponent<UITextField>();
		this.maxBarWidth = this.barBG.transform.GetComponent<UINineSlice>().width;
	}

	private void SetBarLightAlpha(float alpha)
	{
		this.barLight.color = new Color(this.barLight.color.r, this.barLight.color.g, this.barLight.color.b, alpha);
	}

	private void SetBarLightPosition(Vector3 pos, float offsetX)
	{
		// A NaN light position resets the whole bar instead of moving the light.
		if (float.IsNaN(pos.x + offsetX))
		{
			this.ResetBar();
			return;
		}
		this.barLight.transform.localPosition = new Vector3(pos.x + offsetX, pos.y, 0f);
	}

	public void ResetBar()
	{
		this.fakeBarResizeTimer = -1f;
		this.barIsUpdating = false;
		float barWidth;
		// With no character the bars fill the full width; otherwise they take the HP share of
		// maxBarWidth.
		barWidth = this.maxBarWidth;
		if (this.charRef != null)
		{
			this.Awake();
			barWidth = this.maxBarWidth * (float)this.charRef.Hp / (float)this.charRef.HpMax;
		}
		if (this.barFill.gameObject.activeInHierarchy)
		{
			this.SetBarLightPosition(this.barFill.transform.localPosition, this.barFill.width);
		}
		this.barFill.width = barWidth;
		this.barFake.width = barWidth;
		this.barFill.gameObject.SetActive(this.barFill.width > 0f);
		this.barFake.gameObject.SetActive(this.barFake.width > 0f);
		// Player bars show "Hp/HpMax", while others show the character's name and enemy icon.
		if (!this.charRefIsPlayer)
		{
			this.barText.text = this.charRef.CharacterName;
			this.charIco.sprite = Manager<UIRoot>.Get().GetEnemyIco(this.charRef.id);
		}
		else
		{
			this.barText.text = this.charRef.Hp + "/" + this.charRef.HpMax;
		}
	}

	public void UpdateBar()
	{
		if (this.charRef != null)
		{
			float barWidth;
			// Example: maxBarWidth 4 with 30 of 120 HP gives a fill width of 1.
			barWidth = this.maxBarWidth * (float)this.charRef.Hp / (float)this.charRef.HpMax;
			this.barFill.width = Mathf.Clamp(barWidth, 0f, this.maxBarWidth);
			this.barFill.gameObject.SetActive(this.barFill.width > 0f);
			if (this.barFill.gameObject.activeInHierarchy)
			{
				this.SetBarLightPosition(this.barFill.transform.localPosition, this.barFill.width);
			}
			// A drop leaves the fake bar in place and restarts the delay, stopping any shrink in
			// progress; a gain or no change moves the fake bar straight to the fill.
			if (this.barFake.width > barWidth)
			{
				this.fakeBarResizeTimer = TimeManager.Instance.MasterSource.TotalTime;
				this.SetBarLightAlpha(1f);
				this.barLightStartScaleTime = this.fakeBarResizeTimer;
				this.barIsUpdating = false;
			}
			else
			{
				this.barFake.width = Mathf.Clamp(barWidth, 0f, this.maxBarWidth);
			}
			this.barFake.gameObject.SetActive(this.barFake.width > 0f);
			if (this.charRefIsPlayer)
			{
				this.barText.text = this.charRef.Hp + "/" + this.charRef.HpMax;
			}
		}
	}

	/// <summary>
	/// Must be called before UpdateBar does anything, since UpdateBar ignores a null character.
	/// </summary>
	public void InitBar(Character ch, bool refIsPlayer)
	{
		this.charRef = ch;
		this.charRefIsPlayer = refIsPlayer;
		this.ResetBar();
	}
}
