/* Stand-in for KGFMapIcon of the KGF minimap package: marks an object for the minimap and keeps
 * whether its icon is shown. */
using UnityEngine;

public class KGFMapIcon : MonoBehaviour
{
	private bool itsVisible = true;

	public void SetVisibility(bool bVisible)
	{
		itsVisible = bVisible;
	}
}
