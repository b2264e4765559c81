/*
 * A label drawn with a bitmap font, mostly for numbers. Nothing is drawn here, so it keeps its
 * text, alignment and material.
 */
using UnityEngine;

public class UIBitmapTextField : MonoBehaviour
{
	public string text = string.Empty;
	public TextAnchor alignment = TextAnchor.MiddleCenter;
	public Material material;
}
