/*
 * Presents a ConnectionSettings object in a property grid, with each fixed property reading and
 * writing the settings instance directly. GetProperties builds the grid's list from three sources:
 * the class's own reflected properties, then one expandable entry per computer in
 * ComputersSettings, then one boolean entry per other project computer. The boolean entries appear
 * only when manual connections are on and HostItem is set. ComputerNum and
 * ManualComputerConnections carry RefreshProperties.All, so the grid queries GetProperties again
 * after either changes, and the dynamic entries appear or vanish. OneComputerConnectionProperty
 * adds or removes a computer ID in ManualConnectToCompIDs and reports the change through the
 * site's change service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using FB.Compiler;
using AlvaVio.Library;
using AlvaVio.Library.Network;
using SelbeLia.Hlp.Settings.Reduplication;

namespace SelbeLia.Hlp.Settings
{
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    [Designer(typeof(FBDesigner), typeof(IDesigner))]
    public class ComputerSettingsWrapper : CustomTypeDescriptorBase, IComponent
    {
        /// <summary>
        /// The one shared settings instance. There is no copy or commit step, so every edit in the
        /// grid lands in it as soon as the setter runs.
        /// </summary>
        readonly ConnectionSettings _settings;
        /// <summary>
        /// Set by the designer host. OneComputerConnectionProperty.SetValue reads it through the
        /// component argument to find IComponentChangeService, and skips notification while it is
        /// null.
        /// </summary>
        private ISite _site;

        public ComputerSettingsWrapper(ConnectionSettings settings)
        {
            _settings = settings;
        }

        #region Window Settings

        [Category("Настройки связи")]
        [DisplayName("IP-адреса основного компьютера")]
        public string MainIP
        {
            get { return _settings.MainIPInternal; }
            set { _settings.SetMainIPInternal(value); }
        }

        [Category("Настройки связи")]
        [DisplayName("IP-адреса резервного компьютера")]
        public string RedundantIP
        {
            get { return _settings.RedundantIP; }
            set { _settings.RedundantIP = value; }
        }

        [DisplayName("Запрет синхронизации конфигурационных файлов")]
        [Category("Настройки связи")]
        public bool DisableSyncConfigFiles
        {
            get { return _settings.DisableSyncConfigFiles; } 
            set { _settings.DisableSyncConfigFiles = value; } 
        }

        /// <summary>
        /// Hidden from the grid by Browsable(false), but still readable and writable from code.
        /// </summary>
        [Browsable(false)]
        [Category("Настройки связи")]
        [DisplayName("Привязка к IP-адресу")]
        public bool BindToIP
        {
            get { return _settings.BindToIP; }
            set { _settings.BindToIP = value; }
        }
        #endregion

        #region Reduplication

        [DisplayName(@"Период синхронизации")]
        [Description(@"Период синхронизации резервного компьютера c основным компьютером")]
        [Category("Резервирование компьютера")]
        public int RedundancySyncPeriod
        {
            get { return _settings.RedundancySyncPeriod; }
            set { _settings.RedundancySyncPeriod = value; }
        }

        [Category("Резервирование компьютера")]
        [Description("Максимальное количество передаваемых архивных значений по каждому параметру")]
        [DisplayName("Количество передаваемых архивных значений")]
        public int RedundancyMaxRequestArchiveValues {
            get { return _settings.RedundancyMaxRequestArchiveValues; }
            set { _settings.RedundancyMaxRequestArchiveValues = value; }
        }


        [Description("Период (ч) синхронизации времени резервного компьютера с основным компьютером")]
        [Category("Резервирование компьютера")]
        [DisplayName("Период синхронизации времени")]
        public double RedundancyTimeSyncPeriod
        {
            // Rounding happens only on read and the setter stores whatever it receives. A stored
            // 1.23456 shows as 1.23 and stays 1.23456 until the grid writes a value back.
            get { return Math.Round(_settings.RedundancyTimeSyncPeriod, 2); }
            set { _settings.RedundancyTimeSyncPeriod = value; }
        }

        [DisplayName(@"Задержка переключения ")]
        [Description(@"Задержка (с) переключения после отказа")]
        [Category("Резервирование компьютера")]
        public double FaultSwitchTimeout
        {
            get { return _settings.FaultSwitchTimeout; }
            set { _settings.FaultSwitchTimeout = value; }
        }

        [DisplayName("Таймаут перезапуска задачи резервирования")]
        [Description("Таймаут (с) перезапуска задачи резервирования, 0 – не использовать")]
        [Category("Резервирование компьютера")]
        public double RedundancyRestartTimeout
        {
            get { return _settings.RedundancyRestartTimeout; }
            set { _settings.RedundancyRestartTimeout = value; }
        }

        [Description("Таймаут (с) ожидания остановки при перезапуске задачи резервирования")]
        [DisplayName("Таймаут ожидания остановки")]
        [Category("Резервирование компьютера")]
        public double RedundancyWaitForStopedRestartTimeout
        {
            get { return _settings.RedundancyWaitForStopedRestartTimeout; }
            set { _settings.RedundancyWaitForStopedRestartTimeout = value; }
        }

        [Category("Резервирование компьютера")]
        [DisplayName("Запрет переключения на основной")]
        [Description("Запрет автоматического переключения на основной компьютер с резервного")]
        public bool RedundancyDontSwitchToMaster
        {
            get { return _settings.RedundancyDontSwitchToMaster; }
            set { _settings.RedundancyDontSwitchToMaster = value; }
        }

        #endregion

        #region ComputersForRedundancy

        /// <summary>
        /// Changing the count rebuilds the computer list, and RefreshProperties.All makes the grid
        /// fetch GetProperties again so the per-computer entries match the new length.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Category("Резервирование задач")]
        [Description("Количество компьютеров, на которых происходит дублирование")]
        [DisplayName("Количество компьютеров")]
        public int ComputerNum
        {
            get { return _settings.ComputersSettings.Length; }
            set
            {
                // A negative count is rejected before anything is touched, so the existing list is
                // left as it was.
                if (value < 0)
                    throw new Exception("Должно быть не отрицательным");

                // The change is built on a copy and then assigned as a whole new array, so the
                // settings never hold a half-resized list.
                var l = new List<OneComputerSettings>(_settings.ComputersSettings);
                if (value < l.Count)
                {
                    // Shrinking keeps the leading entries. With 3 computers and a value of 1,
                    // RemoveRange(1, 2) drops the last two.
                    l.RemoveRange(value, l.Count - value);
                }
                else if (value > l.Count)
                {
                    for (int i = l.Count; i < value; i++)
                    {
                        // The growing list is passed in on every pass, so each generated name is
                        // chosen against the names added earlier in the same loop. Going from 3 to
                        // 5 adds two entries with distinct names.
                        l.Add(new OneComputerSettings(_settings.GenerateNextComputerName(l)));
                    }
                }
                // Runs even when the count is unchanged, which reassigns an array holding the same
                // elements.
                _settings.ComputersSettings = l.ToArray();
            }
        }

        [Category("Резервирование задач")]
        [Description("Передача информации о квитировании сообщений на другие компьютеры (при использовании локальных архивов)")]
        [DisplayName("Синхронизация квитирования")]
        public bool SyncAckMessages
        {
            get { return _settings.SyncAckMessages;  }
            set { _settings.SyncAckMessages = value;  }
        }

        [Category("Резервирование задач")]
        [DisplayName("Расхождение времени при синхронизации")]
        [Description("Допустимое расхождение времени при синхронизации квитирования")]
        public TimeSpan SyncAckMessagesDelta
        {
            get { return _settings.SyncAckMessagesDelta; }
            set { _settings.SyncAckMessagesDelta = value; }
        }
        #endregion

        #region Report settings

        [Description("Таймаут (с) сохранения отчета")]
        [Category("Формирование отчетов")]
        [DisplayName("Таймаут сохранения отчета")]
        public double ReportServiceTimeout
        {
            get { return _settings.ReportServiceTimeout; }
            set { _settings.ReportServiceTimeout = value; }
        }

        [DisplayName("Количество попыток сохранения отчета")]
        [Category("Формирование отчетов")]
        public int ReportServiceRetryCount
        {
            get { return _settings.ReportServiceRetryCount; }
            set { _settings.ReportServiceRetryCount = value; }
        }
        #endregion

        #region ConnectionSettings

        [RefreshProperties(RefreshProperties.All)]
        [Description("Подключаться только к указанным компьютерам")]
        [Category("Межкомпьютерная связь")]
        [DisplayName("Ручная настройка межкомпьютерных связей")]
        public bool ManualComputerConnections
        {
            get { return _settings.ManualComputerConnections; }
            set { _settings.ManualComputerConnections = value; }
        }


        /// <summary>
        /// Builds the full, dynamic property list the grid shows for this object. It runs again
        /// whenever a RefreshProperties.All property changes.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var pp = new PropertyDescriptorCollection(null);
            // Passing true for noCustomTypeDesc makes TypeDescriptor reflect over the class
            // directly instead of calling back into this override. Without it, the call would
            // recurse into itself.
            var props = TypeDescriptor.GetProperties(this, attributes, true);
            foreach (PropertyDescriptor prop in props)
            {
                pp.Add(prop);
            }

            // Each computer becomes its own entry, named after the computer, so the grid shows one
            // expandable row per computer.
            foreach (OneComputerSettings comp in _settings.ComputersSettings)
            {
                pp.Add(new OneComputerProperty(comp, _settings));
            }
            // The connection checkboxes are listed only in manual mode, and only when a host item
            // exists to reach the project's computer list.
            if (ManualComputerConnections && _settings.HostItem != null)
            {
                foreach (var projectComputer in _settings.HostItem.Project.Computers)
                {
                    // The host's own computer is skipped by reference comparison, so a computer is
                    // never offered as a connection target to itself.
                    if (projectComputer == _settings.HostItem) 
                        continue;
                    pp.Add(new OneComputerConnectionProperty(projectComputer, _settings));
                }
            }
            return pp;
        }

        #endregion
          
        #region IComponent

        [Browsable(false)]
        public ISite Site
        {
            get { return _site; }
            set { _site = value; }
        }

        public event EventHandler Disposed;

        /// <summary>
        /// Releases nothing, and the Disposed event is never raised.
        /// </summary>
        public void Dispose()
        {
            
        }

        #endregion
    }

    /// <summary>
    /// One checkbox row per other project computer. Its value is whether that computer's ID is
    /// present in ManualConnectToCompIDs.
    /// </summary>
    class OneComputerConnectionProperty : BasePropertyDescriptor
    {
        private readonly ComputerHlp _comp;
        readonly ConnectionSettings _connectionSettings;
        /// <summary>
        /// The row is registered on the wrapper type, is named after the computer, and has a bool
        /// type, so the grid draws it as a true/false value.
        /// </summary>
        public OneComputerConnectionProperty(ComputerHlp comp, ConnectionSettings connectionSettings)
            : base(typeof(ComputerSettingsWrapper), comp.Name, typeof(bool),
            new CategoryAttribute("Межкомпьютерная связь"), 
            new DescriptionAttribute("Необходимость инициативной установки связи с данным компьютером"))
        {
            _comp = comp;
            _connectionSettings = connectionSettings;
        }

        public override object GetValue(object component)
        {
            // True exactly when the computer's ID is found in the manual connection list.
            return _connectionSettings.ManualConnectToCompIDs.IndexOf(_comp.ID) >= 0;
        }

        public override void SetValue(object component, object value)
        {
            if ((bool)value)
            {
                // The ID is added only when absent, so ticking the box repeatedly never stores it
                // twice.
                if (_connectionSettings.ManualConnectToCompIDs.IndexOf(_comp.ID) < 0)
                    _connectionSettings.ManualConnectToCompIDs.Add(_comp.ID);
            }
            else
            {
                _connectionSettings.ManualConnectToCompIDs.Remove(_comp.ID);
            }
            // The change service hears about the edit only when the component has a site that
            // provides IComponentChangeService. The old value it receives is the negation of the
            // new one.
            if (component is IComponent && ((IComponent)component).Site != null)
            {
                var cs = (IComponentChangeService)((IComponent)component).Site.GetService(typeof(IComponentChangeService));
                if (cs != null)
                    cs.OnComponentChanged(component, this, !(bool) value, value);
            }
        }

        /// <summary>
        /// Left writable so the grid lets the user toggle the checkbox.
        /// </summary>
        public override bool IsReadOnly => false;
    }
}
