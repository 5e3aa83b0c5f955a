// Stands in for Prime31's shared P31 and P31RestKit namespaces: src only imports them and uses nothing from them.
namespace P31
{
	internal class P31Namespace { }
}

namespace P31RestKit
{
	internal class P31RestKitNamespace { }
}
