// Stand-in for Unity's UnityEngine.Rendering namespace, which the game only imports. A namespace with
// no type in it is not seen from another assembly, so it holds one internal marker class.
namespace UnityEngine.Rendering
{
	internal class NamespaceMarker
	{
	}
}
