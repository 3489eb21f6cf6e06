/*
 * Shows the current computer in a one-row list and, when the scan manager's redundancy support is
 * enabled, shows whether this node is master or slave. It polls that mode every ten seconds and
 * relabels only on a change, and DisposeInternal stops the timer.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace SelbeLia.Controls
{
    /// <summary>
    /// Interaction logic for CurComputerInfoControl.xaml
    /// </summary>
    public partial class CurComputerInfoControl
    {
        private CurComputerHlp _computer;
        private DispatcherTimer _timer;
        private IRedundancySupport _redSupport;
        private bool _masterMode;

        public CurComputerInfoControl()
        {
            InitializeComponent();
        }

        protected override void InitializeInternal()
        {
            _computer = new CurComputerHlp();
            // The list view binds to a collection, so the single helper is wrapped in a
            // one-element array.
            _lstViewCurComputer.ItemsSource = new[] { _computer };

            _redSupport = HostObject.Project.ScanManager.RedundancySupport;
            // Without enabled redundancy no timer is created, so _timer stays null, which
            // DisposeInternal checks before stopping it.
            if (_redSupport == null || !_redSupport.EnableRedundancy)
                return;

            UpdateReserv();
            _stkPnlReserv.Visibility = Visibility.Visible;

            _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(10) };
            _timer.Tick += _timer_Tick;
            _timer.Start();
        }

        protected override void DisposeInternal()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer = null;
            }
            _computer = null;
            _redSupport = null;
        }

        private void UpdateReserv()
        {
            // The cached mode lets the timer tick detect a switch by comparison.
            _masterMode = _redSupport.MasterMode;
            _txtBlkReservMode.Text = _masterMode ? SelbeLia.Resources.Properties.Resources.Master : SelbeLia.Resources.Properties.Resources.Slave;
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            // The label is rewritten only when the mode has changed since the last update.
            if (_masterMode == _redSupport.MasterMode)
                return;

            UpdateReserv();
        }
    }
}
