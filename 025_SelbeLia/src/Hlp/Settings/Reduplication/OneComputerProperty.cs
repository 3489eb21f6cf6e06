/*
 * Describes one redundancy computer as a read-only, expandable grid row named after that computer.
 * Each read wraps the same settings objects in a fresh OneComputerWrapper, so edits to the name or
 * IPs go straight into the stored OneComputerSettings.
 */
using System.ComponentModel;
using AlvaVio.Library;

namespace SelbeLia.Hlp.Settings.Reduplication
{
    class OneComputerProperty : BasePropertyDescriptor
    {
        private readonly OneComputerSettings _oneCompSettings;
        readonly ConnectionSettings _connectionSettings;

        public OneComputerProperty(OneComputerSettings oneCompSettings, ConnectionSettings connectionSettings)
            : base(typeof(ComputerSettingsWrapper), oneCompSettings.Name, typeof(OneComputerWrapper),
            new CategoryAttribute("Резервирование задач"),
            new DescriptionAttribute("Имя и IP-адрес компьютера"))
        {
            _oneCompSettings = oneCompSettings;
            _connectionSettings = connectionSettings;
        }

        public override object GetValue(object component)
        {
            // No wrapper is cached between reads, and each call returns a new one bound to the
            // same settings.
            return new OneComputerWrapper(_oneCompSettings, _connectionSettings);
        }

        /// <summary>
        /// Intentionally ignored, because the row is read-only. Changes are made only through the
        /// wrapper's own properties.
        /// </summary>
        public override void SetValue(object component, object value)
        {
        }

        public override bool IsReadOnly => true;
    }
}
