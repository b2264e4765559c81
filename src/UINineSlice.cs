/*
 * A sprite that stretches to any width and height while its corners keep their size (bars,
 * frames). Nothing is drawn here, so it keeps its size and pivot for the code that lays out
 * around it.
 */
using UnityEngine;

public class UINineSlice : MonoBehaviour
{
	public float width = 1f;
	public float height = 1f;
	public Vector2 pivot = Vector2.zero;
}
