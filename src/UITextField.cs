/*
 * A text label of the UI: its text, colour, font size and wrap width. Nothing is drawn here, so
 * the label only keeps what it shows; ApplyParameters is where a drawn label would rebuild its
 * text mesh after size, width or colour changed, and ChangeMaterial swaps the font material (the
 * masked one inside scroll lists).
 */
using UnityEngine;

public class UITextField : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
	public int size = 32;
	public float width = 0f;
	public Material material;

	public void ApplyParameters()
	{
		// nothing to rebuild: no text mesh is drawn
	}

	public void ChangeMaterial(Material newMaterial)
	{
		material = newMaterial;
	}
}
