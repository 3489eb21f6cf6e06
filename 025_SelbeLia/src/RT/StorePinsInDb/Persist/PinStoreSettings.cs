/*
 * Settings for storing a pin in a database, kept as a class property of a tree item. Load reads
 * that property or builds defaults, and Save writes the object back. UseStoreInDb decides from the
 * connector ID and the project's items.
 */
using SelbeLia.Common;
using SelbeLia.Hlp;

namespace SelbeLia.RT.StorePinsInDb.Persist
{
    public class PinStoreSettings     
    {
        public static int GetConnectorId(ITreePinHlp pin) 
        {
            return Load(pin).BdConnecterId;            
        }

        public static bool UseStoreInDb(ITreePinHlp pin)
        {
            var id = GetConnectorId(pin);
            // A connector ID of -3 is accepted outright and -1 is refused; any other ID counts
            // only when the project has an item with it, e.g. 5 with no item 5 gives false.
            return id == -3
                || (id != -1
                    && pin.Project.SafeItemByID(id) != null); 
        }

        public static PinStoreSettings Load(ITreeObjectHlp treeItem)
        {
            var v = (PinStoreSettings)treeItem.Properties.GetClassProperty(CatID.General,
                                                                           (int)PropID.General.StorePinInDbSettings,
                                                                           typeof(PinStoreSettings));
            PinStoreSettings ret = v;
            if (v == null)
            {                
                // With nothing stored, the defaults take the item's full name as NameInBd; they
                // are not saved until Save is called.
                ret = new PinStoreSettings {NameInBd = treeItem.FullName};
            }                                    
            return ret;
        }

        public PinStoreSettings()
        {
            // With these -1 defaults, UseStoreInDb returns false.
            BdConnecterId = -1;
            SetId = -1L;
            StateId = -1L;
        }

        /// <summary>
        /// Id подключения (коннектор).
        /// </summary>
        public int BdConnecterId { get; set; }

        public string NameInBd { get; set; }

        public bool UseObjectCall { get; set; }

        public long SetId { get; set; }
        public long StateId { get; set; }

        public void Save(ITreeObjectHlp treeItem)
        {
            treeItem.Properties.SetClassProperty(CatID.General, (int)PropID.General.StorePinInDbSettings, this);
        }

    }    
}
