/*
 * Layer blend modes with explicit numbers, so that stored integers stay stable.
 */
using UnityEngine;

namespace Valkyrie.VPaint
{
  public enum VPaintBlendMode
  {
    Opaque = 0,
    Additive = 1,
    Multiply = 2,
    Overlay = 3
  }
}
