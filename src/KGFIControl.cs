/*
 * A named control that renders itself and reports whether it is visible.
 */
using UnityEngine;

public interface KGFIControl
{
  void Render();
  string GetName();
  bool IsVisible();
}
