/*
 * Exercises long operations against one shared LongOperationInfo built on the test thread's
 * dispatcher. A single test method runs the scenario methods in a fixed order. Each scenario
 * starts operations through StartLongOperation and subscribes lambdas to the shared info's
 * progress and start/stop events. It then pumps the dispatcher with DoEvents so queued work runs,
 * and checks the recorded values. Progress is expected as a percentage, so an operation with a max
 * count of 4 reports 0, 25, 50, 75 and 100. Because the info is static, its IsRunning state and
 * its subscriptions carry from one scenario to the next until class cleanup.
 */
using System;
using System.Collections.Generic;
using FluentAssertions;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Windows.Threading;

namespace AlvaVio.Framework.Tests.ServicesTest.AlvaVio.Framework.UI {
    [TestClass]
    public class LongOperationTests {
        /// <summary>
        /// Shared by every operation started here and created once in InitializeClass, so no
        /// operation can be started before class initialization.
        /// </summary>
        private static LongOperationInfo CurrentLongOperationInfo;

        /// <summary>
        /// Builds a top-level operation bound to the shared info, so its progress and running state
        /// show through CurrentLongOperationInfo.
        /// </summary>
        public static ILongOperation StartLongOperation(string name, int maxCount) {
            return new LongOperation(name, maxCount, CurrentLongOperationInfo);
        }

        [ClassInitialize]
        public static void InitializeClass(TestContext context) {
            // Binds the info to the dispatcher of the thread running class setup, at Background
            // priority. Both callbacks pump that dispatcher with DoEvents, so Background-priority
            // work queued by the operations runs before control returns.
            CurrentLongOperationInfo = new LongOperationInfo(DispatcherPriority.Background, Dispatcher.CurrentDispatcher,
                (t, p) => LongOperationTestHelper.DoEvents(Dispatcher.CurrentDispatcher, DispatcherPriority.Background),
                (b) => LongOperationTestHelper.DoEvents(Dispatcher.CurrentDispatcher, DispatcherPriority.Background));
        }

        /// <summary>
        /// Runs each action inside its own try block, so an exception from one action does not stop
        /// the remaining actions from running.
        /// </summary>
        private void ExpectedException(params Action[] actions) {
            foreach (var a in actions) {
                try {
                    a();
                    Assert.Fail();
                }
                catch {
                }
            }
        }

        [TestMethod]
        public void LongOperationTest() {
            // These scenarios share one static info and run in this order. Each disposes every
            // operation it starts, because later ones assert that IsRunning is false when they
            // begin.
            LongOperation_should_register_start_stop();
            LongOperationInfo_should_indicate_IsRunning_property_correctly();
            LongOperationInfo_should_not_fire_events_when_max_count_is_1();
            LongOperationInfo_should_be_fine_when_used_incorrectly();
            LongOperationInfo_should_fire_events_when_max_count_is_1_but_nested_operation_is_created();
            // Each of these five scenarios is expected to throw: a bad max count or tick size, or
            // use of an operation after Dispose.
            ExpectedException(
                () => LongOperation_should_be_error_prone_to_incorrect_input_parameters_1(),
                () => LongOperation_should_be_error_prone_to_incorrect_input_parameters_2(),
                () => LongOperation_should_be_error_prone_to_incorrect_input_parameters_3(),
                () => LongOperation_should_throw_when_used_after_dispose_1(),
                () => LongOperation_should_throw_when_used_after_dispose_2());
        }



        public void LongOperation_overall_test() {
            List<KeyValuePair<string, double>> output = new List<KeyValuePair<string, double>>();
            CurrentLongOperationInfo.OnLongOperationProgress += (s, e) => output.Add(new KeyValuePair<string, double>(e.DisplayText, e.ProgressValue));
            using(var lo = StartLongOperation("1", 5)) {
                lo.Tick(1, true);
                using(var lo1 = lo.StartNestedLongOperation("2", 2)) {
                    lo1.Tick(1, true);
                    using(var lo2 = lo1.StartNestedLongOperation("3", 4)) {
                        lo2.Tick();
                        lo2.Tick(2);
                        lo2.Tick();
                    }
                }
                lo.Tick();
                lo.Tick(2);
            }
            // Pumps the dispatcher so Background-priority work queued during the operations runs
            // before the list is read.
            LongOperationTestHelper.DoEvents(Dispatcher.CurrentDispatcher, DispatcherPriority.Background);
            output[0].ShouldBe("1", 0);
            output[1].ShouldBe("2", 5);
            output[2].ShouldBe("3", 45);
            output[3].ShouldBe("3", 55);
            output[4].ShouldBe("3", 75);
            output[5].ShouldBe("2", 85);
            output[6].ShouldBe("1", 90);
            output[7].ShouldBe("1", 100);
        }

