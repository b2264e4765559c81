/*
 * On Start, switches every UITextField below this object, including inactive ones, to UIRoot's
 * masked font material.
 */
using UnityEngine;

public class UITextsMasker : MonoBehaviour
{
	private void Start()
	{
		Material fontMaskedMaterial = UIRoot.Instance.FontMaskedMaterial;
		if (fontMaskedMaterial == null)
		{
			Debug.DebugBreak();
		}
		UITextField[] componentsInChildren = base.GetComponentsInChildren<UITextField>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].ChangeMaterial(fontMaskedMaterial);
		}
	}
}
