using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace AlvaVio.Library.Network
{
    /// <summary>
    /// Списки IP-адресов в строках и адреса этого компьютера.
    /// </summary>
    public static class IPAddressHlp
    {
        private static readonly char[] Separators = { ',', ';', ' ' };
        private static IPAddress[] s_localAddresses;

        public static string LocalHostName
        {
            get { return Dns.GetHostName(); }
        }

        /// <summary>
        /// IPv4-адреса сетевых интерфейсов компьютера (сначала внешние, затем петлевые);
        /// список запоминается до ResetLocalAddressesCache.
        /// </summary>
        public static IEnumerable<IPAddress> LocalAddresses
        {
            get
            {
                var addresses = s_localAddresses;
                if (addresses == null)
                {
                    addresses = NetworkInterface.GetAllNetworkInterfaces()
                        .Where(ni => ni.OperationalStatus == OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                        .SelectMany(ni => ni.GetIPProperties().UnicastAddresses)
                        .Select(ua => ua.Address)
                        .Where(a => a.AddressFamily == AddressFamily.InterNetwork)
                        .OrderBy(a => IPAddress.IsLoopback(a) ? 1 : 0)
                        .ToArray();
                    s_localAddresses = addresses;
                }
                return addresses;
            }
        }

        public static void ResetLocalAddressesCache()
        {
            s_localAddresses = null;
        }

        /// <summary>
        /// Адреса из строки, разделенные запятой, точкой с запятой или пробелом.
        /// </summary>
        public static IEnumerable<string> ParseAddresses(this string addresses)
        {
            if (string.IsNullOrEmpty(addresses))
                return new string[0];
            return addresses.Split(Separators, StringSplitOptions.RemoveEmptyEntries)
                .Select(a => a.Trim()).Where(a => a.Length > 0).ToArray();
        }

        /// <summary>
        /// IP-адреса из строки; адрес, не являющийся IP, дает FormatException.
        /// </summary>
        public static IPAddress[] ParseIPAddresses(string addresses)
        {
            return ParseAddresses(addresses).Select(a =>
            {
                if (!IsValidIP(a))
                    throw new FormatException("Указан недопустимый IP-адрес: '" + a + "'.");
                return IPAddress.Parse(a);
            }).ToArray();
        }

        public static void CheckAddresses(string addresses)
        {
            ParseIPAddresses(addresses);
        }

        /// <summary>
        /// Подсети (адрес/маска CIDR) из строки; неверная запись дает FormatException.
        /// </summary>
        public static IEnumerable<IPSubnetAddress> ParseSubnetAddresses(string addresses)
        {
            return ParseAddresses(addresses).Select(a =>
            {
                IPSubnetAddress subnet;
                if (!IPSubnetAddress.TryParse(a, out subnet))
                    throw new FormatException("Указан недопустимый адрес сети: '" + a + "'.");
                return subnet;
            }).ToArray();
        }

        /// <summary>
        /// Полная запись IP-адреса: четыре числа для IPv4 ("10.1" не подходит) или адрес IPv6.
        /// </summary>
        public static bool IsValidIP(string address)
        {
            IPAddress ip;
            if (string.IsNullOrEmpty(address) || !IPAddress.TryParse(address, out ip))
                return false;
            return ip.AddressFamily == AddressFamily.InterNetworkV6 || address.Split('.').Length == 4;
        }

        /// <summary>
        /// Адрес, к которому можно подключиться: задан и не является "любым" или широковещательным.
        /// </summary>
        public static bool IsNormalAddress(IPAddress address)
        {
            return address != null && !address.Equals(IPAddress.Any) && !address.Equals(IPAddress.Broadcast)
                   && !address.Equals(IPAddress.IPv6Any) && !address.Equals(IPAddress.IPv6None);
        }

        public static bool IsLoopbackAddress(IPAddress address)
        {
            return address != null && IPAddress.IsLoopback(address);
        }

        /// <summary>
        /// Адрес или имя этого компьютера: localhost, ".", имя компьютера, петлевой или свой IP.
        /// Имя экземпляра сервера после '\' и порт после ',' не учитываются.
        /// </summary>
        /// <summary>
        /// Адрес этого компьютера (петлевой или одного из его интерфейсов).
        /// </summary>
        public static bool IsLocalAddress(IPAddress address)
        {
            return address != null && (IPAddress.IsLoopback(address) || LocalAddresses.Contains(address));
        }

        public static bool IsLocalAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
                return false;
            var host = address.Split('\\', ',')[0].Trim();
            if (host == "." || host == "(local)" || string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
                || string.Equals(host, LocalHostName, StringComparison.OrdinalIgnoreCase))
                return true;
            IPAddress ip;
            if (!IPAddress.TryParse(host, out ip))
                return false;
            return IPAddress.IsLoopback(ip) || LocalAddresses.Contains(ip);
        }

        public static bool ContainLocalAddress(string addresses)
        {
            return ParseAddresses(addresses).Any(IsLocalAddress);
        }

        /// <summary>
        /// Свой адрес, лежащий в подсети networkAddress (адрес/маска CIDR); null, если такого нет.
        /// </summary>
        public static IPAddress GetLocalAddressForNetwork(string networkAddress)
        {
            IPSubnetAddress subnet;
            if (!IPSubnetAddress.TryParse(networkAddress, out subnet))
                return null;
            return LocalAddresses.FirstOrDefault(subnet.ContainsIP);
        }
    }
}
