/// <summary>
/// Draws inspector GUI for an object and is told whether that object is a prefab.
/// </summary>
public interface KGFICustomInspectorGUI
{
  void DrawInspectorGUI(object theObject,bool theIsPrefab);
}