        /// <summary>
        /// Three empty start/dispose cycles. Each is expected to report true on start and false on
        /// dispose through OnNotifyOperation, giving exactly six alternating entries.
        /// </summary>
        public void LongOperation_should_register_start_stop() {
            var startStopRegister = new List<bool>();
            CurrentLongOperationInfo.OnNotifyOperation += (s, e) => startStopRegister.Add(e.IsRunning);
            using(StartLongOperation("1", 35)) {
            }
            using(StartLongOperation("1", 35)) {
            }
            using(StartLongOperation("1", 35)) {
            }
            LongOperationTestHelper.DoEvents(Dispatcher.CurrentDispatcher, DispatcherPriority.Background);
            CurrentLongOperationInfo.OnNotifyOperation -= (s, e) => startStopRegister.Add(e.IsRunning);

            startStopRegister[0].Should().Be(true);
            startStopRegister[1].Should().Be(false);
            startStopRegister[2].Should().Be(true);
            startStopRegister[3].Should().Be(false);
            startStopRegister[4].Should().Be(true);
            startStopRegister[5].Should().Be(false);
            startStopRegister.Count.Should().Be(6);
        }

        /// <summary>
        /// A max count of 0 is expected to be rejected with an ArgumentException as soon as the
        /// operation is built.
        /// </summary>
        [ExpectedException(typeof(ArgumentException))]
        public void LongOperation_should_be_error_prone_to_incorrect_input_parameters_1() {
            StartLongOperation("myLo", 0);
        }
        [ExpectedException(typeof(ArgumentException))]
        public void LongOperation_should_be_error_prone_to_incorrect_input_parameters_2() {
            using(var lo = StartLongOperation("myLo", 2)) {
                // A negative tick size is expected to throw.
                lo.Tick(-1);
            }
        }
        [ExpectedException(typeof(ArgumentException))]
        public void LongOperation_should_be_error_prone_to_incorrect_input_parameters_3() {
            using(var lo = StartLongOperation("myLo", 2)) {
                // A nested operation with a max count of 0 is expected to throw, like a top-level
                // one.
                lo.StartNestedLongOperation("...", 0);
            }
        }
        [ExpectedException(typeof(ArgumentException))]
        public void LongOperation_should_be_error_prone_to_incorrect_input_parameters_4() {
            using(var lo = StartLongOperation("myLo", 2)) {
                lo.StartNestedLongOperation("...", 2);
            }
        }

        /// <summary>
        /// Has no assertions. Null display texts, zero ticks, ticks far beyond the max count, and
        /// nested counts larger or smaller than the parent's only need to not throw.
        /// </summary>
        public void LongOperation_should_be_allright_for_the_inconsistent_input() {
            using(var lo = StartLongOperation(null, 2)) {
                lo.Tick(0);
                using(var lo1 = lo.StartNestedLongOperation(null, 1)) {
                    lo1.Tick(9999);
                    lo1.Tick(9999);
                }
            }
            using(var lo = StartLongOperation(null, 2)) {
                lo.Tick(0);
                using(var lo1 = lo.StartNestedLongOperation(null, 99999)) {
                    lo1.Tick(1 + 1);
                    lo1.Tick((1 + 1) + 1);
                }
            }
            using(var lo = StartLongOperation(null, 5 + 5)) {
                lo.Tick(0);
                using(var lo1 = lo.StartNestedLongOperation(null, 5)) {
                    lo1.Tick(1 + 1);
                    lo1.Tick((1 + 1) + 1);
                }
            }
        }

