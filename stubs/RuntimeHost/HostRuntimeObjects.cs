// Stand-ins for the native runtime's per-project runtime objects: the scale (the project's system object;
// here only the runtime locale), the error tracer (the runtime's message window; here a list and the
// host's log), the scan manager (the native scan of function blocks; no redundancy, no network).
using System.Collections.Generic;
using SelbeLiaLib;

namespace RuntimeHost.StandIn
{
    public class HostScale : IScale
    {
        /// <summary>The runtime's locale (LCID); en-US unless the host program sets another.</summary>
        public uint RTLocaleId { get; set; } = 0x0409;

        uint IScale.RTLocaleId { get => RTLocaleId; set => RTLocaleId = value; }

        #region Not called on the host's paths
        uint IScale.ColorSpeed { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        uint IScale.ColorMinError { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        uint IScale.ColorMaxError { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        uint IScale.ColorMinWarning { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        uint IScale.ColorMaxWarning { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        bool IScale.MaxSpeedBlink { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        int IScale.MaxID { get => throw StandIn.NotCalled(); set => throw StandIn.NotCalled(); }
        EVersionIScale IScale.Version { get => throw StandIn.NotCalled(); }
        void IScale.GetUnit(short sIndex, out string pbstrName, out string pbstrDescr) => throw StandIn.NotCalled();
        void IScale.GetInterval(short sIndex, out string pbstrName, out double pdblMin, out double pdblMax, out short pnDigits, out int pnUnitID) => throw StandIn.NotCalled();
        void IScale.GetDiscrVal(short sIndex, out string pbstrTrue, out string pbstrFalse) => throw StandIn.NotCalled();
        void IScale.GetCount(EScaleType sType, out short psCount, out short psFixed) => throw StandIn.NotCalled();
        short IScale.GetIndexByID(int lID) => throw StandIn.NotCalled();
        int IScale.GetIDByIndex(short sIndex, EScaleType sType) => throw StandIn.NotCalled();
        void IScale.RemoveAll(EScaleType sType) => throw StandIn.NotCalled();
        void IScale.AddUnit(string bstrName, string bstrDescr, int lID) => throw StandIn.NotCalled();
        void IScale.AddInterval(string bstrName, double dblMin, double dblMax, int lID, short nDigits, int nUnitID) => throw StandIn.NotCalled();
        void IScale.AddDiscr(string bstrTrue, string bstrFalse, int lID) => throw StandIn.NotCalled();
        string IScale.FormatValue(object varValue, uint dwValidity) => throw StandIn.NotCalled();
        void IScale.SetIntervalControl(short nIndex, int nMinError, int nMaxError, int nMinWarning, int nMaxWarning, double fSpeed, double fDeadband) => throw StandIn.NotCalled();
        void IScale.GetIntervalControl(short nIndex, out int pnMinError, out int pnMaxError, out int pnMinWarning, out int pnMaxWarning, out double pfSpeed, out double pfDeadband) => throw StandIn.NotCalled();
        int IScale.GetIDByName(string bstrName, EScaleType sType) => throw StandIn.NotCalled();
        void IScale.SetMetrologyMethod(short nIndex, object varMetrologyMethod) => throw StandIn.NotCalled();
        void IScale.GetMetrologyMethod(short nIndex, out object pVarMetrologyMethod) => throw StandIn.NotCalled();
        void IScale.AddEnum(string bstrName, int lID, object saValues, object saNames) => throw StandIn.NotCalled();
        void IScale.GetEnum(short sIndex, out string pbstrName, out int plID, out object psaValues, out object psaNames) => throw StandIn.NotCalled();
        EScaleType IScale.GetIndexType(short sIndex) => throw StandIn.NotCalled();
        int IScale.FindEnum(object saValues, object saNames) => throw StandIn.NotCalled();
        void IScale.AddIntervalEnum(string bstrName, int lID, object saBegin, object saEnd, object saNames) => throw StandIn.NotCalled();
        void IScale.GetIntervalEnum(short sIndex, out string pbstrName, out int plID, out object saBegin, out object saEnd, out object psaNames) => throw StandIn.NotCalled();
        void IScale.SaveScale(IStream pStream) => throw StandIn.NotCalled();
        string IScale.GetValueFormat(int nIndex) => throw StandIn.NotCalled();
        void IScale.SetValueFormat(int nIndex, string bstrFormat) => throw StandIn.NotCalled();
        void IScale.SetUnit(string bstrName, string bstrDescr, int lID) => throw StandIn.NotCalled();
        void IScale.SetInterval(string bstrName, double dblMin, double dblMax, int lID, short nDigits, int nUnitID) => throw StandIn.NotCalled();
        void IScale.SetDiscr(string bstrTrue, string bstrFalse, int lID) => throw StandIn.NotCalled();
        #endregion
    }

    public class HostErrorTracer : IErrorTracer
    {
        private readonly HostApplication _application;

        internal HostErrorTracer(HostApplication application)
        {
            _application = application;
        }

        public List<string> Errors { get; } = new List<string>();
        public List<string> Messages { get; } = new List<string>();

        void IErrorTracer.ReportError(string bstrMessage)
        {
            lock (Errors) Errors.Add(bstrMessage);
            _application.Log.WriteLine("error: " + bstrMessage);
        }

        void IErrorTracer.ReportMessage(string bstrMessage)
        {
            lock (Messages) Messages.Add(bstrMessage);
            _application.Log.WriteLine("message: " + bstrMessage);
        }
    }

    public partial class HostScanManager : IScanManager
    {
        private readonly HostErrorTracer _errorTracer;
        private readonly HostCycle[] _cycles;

        internal HostScanManager(HostErrorTracer errorTracer, params HostCycle[] cycles)
        {
            _errorTracer = errorTracer;
            _cycles = cycles;
        }

        public object NetManager { get; set; }
        public bool AllowDynamicComps { get; set; }

        object IScanManager.ErrorTracer => _errorTracer;
        object IScanManager.NetManager { get => NetManager; set => NetManager = value; }
        bool IScanManager.AllowDynamicComps { get => AllowDynamicComps; set => AllowDynamicComps = value; }

        // No redundant computer here: the one computer is the master.
        private readonly HostRedundancySupport _redundancySupport = new HostRedundancySupport();
        object IScanManager.RedundancySupport => _redundancySupport;

        string IScanManager.ShowTraceType => string.Empty;
    }

    /// <summary>The redundancy state of a computer without a redundant partner: redundancy off, master.</summary>
    public class HostRedundancySupport : IRedundancySupport
    {
        public bool EnableRedundancy => false;
        public bool MasterMode => true;
        public bool MasterStatus => true;
    }
}
