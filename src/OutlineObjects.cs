/*
 * At start, sets OutlineShader on the material of every child MeshRenderer.
 */
using UnityEngine;

public class OutlineObjects : MonoBehaviour
{
    public Shader OutlineShader;

    void Start()
    {
        MeshRenderer[] vRenderers = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer pRenderer in vRenderers)
        {
            // Reading material gives each renderer its own material instance, so shared materials
            // elsewhere keep their shader.
            pRenderer.material.shader = OutlineShader;
        }
    }
}
