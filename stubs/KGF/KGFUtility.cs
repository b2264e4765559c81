/* Stand-in for KGFUtility of the KGF package: the two helpers the game uses. SetLayerRecursively
 * puts an object and all its children on one layer; ToDynList copies a sequence into a new List. */
using System.Collections.Generic;
using UnityEngine;

public static class KGFUtility
{
	public static void SetLayerRecursively(GameObject theGameObject, int theLayer)
	{
		theGameObject.layer = theLayer;
		foreach (Transform aChild in theGameObject.transform)
		{
			SetLayerRecursively(aChild.gameObject, theLayer);
		}
	}

	public static List<T> ToDynList<T>(this IEnumerable<T> theSequence)
	{
		return new List<T>(theSequence);
	}
}
