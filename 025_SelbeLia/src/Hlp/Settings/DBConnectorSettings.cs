using AlvaVio.Library;
using SelbeLia.Common;

namespace SelbeLia.Hlp.Settings
{
    /// <summary>
    /// Settings for a database connector, stored in property 10 of the Objects category.
    /// </summary>
    public class DBConnectorSettings : SettingsBase
    {
        public static DBConnectorSettings Load(DBConnectorHlp dbConnector)
        {
            return (DBConnectorSettings)Load(dbConnector, new DBConnectorSettings(), CatID.Objects, (int)PropID.Objects.DBConnectorSettings);
        }


        private int _workPinID;
        /// <summary> Пин для обработки исходников </summary>
        public int WorkPinID
        {
            get
            {
                return _workPinID;
            }
            set
            {
                _workPinID = value;
            }
        }
        
        /// <summary> Запускать только на резервном компьютере </summary>
        private bool _runUnderRedundant;


        private bool _useForArchiving;
        /// <summary> Использовать расширение Sphera для хранения архивов </summary>
        public bool UseForArchiving
        {
            get
            {
                return _useForArchiving;
            }
            set
            {
                _useForArchiving = value;
            }
        }

        public bool RunUnderRedundant
        {
            get { return _runUnderRedundant; }
            set { _runUnderRedundant = value; }
        }

        private bool _useForEventArchiving;

        /// <summary> Использовать расширение Sphera для хранения событий </summary>
        public bool UseForEventArchiving
        {
            get
            {
                return _useForEventArchiving;
            }
            set
            {
                _useForEventArchiving = value;
            }
        }

        /// <summary> Использовать расширение Sphera для хранения пинов</summary>
        public bool UseToStorePins { get; set; }
        /// <summary> Использовать расширение Sphera для вызова объектов</summary>
        public bool UseForCallObjects { get; set; }
        /// <summary> Использовать расширение Sphera в качестве хранилища настроек работы</summary>
        public bool UseForStoreSettings { get; set; }
        /// <summary> Синхронизировать данные в резервном компьютере </summary>
        public bool? NeedSyncReservData { get; set; }
    }
}
