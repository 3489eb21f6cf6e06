using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.GUI;
using TestSupport;

namespace SelbeLia.Common.Tests
{
    /// <summary>A hosted control that redraws on the shared timer (WinForms, under Xvfb).</summary>
    [TestClass]
    public class WinFormsControlTests
    {
        [ClassInitialize]
        public static void StartDisplay(TestContext context)
        {
            XDisplay.Start(590);
        }

        [ClassCleanup]
        public static void StopDisplay()
        {
            XDisplay.Stop();
        }

        private class TimerControl : WinFormsControlBase
        {
            public int Updates;
            public TimerControl() : base(true) { }
            protected override void UpdateView() => Updates++;
        }

        [TestMethod]
        public void AClosedRuntimeControlIsNoLongerTicked()
        {
            var control = new TimerControl();
            var form = new Form();
            form.Controls.Add(control);
            form.Show();
            control.put_DesignMode(0);
            Pump(1200);
            Assert.IsTrue(control.Updates > 0);

            form.Close();
            var updates = control.Updates;
            Pump(1200);

            Assert.AreEqual(updates, control.Updates);
        }

        private static void Pump(int milliseconds)
        {
            for (var watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < milliseconds;)
                Application.DoEvents();
        }
    }
}
