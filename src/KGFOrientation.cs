/// <summary>
/// Two-way layout orientation: horizontal or vertical.
/// </summary>
public enum KGFOrientation
{
  Horizontal, Vertical
}
