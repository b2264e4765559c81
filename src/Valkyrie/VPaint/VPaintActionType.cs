/*
 * Colour adjustment kinds, numbered explicitly so that stored integers keep their meaning.
 */
using UnityEngine;

namespace Valkyrie.VPaint
{
  public enum VPaintActionType
  {
    HueShift = 0,
    Saturation = 1,
    Brightness = 2,
    OpacityAdjustment = 3,
    Contrast = 4,
    TintColor = 5
  }
}
