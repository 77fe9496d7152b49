// Stand-in for the WellFired plugin namespace: only the namespace is needed.
namespace WellFired
{
	internal static class Placeholder { }
}
