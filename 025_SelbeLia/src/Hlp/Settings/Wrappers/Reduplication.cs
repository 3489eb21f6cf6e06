/*
 * Adapts per-computer redundancy settings to the designer's property grid. OneComputerProperty
 * shows one computer's settings as a read-only row, and its value is a OneComputerWrapper whose
 * Name and Ips can be edited. Those edits write into the shared OneComputerSettings, and a rename
 * is checked against ConnectionSettings. OneComputerConnectionProperty shows one computer as a
 * checkbox that is true when its ID is in ManualConnectToCompIDs. Toggling the checkbox adds or
 * removes the ID and reports the change to the host's component change service when one is
 * available.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Library;
using AlvaVio.Library.Attributes;
using SelbeLia.Hlp.Settings.Reduplication;

namespace SelbeLia.Hlp.Settings.Wrappers
{
    #region Wrappers
    /// <summary>
    /// Обертка данных компьютера при задании резервирования в дизайнере
    /// </summary>
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    class OneComputerWrapper
    {
        /// <summary>
        /// Настройки компьютера
        /// </summary>
        private readonly OneComputerSettings _settings;
        /// <summary>
        /// Used only to check name uniqueness across the configured computers.
        /// </summary>
        private readonly ConnectionSettings _connectionSettings;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="settings">Настройки компьютеры</param>
        public OneComputerWrapper(OneComputerSettings settings, ConnectionSettings connectionSettings)
        {
            _settings = settings;
            _connectionSettings = connectionSettings;
        }

        /// <summary>
        /// Имя компьютера
        /// </summary>
        [DisplayName("Имя")]
        [Description("Имя компьютера")]
        [RefreshProperties(RefreshProperties.All)]
        public String Name
        {
            get { return _settings.Name; }
            set
            {
                // Null and empty names are rejected before the uniqueness check; a whitespace-only
                // name passes this test.
                if (String.IsNullOrEmpty(value))
                    throw new Exception("Имя компьютера не должно быть пустым");
                // Any name for which HasThisComputerName reports true is rejected, and _settings
                // is left untouched because the exception comes before the assignment.
                if (_connectionSettings.HasThisComputerName(value, null))
                    throw new Exception("Имя компьютера должно быть уникальным");
                // Reached only after both checks pass.
                _settings.Name = value;
            }
        }

        /// <summary>
        /// Адрес компьютера
        /// </summary>
        [DisplayName("IP-адреса")]
        [Description("IP-адреса компьютера")]
        [RefreshProperties(RefreshProperties.All)]
        public String Ips
        {
            get { return _settings.Ips; }
            // Stored as typed, with none of the checks that Name applies.
            set { _settings.Ips = value; }
        }

        /// <summary>
        /// String представление
        /// </summary>
        /// <returns>String представление</returns>
        override public String ToString()
        {
            // The text form is the IP list, not the computer name.
            return _settings.Ips;
        }
    }

    /// <summary>
    /// Данные о компьютере в конфигурационном диалоге дизайнера
    /// </summary>
    class OneComputerProperty : BasePropertyDescriptor
    {
        private readonly OneComputerSettings _oneCompSettings;
        private readonly ConnectionSettings _connectionSettings;

        /// <summary>
        /// The row is named after the computer's name at construction, and it is placed in category
        /// 5 of 7.
        /// </summary>
        public OneComputerProperty(OneComputerSettings oneCompSettings, ConnectionSettings connectionSettings)
            : base(typeof(ConnectionSettingsWrapper),
                   oneCompSettings.Name,
                   typeof(OneComputerWrapper),
                   new SortedCategoryAttribute("Резервирование задач", 5, 7),
                   new DescriptionAttribute("Имя и IP-адрес компьютера"))
        {
            _oneCompSettings = oneCompSettings;
            _connectionSettings = connectionSettings;
        }

        /// <summary>
        /// The row itself cannot be replaced; editing happens through the wrapper's own properties,
        /// and SetValue rejects assignment.
        /// </summary>
        public override bool IsReadOnly => true;

        public override object GetValue(object component)
        {
            // A new wrapper is built on each call, but it wraps the same settings objects, so
            // edits made through any copy persist.
            return new OneComputerWrapper(_oneCompSettings, _connectionSettings);
        }

        public override void SetValue(object component, object value)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Данные о компьютере в конфигурационном диалоге дизайнера
    /// </summary>
    class OneComputerConnectionProperty : BasePropertyDescriptor
    {
        private readonly ComputerHlp _comp;
        private readonly ConnectionSettings _connectionSettings;

        /// <summary>
        /// The row is named after the computer and placed in category 3 of 7, with a bool value
        /// shown as a checkbox.
        /// </summary>
        public OneComputerConnectionProperty(ComputerHlp comp, ConnectionSettings connectionSettings)
            : base(typeof(ConnectionSettingsWrapper),
                   comp.Name,
                   typeof(bool),
                   new SortedCategoryAttribute("Межкомпьютерная связь", 3, 7),
                   new DescriptionAttribute("Необходимость инициативной установки связи с данным компьютером"))
        {
            _comp = comp;
            _connectionSettings = connectionSettings;
        }

        public override bool IsReadOnly => false;

        public override object GetValue(object component)
        {
            // The component argument is ignored; the value depends only on whether this computer's
            // ID is in the list.
            return _connectionSettings.ManualConnectToCompIDs.IndexOf(_comp.ID) >= 0;
        }

        public override void SetValue(object component, object value)
        {
            if ((bool)value)
            {
                // The presence check keeps repeated true assignments from adding the ID twice.
                if (_connectionSettings.ManualConnectToCompIDs.IndexOf(_comp.ID) < 0)
                    _connectionSettings.ManualConnectToCompIDs.Add(_comp.ID);
            }
            else
            {
                // Unchecking removes the ID; if it is not present, nothing changes.
                _connectionSettings.ManualConnectToCompIDs.Remove(_comp.ID);
            }

            // Notification is sent only when the component is sited and its site provides
            // IComponentChangeService; otherwise the list changes silently.
            if (component is System.ComponentModel.IComponent)
            {
                var site = ((System.ComponentModel.IComponent)component).Site;

                if (site != null)
                {
                    var service = (System.ComponentModel.Design.IComponentChangeService)site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));

                    if (service != null)
                    {
                        // The old value is taken to be the opposite of the new one. For example,
                        // setting true reports old false and new true.
                        service.OnComponentChanged(component, this, !(bool)value, value);
                    }
                }
            }
        }
    }
    #endregion
}
