/*
 * Lets one computer's name and IP list be edited as sub-properties in the grid, checking input
 * before writing it to OneComputerSettings. A rejected value throws, which leaves the stored value
 * unchanged and makes the grid report the error. Both properties refresh the whole grid after a
 * change, so the parent row's name and summary text update.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using AlvaVio.Library.Network;

namespace SelbeLia.Hlp.Settings.Reduplication
{
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    class OneComputerWrapper
    {
        readonly OneComputerSettings _settings;
        readonly ConnectionSettings _connectionSettings;

        public OneComputerWrapper(OneComputerSettings settings, ConnectionSettings connectionSettings)
        {
            _settings = settings;
            _connectionSettings = connectionSettings;
        }

        [DisplayName("Имя")]
        [Description("Имя компьютера")]
        [RefreshProperties(RefreshProperties.All)]
        public string Name
        {
            get { return _settings.Name; }
            set
            {
                // Only null and the empty string are rejected. Whitespace-only names reach the
                // uniqueness check.
                if (value == null || value == string.Empty)
                {
                    throw new Exception("Имя компьютера не должно быть пустым");
                }
                if (_connectionSettings.HasThisComputerName(value, null))
                {
                    throw new Exception("Имя компьютера должно быть уникальным");
                }
                _settings.Name = value;
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("IP-адреса")]
        [Description("IP-адреса компьютера")]
        public string Ips
        {
            get { return _settings.Ips; }
            set
            {
                // The parse result is discarded. The call is there only for its exception, so
                // unparsable text is never stored.
                IPAddressHlp.ParseIPAddresses(value); //check exception
                _settings.Ips = value;
            }
        }

        public override string ToString()
        {
            return _settings.Ips;
        }
    }
}
