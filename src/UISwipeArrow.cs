/*
 * Points and loops a swipe hint arrow. SetSwipeArrow rotates the object about Z to match an attack
 * direction, and the ArrowSwipeEffect clip is driven by hand from the UI time source, restarting
 * at zero each time a full clip length has passed.
 */
using UnityEngine;

public class UISwipeArrow : MonoBehaviour
{
	protected TimeSource uiTimeSource;

	public Animator arrowAnimator;

	public Animation arrowAnim;

	protected float animStartTime;

	/// <summary>
	/// Angles are degrees about Z, with 0 for downUp. For example, leftToRight is -90 and the
	/// diagonals sit at ±45 or ±135. Any other value leaves the rotation unchanged.
	/// </summary>
	public void SetSwipeArrow(PlayerFightLogic.PlayerAttackTypes direction)
	{
		switch (direction)
		{
		case PlayerFightLogic.PlayerAttackTypes.downUp:
			base.transform.eulerAngles = new Vector3(0f, 0f, 0f);
			break;
		case PlayerFightLogic.PlayerAttackTypes.UpDown:
			base.transform.eulerAngles = new Vector3(0f, 0f, 180f);
			break;
		case PlayerFightLogic.PlayerAttackTypes.leftToRight:
			base.transform.eulerAngles = new Vector3(0f, 0f, -90f);
			break;
		case PlayerFightLogic.PlayerAttackTypes.rightToLeft:
			base.transform.eulerAngles = new Vector3(0f, 0f, 90f);
			break;
		case PlayerFightLogic.PlayerAttackTypes.leftToUp:
			base.transform.eulerAngles = new Vector3(0f, 0f, -45f);
			break;
		case PlayerFightLogic.PlayerAttackTypes.leftToDown:
			base.transform.eulerAngles = new Vector3(0f, 0f, -135f);
			break;
		case PlayerFightLogic.PlayerAttackTypes.rightToUp:
			base.transform.eulerAngles = new Vector3(0f, 0f, 45f);
			break;
		case PlayerFightLogic.PlayerAttackTypes.rightToDown:
			base.transform.eulerAngles = new Vector3(0f, 0f, 135f);
			break;
		}
	}

	/// <summary>
	/// Time 0 is sampled before playing so that the first frame shows the start of the clip.
	/// animStartTime is set only when a time source exists.
	/// </summary>
	private void OnEnable()
	{
		this.uiTimeSource = UIManager.Instance.UITimeSource;
		this.arrowAnim["ArrowSwipeEffect"].time = 0f;
		this.arrowAnim.Sample();
		if (this.uiTimeSource != null)
		{
			this.animStartTime = this.uiTimeSource.TotalTime;
		}
		this.arrowAnim.Play("ArrowSwipeEffect");
	}

	private void Update()
	{
		if (this.uiTimeSource == null)
		{
			return;
		}
		this.arrowAnim["ArrowSwipeEffect"].time = this.uiTimeSource.TotalTime - this.animStartTime;
		// Once elapsed UI time exceeds the clip length, the clip is rewound and the start time is
		// reset, which makes it loop.
		if (this.uiTimeSource.TotalTime - this.animStartTime > this.arrowAnim["ArrowSwipeEffect"].length)
		{
			this.arrowAnim["ArrowSwipeEffect"].time = 0f;
			this.arrowAnim.Sample();
			this.animStartTime = this.uiTimeSource.TotalTime;
			this.arrowAnim.Play("ArrowSwipeEffect");
		}
	}
}
