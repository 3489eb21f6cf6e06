/*
 * Base class for function blocks that expose visual pins to visual controls, in addition to the
 * pins of StaticFBBase. When the pin map is built, it loads the visual pins from a per-type map
 * and fails if there is none. Controls connect either through the COM Connect and Disconnect calls
 * or through ConnectVisualControlPins and DisconnectVisualControlPins. Both paths share one lazily
 * created array of scan-manager IDs, one per visual pin, indexed by pin position. When the block
 * has a runtime controller ancestor, pins come from that controller and are switched between
 * required and not-required. Otherwise they are linked through proxy blocks in the scan manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Library.Interop.WinAPI;
using AlvaVio.Library.Interop.Win32;
using System.Windows.Forms;
using System.ComponentModel;
using AlvaVio.Library;
using System.Runtime.InteropServices;
using FB.VisualFB;
using SelbeLia.Interfaces;
using SelbeLia.Hlp;
using SelbeLia.Common;
using FB.Persist;

namespace FB.VisualFB
{
    /// <summary>
    /// Базовый класс для FB интерфейсом для визуализации
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [Guid("6A2FFC21-DF81-42e9-9BF6-E9B285A8D9E9")]
    public partial class VisualFBBase : StaticFBBase, IVisualFBInternal
    {
        /// <summary>
        /// Created in the constructor but filled only by CreatePinMap; all positional indexes in
        /// this class refer to its root items.
        /// </summary>
        [NonSerialized]
        public readonly VisualFBPins VisualPins;

        /// <summary>
        /// Список ID выделенных на контроллере
        /// </summary>
        [NonSerialized]
        private int[] _fbIDs;

        /// <summary>
        /// Set before the tree lookup, so a missing runtime controller is cached as null and not
        /// searched again.
        /// </summary>
        [NonSerialized]
        private bool _hostControllerChecked;

        [NonSerialized]
        private SelbeLia.Common.Interfaces.INetController _hostController;

        /// <summary>
        /// VisualPins is created empty here; its root is loaded later in CreatePinMap.
        /// </summary>
        public VisualFBBase()
        {
            VisualPins = new VisualFBPins(this);
        }

        /// <summary>
        /// True when a runtime controller ancestor exists, meaning pins go through that controller
        /// and not through proxy blocks.
        /// </summary>
        [Browsable(false)]
        internal bool DirectConnection
        {
            get
            {
                return HostController != null;
            }
        }

        /// <summary>
        /// The first call walks up to the parent of runtime-controller type; an ancestor whose
        /// object is not an INetController also gives null.
        /// </summary>
        protected SelbeLia.Common.Interfaces.INetController HostController
        {
            get
            {
                if (!_hostControllerChecked)
                {
                    _hostControllerChecked = true;
                    var rti = TreeItemHlp.GetParent(SelbeLiaLib.EParentType.ptRTController);
                    _hostController = rti != null ? rti.FBObject as SelbeLia.Common.Interfaces.INetController : null;
                }
                return _hostController;
            }
        }

        /// <summary>
        /// Событие изменения пина типа визуализации
        /// </summary>
        /// <param name="pinId"></param>
        public virtual void OnVisualPinChanged(int pinId)
        {
        }

        protected override void CreatePinMap(bool newObject)
        {
            base.CreatePinMap(newObject);
            // Visual pin maps are looked up by the block's concrete type, so each visual block
            // type needs its own map.
            PersistGroup fBsConfig = FBsConfigCache.Instance.GetVisualFBMapByFBID(this.GetType());

            //Нет ни одной переменной с типом визуализации
            //Все такие ВФБ лучше переделать в обычные ФБ с простыми переменными
            if (fBsConfig == null)
            {
                throw new InvalidOperationException("В ФБ " + this.GetType().FullName + " не определена карта переменных VisualMap");
            }

            // Runs after the base map, so the regular pins exist before the visual root is loaded.
            VisualPins.LoadRoot(fBsConfig);
        }

        #region Переменные визуализации
        #region IVisualFB Members

        public void GetVisualPinSpace(out object ppUnkPinSpace)
        {
            // Gives the COM caller the pin container itself.
            ppUnkPinSpace = VisualPins;
        }

        public void GetControlCLSID(out string pbstrCLSID)
        {
            // Returns a fixed class ID as a string in braces format.
            pbstrCLSID = new Guid("2F2F1A27-04F6-47cf-A858-9EEFBD68C0D4").ToString("B");
        }

        public void OnDataChanged(int lIndex)
        {
        }

        public void Connect(int nCompIndex, int nCycle, int nIndexInCycle, UInt32 dwCount, int[] pnIDs, out int pnFBCompIndex, out int[] ppnFBIDs)
        {
            // The caller must pass exactly one ID per visual pin; any other count throws before
            // anything is connected.
            if (dwCount != VisualPins.Root.Items.Count)
                throw new InvalidOperationException("Не совпадает число параметров при подключении к ВФБ " + this.ToString() + " " + dwCount + " != " + VisualPins.Root.Items.Count);

            pnFBCompIndex = -2;
            ScanManagerHlp pSM = _cycleRT.ScanManager;

            // Creates the proxy IDs only on the first connection; later calls reuse them.
            CreateVisualIDs();

            for (int iPropertyCount = 0; iPropertyCount < dwCount; iPropertyCount++)
            {
                PinDef pinProperty = (PinDef)VisualPins.Root[iPropertyCount];
                // Each pin i is linked to the caller's ID pnIDs[i] through proxy ID _fbIDs[i].
                // Input pins connect as PT_PIN and all others as PT_POUT, and the returned proxy
                // pin is connected to the pin's runtime helper.
                pSM.ConnectToProxyFB(TreeItemHlp.CycleID, _fbIDs[iPropertyCount], (pinProperty.PTType == NativePinTypes.In ? SelbeLiaLib.PinTypes.PT_PIN : SelbeLiaLib.PinTypes.PT_POUT), nCycle, nIndexInCycle, pnIDs[iPropertyCount]).Connect(pinProperty.RTPinHlp);
            }
            // Requests data for the visual pins once all of them are connected.
            FastRequestData(0, FastRequestDataType.VisualPins | FastRequestDataType.Connect);

            // Hands back the same proxy IDs that GetFBData later uses to map requested IDs to
            // pins.
            ppnFBIDs = _fbIDs;
        }

        public void Disconnect(int nCompIndex, int nCycle, int nIndexInCycle, UInt32 dwCount, int[] pnIDs)
        {
            if (dwCount != VisualPins.Root.Items.Count)
                throw new InvalidOperationException("Не совпадает число параметров при подключении к ВФБ " + this.ToString() + " " + dwCount + " != " + VisualPins.Root.Items.Count);

            // Disconnect needs the IDs from an earlier Connect; without them it throws.
            if (_fbIDs == null)
                throw new InvalidOperationException("_fbIDs == null");

            ScanManagerHlp pSM = _cycleRT.ScanManager;

            for (int iPropertyCount = 0; iPropertyCount < dwCount; iPropertyCount++)
            {
                try
                {
                    pSM.DisconnectProxyFB(TreeItemHlp.CycleID, _fbIDs[iPropertyCount], nCycle, nIndexInCycle, pnIDs[iPropertyCount]);
                }
                catch (Exception e)
                {
                    // A failing pin is traced and skipped, so the remaining pins are still
                    // disconnected.
                    TimedTrace.WriteException(false, e, this, TreeItemHlp.CycleID, _fbIDs[iPropertyCount], nCycle, nIndexInCycle, pnIDs[iPropertyCount]);
                }
            }
            // The data request is made even if some pins failed to disconnect.
            FastRequestData(0, FastRequestDataType.VisualPins | FastRequestDataType.Disconnect);
        }

        /// <summary>
        /// Returns one value per requested ID. pnFBIDs must hold at least dwCount entries, and IDs
        /// must come from Connect.
        /// </summary>
        public void GetFBData(UInt32 dwCount, int[] pnFBIDs, out TARGET_PIN_DEF[] prgValues)
        {
            if (_fbIDs == null)
                throw new InvalidOperationException("_fbIDs == null");

            prgValues = new TARGET_PIN_DEF[dwCount];
            for (int i = 0; i < dwCount; ++i)
            {
                // The position of the ID in _fbIDs is the pin index; for _fbIDs {101, 102} and
                // request {102, 999}, the results are pin 1's value and an undefined value.
                int j = Array.IndexOf(_fbIDs, pnFBIDs[i]);
                PinValue val;
                if (j >= 0)
                    val = ((PinDef)VisualPins.Root.Items[j]).RTPinHlp.GetValue();
                else
                    val = PinValue.UndefinedValue;

                // Each result echoes the requested ID, converts the value to a VARIANT, takes
                // validity from the quality code and converts the UTC time to a FILETIME.
                prgValues[i].lID = pnFBIDs[i];
                prgValues[i].varValue = VARIANT.FromObject(val.Value);
                prgValues[i].dwValidity = val.Quality.Code;
                prgValues[i].ftTime = AlvaVio.Library.Interop.WinAPI.Conversions.DateTimeUtcToFILETIME(val.Time);
            }
        }

        /// <summary>
        /// Counts output pins only; lMethod does not change the result.
        /// </summary>
        public void CalcConnections(Int32 lMethod, out Int32 plCount)
        {
            plCount = 0;
            foreach (var pinDef in VisualPins.Root.Items)
            {
                // Only Out pins count; inputs and any other types are skipped.
                if (pinDef.PTType == NativePinTypes.Out)
                    ++plCount;
            }
        }

        #endregion IFB Members

        #region IPersistable Members

        public void SaveSessionState(object pUnkXMLNode, int bIntermediate)
        {
        }

        public void get_SessionParams(out Int32 pbSupported, out UInt32 pdwFlags)
        {
            // Reports that session parameters are not supported.
            pbSupported = 0;
            pdwFlags = 0;
        }

        #endregion IPersistable Members
        #endregion

        #region Visual
        /// <summary>
        /// visualPins must line up by position with this block's visual pins and contain
        /// VisualPinDef items; a shorter list throws on indexing. Returns the proxy IDs.
        /// </summary>
        public Int32[] ConnectVisualControlPins(int compIndex, int cycleID, int indexInCycle, List<ItemDef> visualPins)
        {
            ScanManagerHlp pSM = _cycleRT.ScanManager;

            // Needed on the proxy path; on the controller path the IDs are only returned.
            CreateVisualIDs();

            int i = 0;
            foreach (PinDef pinProperty in VisualPins.Root.Items)
            {
                VisualPinDef connectingPin = (VisualPinDef)visualPins[i];

                RTPinHlp pinSession;
                RTPinHlp pinVisual;
                if (HostController == null)
                {
                    // Without a runtime controller, a proxy block connects this pin's ID to the
                    // control's VisualPinID, and the block's own runtime pin is the session side.
                    pinVisual = pSM.ConnectToProxyFB(TreeItemHlp.CycleID, _fbIDs[i], (pinProperty.PTType == NativePinTypes.In ? SelbeLiaLib.PinTypes.PT_PIN : SelbeLiaLib.PinTypes.PT_POUT), cycleID, indexInCycle, connectingPin.VisualPinID);
                    pinSession = pinProperty.RTPinHlp;
                }
                else
                {
                    // With a runtime controller, the controller's pin replaces the block's own
                    // runtime pin and the control's pin is the visual side.
                    pinSession = HostController.GetRTPin(TreeItemHlp.ID, i, (SelbeLiaLib.PinTypes)pinProperty.PTType, SelbeLiaLib.EItemPinType.iptVisual);
                    int pinIndex = HostController.FindPin(TreeItemHlp.ID, i, (SelbeLiaLib.PinTypes)pinProperty.PTType, SelbeLiaLib.EItemPinType.iptVisual);
                    if (pinIndex >= 0)
                    {
                        // Marks the controller pin as required so its data is fetched while a
                        // control is connected.
                        HostController.SetPinDataMode(pinIndex, SelbeLiaLib.EPinDataMode.pdmRequired);
                    }
                    pinProperty.RTPinHlp = pinSession;
                    pinVisual = connectingPin.RTPinHlp;
                }

                // Visual and session sides are joined the same way on both paths.
                pinVisual.Connect(pinSession);
                if (pinProperty.PTType == NativePinTypes.Out)
                {
                    // Output values are copied into the control's pin right away, so it has data
                    // before the next update.
                    connectingPin.RTPinHlp.SetValue(pinProperty.RTPinHlp.GetValue());
                }
                ++i;
            }

            return _fbIDs;
        }

        private void CreateVisualIDs()
        {
            // IDs are created only once per object; the field is not serialized, so a deserialized
            // block creates new ones.
            if (_fbIDs == null)
            {
                // One new scan-manager ID per visual pin, in the same order as the root items.
                _fbIDs = new int[VisualPins.Root.Items.Count];
                for (int i = 0; i < VisualPins.Root.Items.Count; ++i)
                    _fbIDs[i] = _cycleRT.ScanManager.NewID();
            }
        }

        /// <summary>
        /// Mirrors ConnectVisualControlPins and expects the same positional list and the same
        /// host-controller state.
        /// </summary>
        public void DisconnectVisualControlPins(int compIndex, int cycleID, int indexInCycle, List<ItemDef> visualPins)
        {
            ScanManagerHlp pSM = _cycleRT.ScanManager;

            int i = 0;
            foreach (PinDef pinProperty in VisualPins.Root.Items)
            {
                if (HostController == null)
                {
                    VisualPinDef connectingPin = (VisualPinDef)visualPins[i];
                    // On the proxy path, the same _fbIDs entry and VisualPinID used at connect
                    // time remove the proxy link.
                    pSM.DisconnectProxyFB(TreeItemHlp.CycleID, _fbIDs[i], cycleID, indexInCycle, connectingPin.VisualPinID);
                }
                else
                {
                    int pinIndex = HostController.FindPin(TreeItemHlp.ID, i, (SelbeLiaLib.PinTypes)pinProperty.PTType, SelbeLiaLib.EItemPinType.iptVisual);
                    if (pinIndex >= 0)
                    {
                        // On the controller path, the pin is only marked not required; the pins
                        // joined at connect time are not disconnected here.
                        HostController.SetPinDataMode(pinIndex, SelbeLiaLib.EPinDataMode.pdmNotRequired);
                    }
                }

                ++i;
            }
        }

        public RTPinHlp GetVisualRTPin(int pinID)
        {
            // Without a runtime controller, the pin is found by ID in the visual pin container.
            if (HostController == null)
            {
                return VisualPins.PinByID(pinID).RTPinHlp;
            }
            else
            {
                List<ItemDef> pins = VisualPins.Root.Items;
                int index = 0;
                // The controller addresses pins by position, so the ID is first turned into an
                // index by a linear search.
                while (index < pins.Count)
                {
                    if (pins[index].ID == pinID)
                        break;
                    ++index;
                }
                // An unknown ID throws instead of returning null.
                if (index >= pins.Count)
                    throw new ArgumentException("Не найдена переменная " + pinID);

                // Asks the controller for the visual runtime pin at that position, with the pin's
                // own type.
                return HostController.GetRTPin(TreeItemHlp.ID, index, (SelbeLiaLib.PinTypes)pins[index].PTType, SelbeLiaLib.EItemPinType.iptVisual);
            }
        }
        #endregion visual
    }
}
