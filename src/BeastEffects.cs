/*
 * Sits on a beast and tells where its body is for effects placed on it, such as the rune hits:
 * beastTr is the body's transform (a bone, say), or the beast's own transform when none is set.
 */
using UnityEngine;

public class BeastEffects : MonoBehaviour
{
	public Transform beastTr;

	void Awake()
	{
		if (beastTr == null)
		{
			beastTr = transform;
		}
	}
}
