/*
 * Holds the hot restart flags for one element kind, and maps tree object types to those kinds.
 * HotRestartSettings builds one instance per kind through the element constructor.
 * ConvertObjectType lets callers find the kind, and so the entry, that applies to a given object
 * type.
 */
using AlvaVio.Library;
using AlvaVio.Library.Inheritable;
using AlvaVio.Library.Persistence;
using SelbeLia.Common;
using SelbeLiaLib;

namespace SelbeLia.Hlp.Settings
{
    public class HotRestartElementSettings
    {
        public HotRestartElement Element;

        private bool _store;
        private bool _includeInConfig;

        public HotRestartElementSettings()
        { }

        public HotRestartElementSettings(HotRestartElement element)
        {
            Element = element;
            // Every element starts out stored, and only FBState is also included in the
            // configuration. For Value, Store is true and IncludeInConfig is false.
            Store = true;
            IncludeInConfig = element == HotRestartElement.FBState;
        }

        public bool Store
        {
            get { return _store; }
            set { _store = value; }
        }

        public bool IncludeInConfig
        {
            get { return _includeInConfig; }
            set { _includeInConfig = value; }
        }

        public string ElementName
        {
            get { return LocalizedEnumConverter.GetDisplayValue(Element); }
        }

        public static HotRestartElement ConvertObjectType(EObjectType type)
        {
            switch (type)
            {
                case EObjectType.OT_PinBin:
                    return HotRestartElement.FBPin;
                case EObjectType.OT_PinBout:
                    return HotRestartElement.FBPout;
                case EObjectType.otValue:
                    return HotRestartElement.Value;
                case EObjectType.OT_Pip:
                    return HotRestartElement.Command;
                case EObjectType.otParser:
                    return HotRestartElement.Parser;
                case EObjectType.otEvent:
                    return HotRestartElement.Event;
                // Both PID object types share the FBState entry, and any type not listed falls
                // through to Undefined.
                case EObjectType.OT_MainPID:
                case EObjectType.OT_PIDBlock:
                    return HotRestartElement.FBState;
            }

            return HotRestartElement.Undefined;
        }

        /// <summary>
        /// Shared entry returned for Undefined, with Store true and IncludeInConfig false.
        /// </summary>
        public static HotRestartElementSettings DefaultSettings = new HotRestartElementSettings(HotRestartElement.Undefined);
    }
}
