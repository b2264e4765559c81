/* Stand-in for the VPaint vertex-painting tool's layer: VPaintLayerProgress only carries a
 * reference to one, and nothing in the game reads it, so it holds nothing.
 */
namespace Valkyrie.VPaint
{
	public class VPaintLayer
	{
	}
}
