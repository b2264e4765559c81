/// <summary>
/// A custom GUI panel that supplies a name, a header, an icon and its own rendering.
/// </summary>
public interface KGFICustomGUI
{
  string GetName();
  string GetHeaderName();
  UnityEngine.Texture2D GetIcon();
  void Render();
}
