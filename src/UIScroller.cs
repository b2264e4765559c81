/*
 * A vertical list whose rows scroll together under the child "offsetNode". The rows are handed in
 * between BeginAddElements and EndAddElements; the spacing of the first two rows gives the row
 * height. Offset places the list; easeToSnapY scrolls it, over a short ease on the UI clock, so
 * that a row comes to the top, kept between the rows snapStartYInterval and snapEndYInterval
 * (counted from 1).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIScroller : MonoBehaviour
{
	private const float EASE_DURATION = 0.3f;

	public int snapStartYInterval = 1;
	public int snapEndYInterval = 1;

	private List<Transform> elements = new List<Transform>();
	private Transform offsetNode;
	private float rowHeight = -1.4f;

	public Vector2 Offset
	{
		get { return OffsetNode.localPosition; }
		set { OffsetNode.localPosition = new Vector3(value.x, value.y, OffsetNode.localPosition.z); }
	}

	private Transform OffsetNode
	{
		get
		{
			if (offsetNode == null)
			{
				offsetNode = transform.FindChild("offsetNode");
				if (offsetNode == null)
				{
					offsetNode = new GameObject("offsetNode").transform;
					offsetNode.parent = transform;
					offsetNode.localPosition = Vector3.zero;
					offsetNode.localRotation = Quaternion.identity;
					offsetNode.localScale = Vector3.one;
				}
			}
			return offsetNode;
		}
	}

	public void BeginAddElements()
	{
		elements.Clear();
	}

	public void AddElement(Transform element)
	{
		Vector3 position = element.position;
		element.parent = OffsetNode;
		element.position = position;
		elements.Add(element);
	}

	public void EndAddElements()
	{
		if (elements.Count > 1)
		{
			float spacing = elements[1].localPosition.y - elements[0].localPosition.y;
			if (Mathf.Abs(spacing) > 0.0001f)
			{
				rowHeight = spacing;
			}
		}
	}

	public void easeToSnapY(int index)
	{
		int row = Mathf.Clamp(index + 1, snapStartYInterval, Mathf.Max(snapStartYInterval, snapEndYInterval)) - 1;
		StopAllCoroutines();
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(EaseTo(-rowHeight * row));
		}
		else
		{
			Offset = new Vector2(Offset.x, -rowHeight * row);
		}
	}

	private IEnumerator EaseTo(float y)
	{
		TimeSource clock = UIManager.Instance.UITimeSource;
		float begin = clock.TotalTime;
		float from = Offset.y;
		float t = 0f;
		while (t < 1f)
		{
			t = Mathf.Clamp01((clock.TotalTime - begin) / EASE_DURATION);
			Offset = new Vector2(Offset.x, Mathf.Lerp(from, y, t * (2f - t)));
			yield return null;
		}
	}
}
