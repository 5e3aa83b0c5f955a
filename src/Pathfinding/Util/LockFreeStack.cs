using System.Threading;

namespace Pathfinding.Util {
	/// <summary>
	///  All operations are atomic and are performed in O(1) time.
	///  Do not change the path.next field while it is in this data structure (or rather, make sure to change it back when it is popped from this data structure).
	/// </summary>
	public class LockFreeStack {
		public Path head;

		/** Pushes a node to the stack */
		public void Push (Path p) {
			// Retry until head still equals the p.next just read. CompareExchange returns the old
			// head, so a mismatch means another Push or PopAll ran in between.
			do {
				p.next = head;
			} while (Interlocked.CompareExchange (ref head, p, p.next) != p.next);
		}

		/** Pops all nodes from the stack.
         * Note that the returned list is reversed.
         * The .next field can be used to traverse the list and it will be null at the end.
         *
         * If you want to clear the stack and do something with all objects, this is the most performant way to do it
         */
		public Path PopAll () {
			// Swaps in null atomically, so each pushed node is returned by exactly one PopAll. An
			// empty stack returns null.
			return Interlocked.Exchange (ref head, null);
		}
	}
}
