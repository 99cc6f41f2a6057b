// Stand-in for Easy Decal: the namespace ch.sycoforge.Decal (src imports it and uses nothing from it).
namespace ch.sycoforge.Decal
{
	internal static class Placeholder { }
}
