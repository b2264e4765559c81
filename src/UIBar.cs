/*
 * Progress bar that scales a SpriteRenderer along one axis to value/max. SetValue sets the target
 * scale, and Update moves the bar toward it each frame, either at once or gradually depending on
 * UpdateType.
 */
using UnityEngine;

public class UIBar : MonoBehaviour
{
	public enum BarTypes
	{
		HORIZONTAL,
		VERTICAL
	}

	public enum UpdateTypes
	{
		DEFAULT,
		SMOOTH,
		LERP,
		SLERP
	}

	public SpriteRenderer Bar;

	public UpdateTypes UpdateType;

	public BarTypes BarType;

	private float m_fCurrentValue;

	/// <summary>
	/// Holds the value from before the last assignment. m_fScaleValue holds the last target
	/// fraction.
	/// </summary>
	private float m_fNewValue = -1f;

	private float m_fMaxValue = -1f;

	private float m_fScaleValue = -1f;

	private Vector3 m_kNextScale = Vector3.zero;

	public void Init(float fValue, float fMax)
	{
		// DEFAULT is forced for one direct Update call so the bar snaps to the start value, then
		// the chosen mode is restored.
		UpdateTypes updateType = UpdateType;
		UpdateType = UpdateTypes.DEFAULT;
		SetValue(fValue, fMax);
		Update();
		UpdateType = updateType;
	}

	public void SetValue(float fValue, float fMax)
	{
		// Max is stored first because the setter divides by it. A max of 0 gives an infinite or
		// NaN scale.
		m_fMaxValue = fMax;
		Value = fValue;
	}

	/// <summary>
	/// The parameter is ignored; returns the last target fraction.
	/// </summary>
	public float GetValue(float fValue)
	{
		return m_fScaleValue;
	}

	private void Start()
	{
		Value = m_fCurrentValue;
		m_fMaxValue = 0f;
	}

	private float Value
	{
		get
		{
			return m_fCurrentValue;
		}
		set
		{
			m_fNewValue = m_fCurrentValue;
			m_fCurrentValue = value;
			if (BarType == BarTypes.HORIZONTAL)
			{
				// E.g. value 3 of max 5 gives an x scale of 0.6, keeping y and z.
				m_kNextScale = new Vector3(m_fCurrentValue / m_fMaxValue, Bar.transform.localScale.y, Bar.transform.localScale.z);
				m_fScaleValue = m_kNextScale.x;
			}
			else
			{
				m_kNextScale = new Vector3(Bar.transform.localScale.x, m_fCurrentValue / m_fMaxValue, Bar.transform.localScale.z);
				m_fScaleValue = m_kNextScale.y;
			}
		}
	}

	private void Update()
	{
		// Does nothing once the bar matches its target.
		if (!(Bar.transform.localScale != m_kNextScale))
		{
			return;
		}
		if (UpdateType == UpdateTypes.DEFAULT)
		{
			Bar.transform.localScale = m_kNextScale;
			return;
		}
		// SMOOTH moves at most 0.1 per frame. LERP covers 10% of the remaining gap, e.g. 0 toward
		// 0.6 reaches 0.06 after one frame. SLERP uses the same factor spherically.
		if (UpdateType == UpdateTypes.SMOOTH)
		{
			Bar.transform.localScale = Vector3.MoveTowards(Bar.transform.localScale, m_kNextScale, 0.1f);
			return;
		}
		if (UpdateType == UpdateTypes.LERP)
		{
			Bar.transform.localScale = Vector3.Lerp(Bar.transform.localScale, m_kNextScale, 0.1f);
			return;
		}
		if (UpdateType == UpdateTypes.SLERP)
		{
			Bar.transform.localScale = Vector3.Slerp(Bar.transform.localScale, m_kNextScale, 0.1f);
		}
	}
}
