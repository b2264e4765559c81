/* Stand-in for the engine's ScriptableObject: a data asset object that lives outside any
   GameObject. */
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
