/* Stand-in for KGFMapSystem of the KGF minimap package (Kolmich Game Framework): the minimap
 * renderer is not here. It keeps the state the HUD sets and reads back (fullscreen mode and the
 * minimap's panning switches); drawing and icon scaling have nothing to draw. */
using UnityEngine;

public class KGFMapSystem : MonoBehaviour
{
	public class KGFPanning
	{
		public bool itsActive;
		public bool itsUseBounds;
	}

	public class KGFDataModuleMinimap
	{
		public KGFPanning itsPanning = new KGFPanning();
	}

	public KGFDataModuleMinimap itsDataModuleMinimap = new KGFDataModuleMinimap();

	private bool itsFullscreen = false;

	public bool GetFullscreen()
	{
		return itsFullscreen;
	}

	public void SetFullscreen(bool bFullscreen)
	{
		itsFullscreen = bFullscreen;
	}

	public void ForceUpdateIconScale()
	{
	}

	public void RefreshIconsVisibility()
	{
	}
}
