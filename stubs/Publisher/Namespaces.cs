// Stand-in for publisher and SDK namespaces that the game only imports; each needs one type to exist.
namespace TabTale.Internal { internal class NamespaceAnchor { } }
namespace TabTale.Plugins.Ads { internal class NamespaceAnchor { } }
namespace TabTale.Plugins.Ezreal { internal class NamespaceAnchor { } }
namespace TabTale.Plugins.GPS { internal class NamespaceAnchor { } }
namespace TabTale.AADSdk { internal class NamespaceAnchor { } }
namespace TabTale.CCLogin.Common { internal class NamespaceAnchor { } }
namespace AAD.Unity { internal class NamespaceAnchor { } }
namespace GoogleMobileAds.Api { internal class NamespaceAnchor { } }
namespace Zenmenia.Service.PopUp { internal class NamespaceAnchor { } }
namespace Zenmenia.Service.SceneSwitch { internal class NamespaceAnchor { } }
