// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	/// A running coroutine. Yielded values: null/0/anything else = next frame, WaitForSeconds = scaled seconds,
	/// WaitForEndOfFrame = after LateUpdate, AsyncOperation = until done, Coroutine = until it ends, IEnumerator = run it nested.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, atEndOfFrame;
		internal int resumeFrame;
		float resumeTime;
		object waitFor;

		internal Coroutine(MonoBehaviour owner, string methodName, IEnumerator routine)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool ready(bool endOfFrame)
		{
			if (done || atEndOfFrame != endOfFrame || Time.frameCount < resumeFrame || Time.time < resumeTime) return false;
			AsyncOperation op = waitFor as AsyncOperation;
			if (op != null) return op.isDone;
			Coroutine co = waitFor as Coroutine;
			return co == null || co.done;
		}

		internal void advance()
		{
			while (!done) {
				IEnumerator top = stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					EngineRunner.report(e);
					done = true;
					return;
				}
				if (!more) {
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { stack.Push(nested); continue; }
				waitFor = y;
				resumeTime = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : 0f;
				atEndOfFrame = y is WaitForEndOfFrame;
				resumeFrame = atEndOfFrame && EngineRunner.inFrame && !EngineRunner.inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
				return;
			}
		}
	}
}
