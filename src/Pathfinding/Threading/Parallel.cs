/*
 * Runs a loop body over an index range on one worker thread per processor. Each For call creates
 * an instance, starts its workers, runs the loop and then closes them; the static sync lock lets
 * only one loop run at a time. Workers claim chunks of iterationStepLength × step indices from a
 * shared counter, and the caller waits until every worker has signalled idle. With a single
 * processor the loop runs on the calling thread.
 */
using System;
using System.Threading;

namespace Pathfinding.Threading {
	public class Parallel {
		private static System.Object sync = new Object ();
		public static int threadsCount = 2;
		public static int iterationStepLength = 10;

		private Parallel Instance;

		private AutoResetEvent[] jobAvailable;
		private ManualResetEvent[] threadIdle;
		private Thread[] threads;
		private int step = 1;
		private int currentIndex;
		private int stopIndex;
		private ForLoopBody loopBody;

		private void Initialize () {
			threadsCount = Environment.ProcessorCount;

			if (threadsCount <= 1) { return; }

			jobAvailable = new AutoResetEvent[threadsCount];
			threadIdle = new ManualResetEvent[threadsCount];
			threads = new Thread[threadsCount];

			for (int i = 0; i < threadsCount; i++) {
				jobAvailable [i] = new AutoResetEvent (false);
				threadIdle [i] = new ManualResetEvent (true);
				threads [i] = new Thread (WorkerThread);
				// Foreground threads keep running until Close wakes them with a null loopBody,
				// which ends their loops.
				threads [i].IsBackground = false;
				threads [i].Start (i);
			}
		}

		public void Close () {
			loopBody = null;
			for (int i = 0; i < threadsCount; i++) {
				jobAvailable [i].Set ();
			}
		}

		public static void For (int start, int stop, ForLoopBody loopBody) {
			For (start, stop, 1, loopBody);
		}

		public static void For (int start, int stop, int stepLength, ForLoopBody loopBody) {
			For (start, stop, stepLength, loopBody, true);
		}

		public static void For (int start, int stop, int stepLength, ForLoopBody loopBody, bool close) {
			Parallel _this = new Parallel ();
			_this.Initialize ();
			// The instance is not kept after this call, so its workers are always closed.
			_this.ForLoop (start, stop, stepLength, loopBody, true);
		}

		public delegate void ForLoopBody (int i);

		public void ForLoop (int start, int stop, int stepLength, ForLoopBody loopBody, bool close) {
			lock (sync) {
				stepLength = stepLength < 1 ? 1 : stepLength;
				this.currentIndex = start;
				this.stopIndex = stop;
				this.loopBody = loopBody;
				this.step = stepLength;

				if (threadsCount <= 1) {
					for (int i = start; i < stop; i += stepLength) {
						loopBody (i);
					}
					return;
				}

				for (int i = 0; i < threadsCount; i++) {
					// Idle is reset before signalling, so the wait below cannot pass before that
					// worker finishes its chunks.
					threadIdle [i].Reset ();
					jobAvailable [i].Set ();
				}

				for (int i = 0; i < threadsCount; i++) {
					threadIdle [i].WaitOne ();
				}

				if (close) { Close (); }
			}
		}

		private void WorkerThread (object index) {
			int i = (int)index;
			int copyIndex = 0;

			while (true) {
				//We are waiting for new job
				jobAvailable [i].WaitOne ();

				//If no job, stop the thread
				if (loopBody == null) { break; }

				while (true) {
					// Interlocked.Add returns the advanced counter, so each chunk is claimed once;
					// e.g. start 0, step 1 and chunk 10 with stop 25: claims end at 10, 20, 30,
					// and the last runs 20 through 24 then exits.
					copyIndex = Interlocked.Add (ref currentIndex, (iterationStepLength * step));

					int innerStopIndex = copyIndex - (iterationStepLength * step);

					bool exit = false;

					if (copyIndex >= this.stopIndex) {
						exit = true;
						copyIndex = this.stopIndex;
					}

					for (int q = innerStopIndex; q < copyIndex; q += step) {
						loopBody (q);
					}

					if (exit) { break; }
				}

				threadIdle [i].Set ();
			}
		}
	}
}