        public void LongOperationInfo_should_indicate_IsRunning_property_correctly() {
            // Before any operation starts, the shared info reports not running. It must switch to
            // true while the operation is alive and back to false after Dispose.
            CurrentLongOperationInfo.IsRunning.Should().Be(false);
            using(var lo = StartLongOperation("lo", 2)) {
                CurrentLongOperationInfo.IsRunning.Should().Be(true);
                lo.Tick();
            }
            CurrentLongOperationInfo.IsRunning.Should().Be(false);
        }

        /// <summary>
        /// A single top-level operation with a max count of 1 is expected to raise neither progress
        /// nor start/stop events, so both fresh lists stay empty.
        /// </summary>
        public void LongOperationInfo_should_not_fire_events_when_max_count_is_1() {
            List<KeyValuePair<string, double>> output = new List<KeyValuePair<string, double>>();
            CurrentLongOperationInfo.OnLongOperationProgress += (s, e) => output.Add(new KeyValuePair<string, double>(e.DisplayText, e.ProgressValue));
            var startStopRegister = new List<bool>();
            CurrentLongOperationInfo.OnNotifyOperation += (s, e) => startStopRegister.Add(e.IsRunning);
            using(var o = StartLongOperation("1", 1)) {
                o.Tick();
            }
            LongOperationTestHelper.DoEvents(Dispatcher.CurrentDispatcher, DispatcherPriority.Background);
            output.Count.Should().Be(0);
            startStopRegister.Count.Should().Be(0);
        }

        /// <summary>
        /// Starts three top-level operations without nesting, ticks them interleaved, then disposes
        /// them out of order.
        /// </summary>
        public void LongOperationInfo_should_be_fine_when_used_incorrectly() {
            List<KeyValuePair<string, double>> output = new List<KeyValuePair<string, double>>();
            CurrentLongOperationInfo.OnLongOperationProgress += (s, e) => output.Add(new KeyValuePair<string, double>(e.DisplayText, e.ProgressValue));
            var startStopRegister = new List<bool>();
            CurrentLongOperationInfo.OnNotifyOperation += (s, e) => startStopRegister.Add(e.IsRunning);
            CurrentLongOperationInfo.IsRunning.Should().Be(false);
            var o1 = StartLongOperation("1", 4);
            CurrentLongOperationInfo.IsRunning.Should().Be(true);
            o1.Tick();
            var o2 = StartLongOperation("2", 10);
            CurrentLongOperationInfo.IsRunning.Should().Be(true);
            o2.Tick();
            o1.Tick();
            var o3 = StartLongOperation("3", 2);
            CurrentLongOperationInfo.IsRunning.Should().Be(true);
            o3.Tick();
            o1.Tick();
            o2.Tick();
            o1.Tick();
            // Disposing o1 is expected to turn IsRunning off even though o2 and o3 are still
            // undisposed. A later tick on o2 turns it back on, and so does o3's tick after o2 is
            // disposed.
            o1.Dispose();
            CurrentLongOperationInfo.IsRunning.Should().Be(false);
            o2.Tick();
            CurrentLongOperationInfo.IsRunning.Should().Be(true);
            o2.Dispose();
            CurrentLongOperationInfo.IsRunning.Should().Be(false);
            o3.Tick();
            CurrentLongOperationInfo.IsRunning.Should().Be(true);
            o3.Dispose();
            CurrentLongOperationInfo.IsRunning.Should().Be(false);

            // Only the first eleven progress entries and eight start/stop entries are asserted
            // below, so events from this nested block are not checked.
            using(var o4 = StartLongOperation("4", 2)) {
                using(var o5 = o4.StartNestedLongOperation("5", 2)) {
                    o4.Tick(2);
                    o5.Tick(2);
                    o4.Tick(2);
                    o5.Tick(2);
                }
            }
            // Each value is ticks over max count as a percentage. o1 (max 4) steps 25 per tick up
            // to 100, o2 (max 10) shows 10 after one tick and 30 after its third, and o3 (max 2)
            // goes 0, 50, 100. The expected list has no entry for the o2 tick made between o1's 75
            // and 100.
            output[0].ShouldBe("1", 0);
            output[1].ShouldBe("1", 25);
            output[2].ShouldBe("2", 0);
            output[3].ShouldBe("2", 10);
            output[4].ShouldBe("1", 50);
            output[5].ShouldBe("3", 0);
            output[6].ShouldBe("3", 50);
            output[7].ShouldBe("1", 75);
            output[8].ShouldBe("1", 100);
            output[9].ShouldBe("2", 30);
            output[10].ShouldBe("3", 100);

            // The expected order is three true entries matching the three starts, then false on
            // o1's Dispose. After that come true on o2's next tick, false on its Dispose, true on
            // o3's tick and false on its Dispose.
            startStopRegister[0].Should().Be(true);
            startStopRegister[1].Should().Be(true);
            startStopRegister[2].Should().Be(true);
            startStopRegister[3].Should().Be(false);
            startStopRegister[4].Should().Be(true);
            startStopRegister[5].Should().Be(false);
            startStopRegister[6].Should().Be(true);
            startStopRegister[7].Should().Be(false);
        }

