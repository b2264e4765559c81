/// <summary>
/// Lets an object check itself and report the outcome as a KGFMessageList.
/// </summary>
public interface KGFIValidator
{
  KGFMessageList Validate();
}
