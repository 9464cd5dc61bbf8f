// Replacement for StrangeIoC namespaces that the game only imports; each needs one type to exist.
namespace strange.extensions.context.api { internal class NamespaceAnchor { } }
namespace strange.extensions.mediation.api { internal class NamespaceAnchor { } }
namespace strange.extensions.mediation.impl { internal class NamespaceAnchor { } }
namespace strange.examples.inject.minimal { internal class NamespaceAnchor { } }
