/*
 * Wraps the runtime's scan manager COM object and exposes its register, runtime and redundancy
 * interfaces as typed helpers. The constructor subscribes to the runtime manager's PrepareRuntime
 * event: the init step fetches the redundancy manager and the UA client service, and the start
 * step builds one RTComputerHlp proxy per other computer in the project. Connection methods pass
 * ID arrays to the native side, copy back the TARGET_PIN_DEF structures and proxy pin pointers it
 * returns in CoTaskMem blocks, and free those blocks. Pin reads for other computers are batched
 * per computer through the proxies, which Dispose releases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using AlvaVio.Library;
using AlvaVio.Library.Interop.WinAPI;
using AlvaVio.Library.Linq;
using SelbeLia.Hlp;
using SelbeLia.Interfaces;
using SelbeLia.Network;
using SelbeLia.RT;
using SelbeLia.Services;
using SelbeLiaLib;
using TARGET_PIN_ID = SelbeLia.Interfaces.TARGET_PIN_ID;
using TARGET_PIN_ID_STATE = SelbeLia.Interfaces.TARGET_PIN_ID_STATE;
using TARGET_PIN_DEF = SelbeLia.Interfaces.TARGET_PIN_DEF;

namespace SelbeLia.Hlp
{
	public class ScanManagerHlp : IDisposable
    {
        private readonly RTManager _rtManager;
		private readonly IScanManager _scanManager;
        /// <summary>
        /// Lazily built map from each other project computer to its runtime proxy; null until
        /// CreateCompProxies runs, empty but not null after Dispose.
        /// </summary>
        private Dictionary<ComputerHlp, RTComputerHlp> _compProxies;
        /// <summary>
        /// Both services are set only at the prsInitRuntime step; until then
        /// ConnectForeignSourcesToCycleState uses the native path and MasterMode reports true.
        /// </summary>
        private IUaNetClientService _uaNetClientService;

        private INetRedundancyManager _redManager;

        /// <summary>
        /// Leaves every field null; members that reach the scan manager or runtime manager need the
        /// other constructor.
        /// </summary>
        public ScanManagerHlp()
        {
        }

        /// <summary>
        /// The object must implement IScanManager or the cast throws InvalidCastException; the
        /// IScanRT and IScanFBRegister views are casts of the same object made on each access.
        /// </summary>
        public ScanManagerHlp(object scanManager, RTManager rtManager)
        {
            _rtManager = rtManager;
            _scanManager = (IScanManager)scanManager;
            _rtManager.PrepareRuntime += _rtManager_PrepareRuntime;
        }
        
		public IScanManager ScanManager
		{
			get { return _scanManager; }
		}

		public IScanRT ScanRT
		{
			get { return (IScanRT) _scanManager; }
		}

        private IScanFBRegister ScanFBRegister
        {
            get { return (IScanFBRegister)_scanManager; }
        }

        public IRedundancySupport RedundancySupport
        {
            get { return (IRedundancySupport) _scanManager.RedundancySupport; }
        }

        /// <summary>
        /// ErrorTracer and DataArchiveCycle build a new wrapper on every read.
        /// </summary>
        public ErrorTracerHlp ErrorTracer
        {
            get { return new ErrorTracerHlp((IErrorTracer)_scanManager.ErrorTracer); }
        }

        public CycleHlp DataArchiveCycle
        {
            get { return new CycleHlp(ScanFBRegister.DataArchiveCycle); }
        }

        /// <summary>
        /// Only cycles implementing ICycleRT are wrapped, so the array can be shorter than the
        /// cycle count and its positions need not match cycle indices.
        /// </summary>
        public CycleHlp[] Cycles
        {
            get
            {
                var cycles = new ArrayList();
                Int32 cycleCount = ScanFBRegister.get_CycleCount();
                for (int i = 0; i < cycleCount; i++)
                {
                    var cycle = ScanFBRegister.get_Cycle(i);
                    if (cycle is ICycleRT)
                        cycles.Add(new CycleHlp(cycle));
                }

                return (CycleHlp[])cycles.ToArray(typeof(CycleHlp));
            }
        }

        public object NetManager
        {
            get { return _scanManager.NetManager; }
            set { _scanManager.NetManager = value; }
        }

        /// <summary>
        /// True when no redundancy manager is known, that is before prsInitRuntime or when the
        /// service is absent.
        /// </summary>
        public bool MasterMode
        {
            get { return _redManager == null || _redManager.MasterMode; }
        }

        /// <summary>
        /// False when the project has no current computer.
        /// </summary>
        public bool UseRedundancy
        {
            get { return _rtManager.Project.CurrentComputer?.UseReserv ?? false; }
        }

        public bool AllowDynamicComps
        {
            get { return _scanManager.AllowDynamicComps; }
            set { _scanManager.AllowDynamicComps = value; }
        }

        public bool TraceEnabled
        {
            get
            {
                bool res = false;
                if (_scanManager is IScanFBRegister)
                    res = ((IScanFBRegister)_scanManager).ShowTrace != 0;
                return res;
            }
        }

        /// <summary>
        /// Network tracing counts as on when general tracing is on or when any trace type string is
        /// set.
        /// </summary>
        public bool NetTraceEnabled
        {
            get
            {
                if (TraceEnabled)
                    return true;
                string traceTypes = _scanManager.ShowTraceType;
                return !string.IsNullOrEmpty(traceTypes);
                
            }
        }

        /// <summary>
        /// Case-sensitive substring test on the trace type string; null gives false.
        /// </summary>
        public bool MultiTraceEnabled
        {
            get
            {
                string traceTypes = _scanManager.ShowTraceType;
                // ReSharper disable once MergeConditionalExpression
                return traceTypes != null ? traceTypes.Contains("multi") : false;
            }
        }


        /// <summary>
        /// Any exception from the runtime call is reported as a count of 0.
        /// </summary>
        public int TotalCompCount
        {
            get {
                try
                {
                    return ScanRT.get_CompDynConnectionsCount(-1);
                }
                catch (Exception e)
                {
                    return 0;
                }
            }
        }

        public RTPinHlp ConnectToProxyFB(int nCycle, int nID, PinTypes pt, int nSourceCycle,
                                          int nIndexInSourceCycle, int nSourceID)
        {
            object splinkedPin;
            ScanFBRegister.ConnectToProxyFB(nCycle, nID, pt, nSourceCycle, nIndexInSourceCycle, nSourceID,
                                                out splinkedPin);
            return new RTPinHlp(splinkedPin);
        }

        public void DisconnectProxyFB(int nCycle, int nID, int nSourceCycle, int nIndexInSourceCycle, int nSourceID)
        {
            ScanFBRegister.DisconnectProxyFB(nCycle, nID, nSourceCycle,  nIndexInSourceCycle, nSourceID );
        }

        /// <summary>
        /// The native call returns one TARGET_PIN_DEF per attribute ID in a contiguous CoTaskMem
        /// block; with structure size S, element 2 is read at pData plus 2S, and the block is freed
        /// once every element is copied.
        /// </summary>
        public TARGET_PIN_DEF[] ConnectToOtherComp(int lAttrID, int nAttrCycle,
                   int nIndexInAttrCycle, int[] pnAttrIDs, TARGET_PIN_ID[] pnTargetIDs, int nTargetCompIndex)
        {
            IntPtr pData;
            ScanFBRegister.ConnectToOtherComp(lAttrID, nAttrCycle, nIndexInAttrCycle, (UInt32)pnAttrIDs.Length,
                                              pnAttrIDs, pnTargetIDs, nTargetCompIndex, out pData);

            var size = Marshal.SizeOf(typeof(TARGET_PIN_DEF));
            TARGET_PIN_DEF[] ret = new TARGET_PIN_DEF[pnAttrIDs.Length];
            for (int i = 0; i < pnAttrIDs.Length; i++)
            {
                IntPtr pDef = (IntPtr)((int)pData + size * i);
                ret[i] = (TARGET_PIN_DEF)Marshal.PtrToStructure(pDef, typeof(TARGET_PIN_DEF));
            }
            Marshal.FreeCoTaskMem(pData);
            return ret;
        }
        
        /// <summary>
        /// Same marshalling as ConnectToOtherComp, for state-based target IDs.
        /// </summary>
        public TARGET_PIN_DEF[] ConnectToOtherCompState(int lAttrID, int nAttrCycle,
                   int nIndexInAttrCycle, int[] pnAttrIDs, TARGET_PIN_ID_STATE[] pnTargetIDs, int nTargetCompIndex)
        {
            IntPtr pData;
            ScanFBRegister.ConnectToOtherCompState(lAttrID, nAttrCycle, nIndexInAttrCycle, (UInt32)pnAttrIDs.Length,
                                                pnAttrIDs, pnTargetIDs, nTargetCompIndex, out pData);

            var size = Marshal.SizeOf(typeof(TARGET_PIN_DEF));
            TARGET_PIN_DEF[] ret = new TARGET_PIN_DEF[pnAttrIDs.Length];
            for (int i = 0; i < pnAttrIDs.Length; i++)
            {
                IntPtr pDef = (IntPtr)((int)pData + size * i);
                ret[i] = (TARGET_PIN_DEF)Marshal.PtrToStructure(pDef, typeof(TARGET_PIN_DEF));
            }
            Marshal.FreeCoTaskMem(pData);
            return ret;
        }
        
        public void DisconnectToOtherComp(int nAttrCycle,
            int nIndexInAttrCycle, int[] pnAttrIDs, TARGET_PIN_ID[] pnTargetIDs, int nTargetCompIndex)
        {
            ScanFBRegister.DisconnectToOtherComp(nAttrCycle, nIndexInAttrCycle, (UInt32)pnAttrIDs.Length, pnAttrIDs, pnTargetIDs, nTargetCompIndex);

        }
        
        public void DisconnectToOtherCompState(int nAttrCycle,
            int nIndexInAttrCycle, int[] pnAttrIDs, TARGET_PIN_ID_STATE[] pnTargetIDs, int nTargetCompIndex)
        {
            ScanFBRegister.DisconnectToOtherCompState(nAttrCycle, nIndexInAttrCycle, (UInt32)pnAttrIDs.Length, pnAttrIDs, pnTargetIDs, nTargetCompIndex);

        }


        /// <summary>
        /// Each returned definition becomes a pair of its lID and a PinValue built from the value,
        /// validity and FILETIME converted to UTC. The second block holds one interface pointer per
        /// local ID; non-zero ones are wrapped in RTPinHlp and zero ones leave a null entry. If the
        /// block pointer itself is zero, every proxyPins entry stays null.
        /// </summary>
        public Pair<int, PinValue>[] ConnectForeignSourcesToCycle(int nLocalCycle, int[] pnLocalIDs, TARGET_PIN_ID[] pnTargetIDs, int nTargetCompIndex, out RTPinHlp[] proxyPins)
        {
            IntPtr pData, ppProxyPins;
            ScanFBRegister.ConnectForeignSourcesToCycle(nLocalCycle, (uint)pnLocalIDs.Length, pnLocalIDs, pnTargetIDs, nTargetCompIndex, out pData, out ppProxyPins);

            Pair<int, PinValue>[] ret = new Pair<int, PinValue>[pnLocalIDs.Length];
            int pinStructSize = Marshal.SizeOf(typeof(TARGET_PIN_DEF));
            for (int i = 0; i < pnLocalIDs.Length; i++)
            {
                IntPtr p = (IntPtr)((int)pData + pinStructSize * i);
                TARGET_PIN_DEF pinDef = (TARGET_PIN_DEF)Marshal.PtrToStructure(p, typeof(TARGET_PIN_DEF));
                ret[i] = new Pair<int, PinValue>(pinDef.lID, new PinValue(pinDef.varValue.ToObject(), pinDef.dwValidity, Conversions.FILETIMEToDateTimeUtc(pinDef.ftTime)));
            }
            Marshal.FreeCoTaskMem(pData);

            proxyPins = new RTPinHlp[pnLocalIDs.Length];
            if (ppProxyPins != IntPtr.Zero)
            {
                int intPtrSize = IntPtr.Size;
                for (int i = 0; i < pnLocalIDs.Length; i++)
                {
                    IntPtr proxyPtIUnknown = Marshal.ReadIntPtr((IntPtr)((int)ppProxyPins + intPtrSize * i));
                    proxyPins[i] = proxyPtIUnknown != IntPtr.Zero ? new RTPinHlp(Marshal.GetObjectForIUnknown(proxyPtIUnknown)) : null;
                    // Release drops the reference held in the native array once the runtime
                    // callable wrapper holds its own; the pointer array itself is freed after the
                    // loop.
                    if (proxyPtIUnknown != IntPtr.Zero)
                        Marshal.Release(proxyPtIUnknown);
                }
                Marshal.FreeCoTaskMem(ppProxyPins);
            }
            return ret;
        }

        /// <summary>
        /// Without target pin IDs the plain disconnect call is used; with them the Ex variant also
        /// receives those IDs.
        /// </summary>
        public void DisconnectForeignSources(int nLocalCycle, int[] pnLocalIDs, TARGET_PIN_ID[] pnTargetIDs, int nTargetCompIndex, int[] targetPinIDs = null)
        {
            if (targetPinIDs == null)
            {
                ScanFBRegister.DisconnectForeignSources(nLocalCycle, (uint)pnLocalIDs.Length, pnLocalIDs, pnTargetIDs, nTargetCompIndex);
                return;
            }
            ScanFBRegister.DisconnectForeignSourcesEx(nLocalCycle, (uint)pnLocalIDs.Length, pnLocalIDs, pnTargetIDs, targetPinIDs, nTargetCompIndex);
        }

        /// <summary>
        /// A UA client service, when present, is asked first; a non-null result is returned as is,
        /// together with the proxy pins it produced. A null result falls through to the native
        /// connection, which overwrites proxyPins.
        /// </summary>
        public Pair<int, PinValue>[] ConnectForeignSourcesToCycleState(int nLocalCycle, int[] pnLocalIDs, TARGET_PIN_ID_STATE[] pnTargetIDs, int nTargetCompIndex, out RTPinHlp[] proxyPins)
        {
            if (_uaNetClientService != null)
            {
                Pair<int, PinValue>[] ret = _uaNetClientService.ConnectForeignSourcesToCycleState(nTargetCompIndex, pnTargetIDs, out proxyPins);
                if (ret != null)
                    return ret;
            }
            
            IntPtr pData, ppProxyPins;
            ScanFBRegister.ConnectForeignSourcesToCycleState(nLocalCycle, (uint) pnLocalIDs.Length, pnLocalIDs, pnTargetIDs,
                nTargetCompIndex, out pData, out ppProxyPins);

            Pair<int, PinValue>[] ret2 = new Pair<int, PinValue>[pnLocalIDs.Length];
            int pinStructSize = Marshal.SizeOf(typeof(TARGET_PIN_DEF));
            for (int i = 0; i < pnLocalIDs.Length; i++)
            {
                IntPtr p = (IntPtr)((int)pData + pinStructSize * i);
                TARGET_PIN_DEF pinDef = (TARGET_PIN_DEF)Marshal.PtrToStructure(p, typeof(TARGET_PIN_DEF));
                ret2[i] = new Pair<int, PinValue>(pinDef.lID,
                    new PinValue(pinDef.varValue.ToObject(), pinDef.dwValidity,
                        Conversions.FILETIMEToDateTimeUtc(pinDef.ftTime)));
            }
            Marshal.FreeCoTaskMem(pData);

            proxyPins = new RTPinHlp[pnLocalIDs.Length];
            if (ppProxyPins != IntPtr.Zero)
            {
                int intPtrSize = IntPtr.Size;
                for (int i = 0; i < pnLocalIDs.Length; i++)
                {
                    IntPtr proxyPtIUnknown = Marshal.ReadIntPtr((IntPtr)((int)ppProxyPins + intPtrSize * i));
                    proxyPins[i] = proxyPtIUnknown != IntPtr.Zero
                        ? new RTPinHlp(Marshal.GetObjectForIUnknown(proxyPtIUnknown))
                        : null;
                    if (proxyPtIUnknown != IntPtr.Zero)
                        Marshal.Release(proxyPtIUnknown);
                }

                Marshal.FreeCoTaskMem(ppProxyPins);
            }

            return ret2;
        }

        public void DisconnectForeignSourcesState(int nLocalCycle, int[] pnLocalIDs, TARGET_PIN_ID_STATE[] pnTargetIDs, int nTargetCompIndex, int[] targetPinIDs = null)
        {
            if (targetPinIDs == null)
            {
                ScanFBRegister.DisconnectForeignSourcesState(nLocalCycle, (uint)pnLocalIDs.Length, pnLocalIDs, pnTargetIDs, nTargetCompIndex);
                return;
            }
            ScanFBRegister.DisconnectForeignSourcesExState(nLocalCycle, (uint)pnLocalIDs.Length, pnLocalIDs, pnTargetIDs, targetPinIDs, nTargetCompIndex);
        }


        /// <summary>
        /// Services are looked up through RTManager.Instance, not the stored manager; other states
        /// are ignored.
        /// </summary>
        private void _rtManager_PrepareRuntime(RTManager sender, EPrepareRuntimeState state)
        {
            if (state == EPrepareRuntimeState.prsInitRuntime)
            {
                _redManager = RTManager.Instance.GetService<INetRedundancyManager>();
                _uaNetClientService = RTManager.Instance.GetService<IUaNetClientService>();
            }
            else if (state == EPrepareRuntimeState.prsStartRuntime)
            {
                CreateCompProxies();
            }
        }

        public CycleHlp get_Cycle(int id)
        {
            var cycle = ScanFBRegister.get_Cycle(id);
            return new CycleHlp(cycle);
        }

        /// <summary>
        /// The timeout is converted to whole milliseconds as uint through ConversionUtils, and the
        /// returned flags are cast back to ThreadsStateFlags.
        /// </summary>
        public ThreadsStateFlags WaitThreadsState(ThreadsStateFlags stateFlags, TimeSpan timeout)
        {
            return (ThreadsStateFlags)ScanRT.WaitThreadsState((uint)stateFlags, (uint)ConversionUtils.Convert(timeout.TotalMilliseconds, typeof(uint)));
        }

        public int NewID()
        {
            return ScanFBRegister.get_NewID();
        }

        public void ExecuteCommand(EScanManagerCommand command, string param = null)
        {
            ScanRT.ExecuteCommand(command, param);
        }

        /// <summary>
        /// Results stay aligned with the input: WithIndex keeps each pin's position while pins are
        /// grouped by their host item's computer index. Example: pins a and c on computer 1 and b
        /// in the master tree give res[1] from b's local runtime pin, and one batched Read for a
        /// and c whose values[0] and values[1] land in res[0] and res[2].
        /// </summary>
        public PinValue[] GetRTPinValues(ITreePinHlp[] pins)
        {
            var res = new PinValue[pins.Length];
            var compGroups = pins.WithIndex().GroupBy(hlp => hlp.Value.HostTreeItem.CompIndex);
            foreach (var compGroup in compGroups)
            {
                // Pin.HostTreeItem.CompIndex == -2 - pin is in MasterTree
                if (compGroup.Key == -2)
                {
                    compGroup.Each(pair => res[pair.Index] = pair.Value.GetRTPin().GetValue());
                    continue;
                }

                var comp = compGroup.First().Value.GetParent(EParentType.ptComputer) as ComputerHlp;
                var proxy = comp?.RTComputer.ConnectedProxy;
                // A computer without a connected proxy, or one whose batch read throws, yields
                // NotConnectedValue for all its pins.
                if (proxy == null)
                {
                    compGroup.Each(pair => res[pair.Index] = PinValue.NotConnectedValue);
                    continue;
                }

                try
                {
                    var commands = compGroup.Select(pair => new RemoteItemCommandDef()
                        {
                            Command = RemoteItemCommand.Read,
                            TargetID = pair.Value.GetPinIDInItem(PinTypes.PT_POUT)
                        }).ToArray();

                    // Values are taken in command order, so the proxy must return one value per
                    // command in the same order as the group.
                    var values = proxy.ProcessRemoteItemCommands(RemoteItemCommand.Read, commands);
                    int i = 0;
                    foreach (var pair in compGroup)
                    {
                        res[pair.Index] = values[i++];
                    }
                }
                catch (Exception e)
                {
                    compGroup.Each(pair => res[pair.Index] = PinValue.NotConnectedValue);
                }
            }
            return res;
        }

        /// <summary>
        /// Both lookups build the proxy map on first use if PrepareRuntime has not done so.
        /// GetComputerProxy throws KeyNotFoundException for the current computer or any computer
        /// left out of the map.
        /// </summary>
        public bool HasComputerProxy(ComputerHlp comp)
        {
            if (_compProxies == null)
                CreateCompProxies();
            return _compProxies.ContainsKey(comp);
        }

        public RTComputerHlp GetComputerProxy(ComputerHlp comp)
        {
            if (_compProxies == null)
                CreateCompProxies();
            return _compProxies[comp];
        }

        /// <summary>
        /// Locked double check so concurrent first callers build the map once. When the runtime DLL
        /// is older than the required version or not in runtime or prepare mode, the map stays
        /// empty and is not rebuilt later. The index passed to get_CompProxy is the computer's
        /// position in the project list, so skipping the current computer does not shift the
        /// others.
        /// </summary>
        private void CreateCompProxies()
        {
            lock (this)
            {
                if (_compProxies == null)
                {
                    _compProxies = new Dictionary<ComputerHlp, RTComputerHlp>();
                    // Disable distributed targets for old runtimes.
                    if (RTManager.Instance.DllVersion >= RuntimeConsts.DLLVersionForMeasurementSystemMode &&
                        SelbeLiaHlp.Instance.InRuntimeOrPrepareMode)
                    {
                        var comps = _rtManager.Project.Computers;
                        for (int i = 0; i < comps.Count; i++)
                        {
                            // we should not connect to ourselves.
                            if (comps[i] != _rtManager.Project.CurrentComputer)
                            {
                                _compProxies.Add(comps[i],
                                    new RTComputerHlp(comps[i], ScanRT.get_CompProxy(i)));
                            }
                        }                        
                    }
                }
            }
        }

        public int GetNewRemoteIDRange(int compIndex, int count)
        {
            return ScanFBRegister.get_NewRemoteIDRange(compIndex, count);
        }

        /// <summary>
        /// Disposes each proxy and empties the map but keeps it non-null, so later lookups find
        /// nothing instead of rebuilding it.
        /// </summary>
        public void Dispose()
        {
            if (_compProxies != null)
            {
                foreach (var hlp in _compProxies)
                {
                    hlp.Value.Dispose();
                }
                _compProxies.Clear();
            }
            
        }
	}
}
