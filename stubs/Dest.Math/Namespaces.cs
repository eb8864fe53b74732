// A replacement for the Dest.Math library: the namespaces that src/ imports without using a type from them.
namespace Dest
{
}

namespace Dest.Math.Spline
{
	// A namespace without any type is not written into the assembly, so "using Dest.Math.Spline;"
	// in another assembly would not find it; this internal class only keeps the namespace there.
	internal static class NamespaceHolder
	{
	}
}

namespace DestMath
{
	// Keeps the namespace in the assembly for "using DestMath;" (see above).
	internal static class NamespaceHolder
	{
	}
}
