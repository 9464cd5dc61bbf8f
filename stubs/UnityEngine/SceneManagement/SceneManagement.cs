// Stand-in for Unity's UnityEngine.SceneManagement: the game imports it and uses none of its types.
namespace UnityEngine.SceneManagement
{
	// Gives the namespace a type so that it exists for the game's imports.
	internal static class SceneManagementStandIn { }
}
