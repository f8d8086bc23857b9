// Replacement of the Jayrock JSON library: the root namespace the code names with `using Jayrock;`.
namespace Jayrock
{
	internal static class JayrockNamespace { }
}
