// Stands in for the parts of the A* Pathfinding Project that src references but does not contain: Path (as a stack link) and Pathfinding.Util.Guid.
namespace Pathfinding
{
	public class Path
	{
		public Path next;
	}
}

namespace Pathfinding.Util
{
	public struct Guid
	{
		readonly System.Guid value;

		Guid(System.Guid value) { this.value = value; }

		public static Guid NewGuid() { return new Guid(System.Guid.NewGuid()); }

		public override string ToString() { return value.ToString("N"); }
	}
}
