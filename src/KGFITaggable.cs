/// <summary>
/// Lets an object expose a set of string tags for lookup.
/// </summary>
public interface KGFITaggable
{
  string[] GetTags();
}
