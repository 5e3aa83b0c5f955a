// Stands in for the JsonFx library: src only imports the JsonFx.Json namespace and uses nothing from it.
namespace JsonFx.Json
{
	internal class JsonFxNamespace { }
}
