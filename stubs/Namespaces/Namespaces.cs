// Stand-ins for namespaces that the game only imports. A namespace with no type in it is not seen
// from another assembly, so each holds one internal marker class.
namespace DG.Tweening
{
	internal class NamespaceMarker
	{
	}
}

namespace fastJSON
{
	internal class NamespaceMarker
	{
	}
}

namespace thelab
{
	internal class NamespaceMarker
	{
	}
}

namespace Gato
{
	internal class NamespaceMarker
	{
	}
}

namespace GameFramework
{
	internal class NamespaceMarker
	{
	}
}

namespace GameDataEditor
{
	internal class NamespaceMarker
	{
	}
}

namespace UnityEngine.UI.Extensions
{
	internal class NamespaceMarker
	{
	}
}

namespace TabTale.Zenmenia.Utils.Art
{
	internal class NamespaceMarker
	{
	}
}
