/*
 * Progress report for building a layer that also carries the resulting VPaintLayer.
 */
namespace Valkyrie.VPaint
{
  public struct VPaintLayerProgress
  {
    public float progress;
    public string message;
    public VPaintLayer result;
  }
}
