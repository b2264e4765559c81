/*
 * Removes its mesh filter and renderer at start, then removes itself.
 */
using UnityEngine;

public class Placeholder : MonoBehaviour
{
    void Start()
    {
        DestroyImmediate(GetComponent<MeshFilter>());
        DestroyImmediate(GetComponent<MeshRenderer>());
        DestroyImmediate(this);
    }
}
