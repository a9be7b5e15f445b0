/*
 * Tests XAsyncWorker, a background thread that runs a list of XAsyncCall items. A call made
 * without a count runs once and receives its Param, a count of 1 is retried until it succeeds, and
 * -1 makes it run on every pass. The tests also check ClearList called from inside a running call
 * and Add on a paused worker. Each test polls RequiredToCall, which clears once a call is done,
 * with bounded sleeps before Stop.
 */
using System.Threading;
using SelreFen.OS.Async;
using Xunit;

namespace VALDENOR.Tests {
    public class AsyncTests {
        [Fact]
        public void WorkerRunsCallWithItsParamOnceAndReportsResult() {
            XAsyncWorker worker = new XAsyncWorker(ThreadPriority.Normal);
            int runs = 0;
            object seen = null;
            // The delegate receives the call itself, so it reads Param from it. The result goes
            // out through r and is then found in call.Result.
            XAsyncCall call = new XAsyncCall("PV", delegate(XAsyncCall c, out XAsyncCallResult r) {
                seen = c.Param;
                Interlocked.Increment(ref runs);
                r = XAsyncCallResult.Success;
            });
            worker.Add(call);
            worker.Start();
            // Waits up to 2 s (200 × 10 ms) for the call to finish. The extra 50 ms gives a second
            // run the chance to happen, which runs == 1 would then catch.
            for (int i = 0; i < 200 && call.RequiredToCall; i++) Thread.Sleep(10);
            Thread.Sleep(50);
            worker.Stop();

            Assert.False(call.RequiredToCall);
            Assert.Equal("PV", seen);
            Assert.Equal(1, runs);
            Assert.Equal(XAsyncCallResult.Success, call.Result);
        }

        [Fact]
        public void CallAskedForOneSuccessIsRetriedUntilItSucceeds() {
            XAsyncWorker worker = new XAsyncWorker(ThreadPriority.Normal);
            int runs = 0;
            XAsyncCall call = new XAsyncCall(null, delegate(XAsyncCall c, out XAsyncCallResult r) {
                // The call fails on runs 1 and 2 and succeeds on run 3. With one success required,
                // that means exactly 3 runs.
                r = Interlocked.Increment(ref runs) < 3 ? XAsyncCallResult.Failure : XAsyncCallResult.Success;
            }, 1);
            worker.Add(call);
            worker.Start();
            for (int i = 0; i < 200 && call.RequiredToCall; i++) Thread.Sleep(10);
            Thread.Sleep(50);
            worker.Stop();

            // No run follows the first success.
            Assert.Equal(3, runs);
        }

        [Fact]
        public void RepeatingCallThatClearsTheListIsNotQueuedAgain() {
            // A -1 call runs on every pass; clearing the list from inside it (as a poll that found
            // its device does) must leave only what was added after the clear.
            XAsyncWorker worker = new XAsyncWorker(ThreadPriority.Normal);
            int polls = 0, reads = 0;
            XAsyncCall read = new XAsyncCall(null, delegate(XAsyncCall c, out XAsyncCallResult r) {
                Interlocked.Increment(ref reads);
                r = XAsyncCallResult.Success;
            }, -1);
            XAsyncCall poll = new XAsyncCall(null, delegate(XAsyncCall c, out XAsyncCallResult r) {
                // On the third poll the list is replaced by the read call alone. polls staying at
                // 3 proves the running poll was not put back after the clear.
                if (Interlocked.Increment(ref polls) == 3) {
                    worker.ClearList();
                    worker.Add(read);
                }
                // A None result still repeats, since the call is -1, until the clear removes it.
                r = XAsyncCallResult.None;
            }, -1);
            worker.Add(poll);
            worker.Start();
            // Waits until the read has run at least five times, which shows the -1 call repeats.
            for (int i = 0; i < 200 && reads < 5; i++) Thread.Sleep(10);
            worker.Stop();

            Assert.Equal(3, polls);
            Assert.True(reads >= 5);
        }

        [Fact]
        public void CallAddedToAPausedWorkerRuns() {
            // The HART communicator pauses the reading, then adds its session's commands and,
            // after it, the reading again; each must run, or HART stays silent until a restart.
            XAsyncWorker worker = new XAsyncWorker(ThreadPriority.Normal);
            worker.Start();
            // The pause comes before any call is in the list.
            worker.PauseThread();
            XAsyncCall call = new XAsyncCall(null, delegate(XAsyncCall c, out XAsyncCallResult r) {
                r = XAsyncCallResult.Success;
            });
            // The call must run after Add even though nothing resumes the worker.
            worker.Add(call);
            for (int i = 0; i < 200 && call.RequiredToCall; i++) Thread.Sleep(10);
            worker.Stop();

            Assert.False(call.RequiredToCall);
        }
    }
}
