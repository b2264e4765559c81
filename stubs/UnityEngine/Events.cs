/* Stand-in for the engine's UnityEngine.Events namespace. The scripts only name the namespace in a
   using directive; a namespace needs one type to exist across assemblies, so it holds the
   engine's parameterless UnityAction delegate. */
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
