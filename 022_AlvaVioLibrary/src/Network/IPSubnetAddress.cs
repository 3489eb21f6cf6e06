/*
 * Parses IPv4 subnets written as "address/prefix", turns the prefix length into a four-byte dotted
 * mask and answers whether an address falls inside the subnet. TryParse splits the text and builds
 * the mask through CreateByHostBitLength. GetNetworkAddress ANDs an address with a mask byte by
 * byte, and both CheckAndFixAddresses and ContainsIP go through it. Instances are immutable and
 * only TryParse creates them, so Address keeps any host bits exactly as typed, while Mask is the
 * expanded prefix.
 */
using System;
using System.Net;

namespace AlvaVio.Library.Network
{
    /// <summary>
    /// Подсеть в формате CIDR (RFC 1518, RFC 1519). Нотация "X/C" где 
    /// С - бинарная маска сети, например: 255.255.255.0 = 24 = /24
    ///  |  Decimal Notation  | CIDR netmask |
    ///  |  255.255.255.255   |      /32     |
    ///  |  255.255.255.254   |      /31     |
    ///  |  255.255.255.252   |      /30     |
    ///  |  255.255.255.248   |      /29     |
    ///  |  255.255.255.240   |      /28     |
    ///  |  255.255.255.224   |      /27     |
    ///  |  255.255.255.192   |      /26     |
    ///  |  255.255.255.128   |      /25     |
    ///  |  255.255.255.0     |      /24     |
    ///  |  255.255.254.0     |      /23     |
    ///  |  255.255.252.0     |      /22     |
    ///  |  255.255.248.0     |      /21     |
    ///  |  255.255.240.0     |      /20     |
    ///  |  255.255.224.0     |      /19     |
    ///  |  255.255.192.0     |      /18     |
    ///  |  255.255.128.0     |      /17     |
    ///  |  255.255.0.0       |      /16     |
    ///  |  255.254.0.0       |      /15     |
    ///  |  255.252.0.0       |      /14     |
    ///  |  255.248.0.0       |      /13     |
    ///  |  255.240.0.0       |      /12     |
    ///  |  255.224.0.0       |      /11     |
    ///  |  255.192.0.0       |      /10     |
    ///  |  255.128.0.0       |       /9     |
    ///  |  255.0.0.0         |       /8     |
    ///  |  254.0.0.0         |       /7     |
    ///  |  252.0.0.0         |       /6     |
    ///  |  248.0.0.0         |       /5     |
    ///  |  240.0.0.0         |       /4     |
    ///  |  224.0.0.0         |       /3     |
    ///  |  192.0.0.0         |       /2     |
    ///  |  128.0.0.0         |       /1     |
    ///  |  0.0.0.0           |       /0     |
    /// </summary>
    public class IPSubnetAddress
    {
        /// <summary>
        /// Private, so the only way in is TryParse, which makes Mask a four-byte IPv4 mask.
        /// </summary>
        private IPSubnetAddress(IPAddress address, IPAddress mask)
        {
            Address = address;
            Mask = mask;
        }

        /// <summary>
        /// Адрес сети
        /// </summary>
        public IPAddress Address { get; }

        /// <summary>
        ///  Маска сети
        /// </summary>
        public IPAddress Mask { get; }

        public static string CheckAndFixAddresses(string networkAddresses)
        {
            var result = string.Empty;

            var addresses = IPAddressHlp.ParseAddresses(networkAddresses);

            foreach (var address in addresses)
            {
                IPSubnetAddress subnetAddress;
                if (!TryParse(address, out subnetAddress))
                    throw new Exception("Указан недопустимый адрес сети: '" + address + "'.");

                var newAddress = GetNetworkAddress(subnetAddress.Address, subnetAddress.Mask);

                if (!string.IsNullOrEmpty(result))
                    result += ", ";

                // The prefix is read again from the text. TryParse already proved it is an
                // integer, so int.Parse cannot fail here, and it turns forms like "024" into 24.
                result += newAddress + "/" + int.Parse(address.Split('/')[1]);
            }

            return result;
        }