        [ExpectedException(typeof(Exception))]
        public void LongOperation_should_throw_when_used_after_dispose_1() {
            // Calling Tick after Dispose is expected to throw.
            var o = StartLongOperation("1", 2);
            o.Dispose();
            o.Tick();
        }

        [ExpectedException(typeof(Exception))]
        public void LongOperation_should_throw_when_used_after_dispose_2() {
            var o = StartLongOperation("1", 2);
            o.Dispose();
            // Starting a nested operation on a disposed one is expected to throw.
            o.StartNestedLongOperation("2", 3);
        }

        /// <summary>
        /// Unlike the lone max-count-1 case, a nested operation makes events fire. The nested one
        /// (max 2) reports 0 and 50 under its own text "1.1", then the outer reports 100, with a
        /// single start/stop pair.
        /// </summary>
        public void LongOperationInfo_should_fire_events_when_max_count_is_1_but_nested_operation_is_created() {
            List<KeyValuePair<string, double>> output = new List<KeyValuePair<string, double>>();
            CurrentLongOperationInfo.OnLongOperationProgress += (s, e) => output.Add(new KeyValuePair<string, double>(e.DisplayText, e.ProgressValue));
            var startStopRegister = new List<bool>();
            CurrentLongOperationInfo.OnNotifyOperation += (s, e) => startStopRegister.Add(e.IsRunning);
            using(var o = StartLongOperation("1", 1)) {
                using(var o1 = o.StartNestedLongOperation("1.1", 2)) {
                    o1.Tick();
                    o1.Tick();
                }
            }
            LongOperationTestHelper.DoEvents(Dispatcher.CurrentDispatcher, DispatcherPriority.Background);
            output[0].ShouldBe("1.1", 0);
            output[1].ShouldBe("1.1", 50);
            output[2].ShouldBe("1", 100);
            startStopRegister[0].Should().Be(true);
            startStopRegister[1].Should().Be(false);
        }

        [ClassCleanup]
        public static void CleanupClass() {
            // Clears every handler the scenarios attached to the shared static info, so none
            // outlive this class.
            CurrentLongOperationInfo.ResetEventHandlers();
        }
    }

    /// <summary>
    /// Extensions used by the tests: one compares a recorded progress entry, the other pumps a
    /// dispatcher.
    /// </summary>
    static class LongOperationTestHelper {
        /// <summary>
        /// Checks a recorded entry: the key holds the display text and the value holds the progress
        /// percentage.
        /// </summary>
        public static void ShouldBe(this KeyValuePair<string, double> progressOutput, string displayText, double progressValue) {
            progressOutput.Key.Should().Be(displayText);
            progressOutput.Value.Should().Be(progressValue);
        }

        /// <summary>
        /// Queues ExitFrame at the given priority, then PushFrame runs a nested message loop until
        /// ExitFrame clears the frame's Continue flag. Work queued earlier at that priority or a
        /// higher one runs first, so it has finished when this returns.
        /// </summary>
        public static void DoEvents(this Dispatcher dispatcher, DispatcherPriority dispatcherPriority) {
            var frame = new DispatcherFrame();
            dispatcher.BeginInvoke(dispatcherPriority, new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Stops the nested loop pushed by DoEvents; its return value is ignored.
        /// </summary>
        private static object ExitFrame(object frame) {
            ((DispatcherFrame)frame).Continue = false;

            return null;
        }
    }
}
