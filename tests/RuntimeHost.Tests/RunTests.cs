using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using FB;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Cycles;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Pins;
using SelbeLia.RT;
using SelbeLia.RT.Statistic;
using SelbeLiaLib;

namespace RuntimeHost.Tests
{
    /// <summary>A runtime session as the native runtime runs it (SelbeLiaHlp.ToRuntime / ToDesign).</summary>
    [TestClass]
    public class RunTests
    {
        [TestMethod]
        public void RuntimeGoesThroughItsStatesWhileACycleTicksAPinThroughAFunctionBlock()
        {
            var project = Host.OpenProject("Исполнение");
            var doubler = new DoublerFB();
            project.ObjTree.Root.AddObject("Удвоитель", doubler);
            Host.HoldServices(project);

            var states = new List<string>();
            RTCycle counterCycle = null;
            SelbeLiaHlp.PrepareRuntimeHandler onPrepare = (sender, p, state) =>
            {
                states.Add(state.ToString());
                if (state == EPrepareRuntimeState.prsInitRuntime)
                    counterCycle = RTManager.Instance.RTCycles.AddNewCycle(TimeSpan.FromMilliseconds(20), TimeSpan.FromMilliseconds(5), "Счетчик", "Tests.Counter", new CounterWorker(doubler.Input));
            };
            SelbeLiaHlp.RollbackRuntimeHandler onRollback = (sender, p, state) => states.Add(state.ToString());
            SelbeLiaHlp.Instance.PrepareRuntime += onPrepare;
            SelbeLiaHlp.Instance.RollbackRuntime += onRollback;
            try
            {
                SelbeLiaHlp.Instance.ToRuntime(string.Empty, string.Empty);
                Assert.AreSame(project.RTManager, RTManager.Instance);
                ((IRTObject)doubler).get_DesignMode(out var designMode);
                Assert.AreEqual(0, designMode);

                var watch = Stopwatch.StartNew();
                while (Convert.ToDouble(doubler.Output.GetValue()) < 6 && watch.Elapsed < TimeSpan.FromSeconds(10))
                    Thread.Sleep(20);
                var output = Convert.ToDouble(doubler.Output.GetValue());
                Assert.IsTrue(output >= 6, "output " + output);
                Assert.AreEqual(0, output % 2);
                Assert.IsTrue(output / 2 <= Convert.ToDouble(doubler.Input.GetValue()));
                Assert.AreEqual(RTCycleState.Started, counterCycle.State);
                var statistics = RTManager.Instance.GetService<IStatisticService>();
                Assert.AreSame(RTManager.Instance.RTCycles.Statistic, statistics.GetStatisticHolder("CyclesStatistic"));
                Assert.IsTrue(statistics.CycleRegisterd);

                SelbeLiaHlp.Instance.ToDesign();
                Assert.IsFalse(RTManager.HasInstance);
                Assert.IsFalse(counterCycle.IsAlive);
                ((IRTObject)doubler).get_DesignMode(out designMode);
                Assert.AreEqual(1, designMode);
                CollectionAssert.AreEqual(new[]
                {
                    "prsInitRuntime", "prsBeforePrepareFB", "prsAfterPrepareFB", "prsAfterSetConnections", "prsAfterPrepareArchives",
                    "prsAfterPrepareDocuments", "prsBeforeStart", "prsStartRuntime",
                    "rrsStopRuntime", "rrsBeforeStopThreads", "rrsAfterStopThreads", "rrsDoneRuntime",
                }, states);
                Assert.AreEqual(0, project.ErrorTracer.Errors.Count, string.Join("; ", project.ErrorTracer.Errors));
            }
            finally
            {
                SelbeLiaHlp.Instance.PrepareRuntime -= onPrepare;
                SelbeLiaHlp.Instance.RollbackRuntime -= onRollback;
                if (RTManager.HasInstance)
                    SelbeLiaHlp.Instance.ToDesign();
            }
        }
    }

    /// <summary>A function block whose output is twice its input.</summary>
    public class DoublerFB : DynamicFBBase
    {
        public PinDef Input { get; private set; }
        public PinDef Output { get; private set; }

        protected override void CreatePinMap(bool newObject)
        {
            Input = Root.AddPin(0, "Вход", PinType.Pin, typeof(double), 0.0);
            Output = Root.AddPin(1, "Выход", PinType.Pout, typeof(double), 0.0);
        }

        protected override void UpdateData()
        {
            Output.SetValue(new PinValue(Convert.ToDouble(Input.GetValue()) * 2, PinQuality.Good, DateTime.UtcNow));
        }
    }

    /// <summary>Counts up on the pin it is given, one step each time its cycle ticks.</summary>
    public class CounterWorker : IWorker
    {
        private readonly PinDef _pin;
        private double _count;

        public CounterWorker(PinDef pin)
        {
            _pin = pin;
        }

        public bool Update()
        {
            _pin.SetValue(new PinValue(++_count, PinQuality.Good, DateTime.UtcNow));
            return true;
        }
    }
}
