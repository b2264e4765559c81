/*
 * Progress report made of a fraction value and a status message.
 */
namespace Valkyrie.VPaint
{
  public struct VPaintProgress
  {
    public float progress;
    public string message;
  }
}
