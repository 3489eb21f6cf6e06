/*
 * Loads an embedded XML list of pins, grouped by the Guid of each FB entry, into a lookup table
 * and answers whether a pin should be resent in the controller. The lazily created shared instance
 * reads the resource once, in its constructor, and ResendInController then only reads that table.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using SelbeLia.Hlp;
using AlvaVio.Library;

namespace Controllers.Configuration
{
    public class NotResindingPinsManager
    {
        private static NotResindingPinsManager _instance;

        public static NotResindingPinsManager Instance
        {
            get
            {
                // The first access creates the instance, and later calls return the same object.
                if (_instance == null)
                {
                    _instance = new NotResindingPinsManager();
                }
                return _instance;
            }
        }

        private Hashtable _idsByFbGuid = new Hashtable();

        public NotResindingPinsManager()
        {
            Assembly assembly = Assembly.GetAssembly(this.GetType());
            // The resource name is scoped by this type's namespace.
            Stream stream     = assembly.GetManifestResourceStream(this.GetType(), "NotResendingPins.xml");
            Map map           = (Map)XmlSerializerCache.Load(typeof(Map), stream);
            foreach (FB fb in map.Fbs)
            {
                Guid guid = new Guid(fb.Guid);
                // Repeated Guids in the XML append to one list rather than replacing it.
                if (!_idsByFbGuid.ContainsKey(guid))
                {
                    _idsByFbGuid[guid] = new ArrayList();
                }
                ArrayList list = (ArrayList)_idsByFbGuid[guid];
                foreach (PinIDInItem id in fb.PinIDs)
                {
                    list.Add(id);
                }
            }
        }

        public bool ResendInController(Guid guid, PinIDInItem idInItem)
        {
            ArrayList list = (ArrayList)_idsByFbGuid[guid];
            // The Hashtable indexer yields null for an unknown key, so unlisted Guids are resent.
            if (list == null)
            {
                return true;
            }

            // Only Property pins can be suppressed.
            if (idInItem.ItemPinType != ItemPinType.Property)
            {
                return true;
            }

            foreach (PinIDInItem dataIdInItem in list)
            {
                if (dataIdInItem.IndexInItem == idInItem.IndexInItem && dataIdInItem.ItemPinType == idInItem.ItemPinType && dataIdInItem.PinType == idInItem.PinType)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
