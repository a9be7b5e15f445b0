/*
 * Tests the static ExceptionManager: added and removed faults reach the prompt and log callbacks
 * once each, the background worker keeps making passes after suspend and resume and under a stream
 * of notify faults, and Clear can run while another thread reads the diagnosable list. Each test
 * sets the static callbacks it uses and calls Initialize(300) before its work, then calls
 * Uninitialize in finally, because the manager's state outlives a single test.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SelreFen.Application.ExceptionV2;
using Xunit;

namespace VALDENOR.Tests {
    public class ExceptionManagerTests {
        [Fact]
        public void AddedFaultIsPromptedAndLoggedOnceThenLoggedAsCleared() {
            var prompted = new List<ushort>();
            var logged = new List<string>();
            var pass = new AutoResetEvent(false);
            // The callbacks run on the worker thread, so the lists are locked here and again in
            // the asserts.
            ExceptionManager.OnExceptionPrompted = list => { lock (prompted) foreach (var e in list) prompted.Add(e.ErrorCode); };
            ExceptionManager.LogException = (list, added) => { lock (logged) foreach (var e in list) logged.Add(e.ErrorCode + (added ? "+" : "-")); };
            // Each worker pass signals here; waiting for two signals makes sure at least one whole
            // pass started after the adds.
            ExceptionManager.OnExceptionDiagnosed = list => pass.Set();
            ExceptionManager.Initialize(300);
            try {
                // With all three options off, code 901 stays out of both the prompt and the log,
                // so only 900 appears in the asserts.
                var quiet = new TException(901, new TExceptionOption(false, false, false), "quiet", "", "");
                ExceptionManager.Add(new TException(900, "fault", "cause", "fix"));
                ExceptionManager.Add(quiet);
                // Adding code 900 a second time replaces its message but neither prompts nor logs
                // it again.
                ExceptionManager.Add(new TException(900, "again", "cause", "fix"));
                Assert.True(pass.WaitOne(3000) && pass.WaitOne(3000));
                Assert.Equal("again", ExceptionManager.Find(900).Message);
                // The removal is logged with added = false, which gives the "900-" entry.
                ExceptionManager.Remove(900);
                Assert.Null(ExceptionManager.Find(900));
                Assert.True(pass.WaitOne(3000) && pass.WaitOne(3000));
                lock (prompted) Assert.Equal(new ushort[] { 900 }, prompted.ToArray());
                lock (logged) Assert.Equal(new[] { "900+", "900-" }, logged.ToArray());
            } finally {
                // 901 is not removed in the try block, so it is removed here to keep the static
                // list from carrying it into later tests.
                ExceptionManager.Remove(901);
                ExceptionManager.Uninitialize();
            }
        }

        [Fact]
        public void PassesGoOnAfterResumeThatFollowsTwoSuspends() {
            int passes = 0;
            ExceptionManager.OnExceptionDiagnosed = list => Interlocked.Increment(ref passes);
            ExceptionManager.Initialize(300);
            try {
                ExceptionManager.Suspend();
                // Two Suspends are followed by a single Resume; the test passes only if that one
                // Resume restarts the passes.
                ExceptionManager.Suspend();
                Thread.Sleep(500);
                ExceptionManager.Resume();
                // The 200 ms let a pass that is already due start before the count is taken; the
                // following 1500 ms must then add at least three more passes.
                Thread.Sleep(200);
                int resumed = Volatile.Read(ref passes);
                Thread.Sleep(1500);
                Assert.True(Volatile.Read(ref passes) >= resumed + 3);
            } finally {
                ExceptionManager.OnExceptionDiagnosed = null;
                ExceptionManager.Uninitialize();
            }
        }

        [Fact]
        public void NotifyFaultsAddedWhileTheWorkerRunsLeaveItRunning() {
            int passes = 0;
            ExceptionManager.OnExceptionDiagnosed = list => Interlocked.Increment(ref passes);
            ExceptionManager.Initialize(300);
            try {
                // Spread over two seconds, so that adds fall inside the worker's passes over the notify faults.
                var clock = System.Diagnostics.Stopwatch.StartNew();
                for (int code = 0; code < 60000; code++) {
                    // Busy-waits until code / 30000 seconds have elapsed, which spreads the 60000
                    // adds evenly over 2 s (code 30000 waits until 1 s).
                    while (clock.ElapsedTicks * 30000 < code * System.Diagnostics.Stopwatch.Frequency) { }
                    ExceptionManager.AddNotifyExceptions(new TNotifyException((ushort)code, TExceptionOption.Default, "notify", "", ""));
                }
                int added = Volatile.Read(ref passes);
                Thread.Sleep(1000);
                // After the adds stop, at least two more passes within 1 s show that the worker
                // neither stopped nor stalled.
                Assert.True(Volatile.Read(ref passes) >= added + 2);
            } finally {
                ExceptionManager.OnExceptionDiagnosed = null;
                ExceptionManager.Uninitialize();
            }
        }

        [Fact]
        public void ClearWhileTheDiagnosableFaultsAreReadLeavesTheReaderWorking() {
            Exception failure = null;
            bool done = false;
            int read = 0;
            // Reads the faults as the diagnosis centre does, while another thread clears them.
            var reader = new Thread(() => {
                try {
                    // Any exception thrown by reading Count while Clear runs is kept and asserted
                    // null after the Join.
                    while (!Volatile.Read(ref done))
                        read += ExceptionManager.DiagnosableExceptions.Count;
                } catch (Exception e) {
                    failure = e;
                }
            });
            reader.Start();
            try {
                var quiet = new TExceptionOption(false, true, false);
                for (int round = 0; round < 200; round++) {
                    for (int code = 0; code < 1000; code++)
                        ExceptionManager.Add(new TException((ushort)(1000 + code), quiet, true, "fault"));
                    ExceptionManager.Clear();
                }
            } finally {
                // The flag is set in finally, so the reader always ends and Join returns even if
                // an add throws.
                Volatile.Write(ref done, true);
                reader.Join();
            }
            Assert.Null(failure);
        }
    }
}