        public static bool TryParse(string networkMask, out IPSubnetAddress address)
        {
            if (string.IsNullOrEmpty(networkMask))
            {
                address = null;
                return false;
            }

            var split = networkMask.Split('/');
            IPAddress ip;
            Int32 mask;
            if (split.Length != 2 || !IPAddress.TryParse(split[0], out ip) || !Int32.TryParse(split[1], out mask))
            {
                address = null;
                return false;
            }
            address = new IPSubnetAddress(ip, CreateByHostBitLength(mask));
            return true;
        }

        /// <summary>
        /// Создает адрес маски подсети по битовому представлению подсети (например для 192.168.168.0/24 бит 24 означает '11111111.11111111.11111111.00000000' в двоичном представлении
        /// что соответсвует IP-адресу 255.255.255.0 для IPv4
        /// </summary>
        /// <param name="netPartLength">Подсеть в формате CIDR (RFC 1518, RFC 1519)</param>
        /// <returns></returns>
        public static IPAddress CreateByHostBitLength(int netPartLength)
        {
            // Prefixes below 2 throw ArgumentException, and that exception passes through TryParse
            // and CheckAndFixAddresses. There is no upper check, so any value of 32 or more gives
            // 255.255.255.255.
            if (netPartLength < 2)
                throw new ArgumentException("Number of hosts is to large for IPv4");

            var mask = new byte[4];

            // Each octet is 255 when the prefix covers all 8 of its bits, 0 when the prefix ends
            // before it, and partial otherwise. For 20, octets 0 and 1 are 255, octet 2 gets 20 -
            // 16 = 4 ones, so "11110000" = 240, and octet 3 is 0, giving 255.255.240.0. When the
            // prefix ends exactly at an octet start (24 at i = 3), the partial branch gets 0 ones
            // and still yields 0.
            for (var i = 0; i < 4; i++)
            {
                if (i * 8 + 8 <= netPartLength)
                    mask[i] = (byte)255;
                else if (i * 8 > netPartLength)
                    mask[i] = (byte)0;
                else
                {
                    var oneLength = netPartLength - i * 8;
                    var binaryMask = string.Empty
                        .PadLeft(oneLength, '1')
                        .PadRight(8, '0');
                    mask[i] = Convert.ToByte(binaryMask, 2);
                }
            }

            return new IPAddress(mask);
        }

        /// <summary>
        /// Вычисление адреса сети по маске адреса
        /// </summary>
        /// <param name="address">IP-адрес</param>
        /// <param name="subnetMask">Маска подсети</param>
        /// <returns></returns>
        public static IPAddress GetNetworkAddress(IPAddress address, IPAddress subnetMask)
        {
            // Works for any address family as long as both byte arrays have the same length. A
            // mismatch, such as an IPv6 address against the four-byte masks made here, returns
            // IPAddress.None instead of throwing.
            var ipAdressBytes = address.GetAddressBytes();
            var subnetMaskBytes = subnetMask.GetAddressBytes();

            if (ipAdressBytes.Length != subnetMaskBytes.Length)
                return IPAddress.None;

            var broadcastAddress = new byte[ipAdressBytes.Length];
            for (var i = 0; i < broadcastAddress.Length; i++)
            {
                //Логическое умножение (маску на ip-адрес) - получем адрес подсети
                broadcastAddress[i] = (byte)(ipAdressBytes[i] & (subnetMaskBytes[i]));
            }
            return new IPAddress(broadcastAddress);
        }

        /// <summary>
        /// Проверяет подсеть на наличие в ней заданного IP-адреса
        /// </summary>
        /// <param name="s">IP-адрес</param>
        /// <returns></returns>
        public bool ContainsIP(string s)
        {
            IPAddress address;
            // Text that does not parse as an address counts as not contained.
            return IPAddress.TryParse(s, out address) && ContainsIP(address);
        }

        /// <summary>
        /// Проверяет подсеть на наличие в ней заданного IP-адреса
        /// </summary>
        /// <param name="ipAdress">Адрес</param>
        /// <returns></returns>
        public bool ContainsIP(IPAddress ipAdress)
        {
            var network = GetNetworkAddress(ipAdress, this.Mask);
            return network.Equals(GetNetworkAddress(this.Address, this.Mask));
        }
    }
}
