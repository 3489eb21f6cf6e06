using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Library.Network;

namespace AlvaVio.Library
{
	/// <summary>
	/// Сервер с основным и резервными адресами на одном TCP-порту: текущий адрес, переключение
	/// на следующий доступный и запрет отдельных адресов.
	/// </summary>
	public class ServerEntry
	{
		private readonly string[] _addresses;
		private readonly Dictionary<string, bool> _enabled = new Dictionary<string, bool>();
		private int _currentIndex;

		public ServerEntry(string name, string addresses, int tcpChannelPort)
		{
			Name = name;
			TcpChannelPort = tcpChannelPort;
			_addresses = IPAddressHlp.ParseAddresses(addresses).ToArray();
			foreach (var address in _addresses)
				_enabled[address] = true;
		}

		public string Name { get; private set; }

		public int TcpChannelPort { get; private set; }

		public IEnumerable<string> Addresses
		{
			get { return _addresses; }
		}

		public int AddressesCount
		{
			get { return _addresses.Length; }
		}

		/// <summary>
		/// Есть хотя бы один разрешенный адрес.
		/// </summary>
		public bool IsEnabled
		{
			get { return _enabled.Values.Any(e => e); }
		}

		/// <summary>
		/// Текущий адрес; присваивание адреса, которого нет в списке, ничего не меняет.
		/// </summary>
		public string CurrentAddress
		{
			get { return _addresses.Length == 0 ? null : _addresses[_currentIndex]; }
			set
			{
				var index = Array.IndexOf(_addresses, value);
				if (index >= 0)
					_currentIndex = index;
			}
		}

		public static string GetAddressAndPort(string address, int port)
		{
			return address + ":" + port;
		}

		/// <summary>
		/// Текущий адрес, а если он запрещен - следующий разрешенный (он становится текущим);
		/// startIndex - его номер, null если разрешенных адресов нет.
		/// </summary>
		public string GetCurrentAddress(out int? startIndex)
		{
			for (var i = 0; i < _addresses.Length; i++)
			{
				var index = (_currentIndex + i) % _addresses.Length;
				if (_enabled[_addresses[index]])
				{
					_currentIndex = index;
					startIndex = index;
					return _addresses[index];
				}
			}
			startIndex = null;
			return null;
		}

		/// <summary>
		/// Переход от адреса server к следующему разрешенному; false, если круг вернулся к адресу
		/// с номером startIndex (все адреса уже пробовались) или другого адреса нет.
		/// </summary>
		public bool TryChangeAddress(ref string server, int startIndex)
		{
			var from = Array.IndexOf(_addresses, server);
			if (from < 0)
				from = _currentIndex;
			for (var i = 1; i < _addresses.Length; i++)
			{
				var index = (from + i) % _addresses.Length;
				if (index == startIndex)
					return false;
				if (_enabled[_addresses[index]])
				{
					_currentIndex = index;
					server = _addresses[index];
					return true;
				}
			}
			return false;
		}

		public void SetAddressEnabled(string address, bool isEnabled)
		{
			if (_enabled.ContainsKey(address))
				_enabled[address] = isEnabled;
		}

		/// <summary>
		/// null - адреса нет в списке.
		/// </summary>
		public bool? GetAddressEnabled(string address)
		{
			bool enabled;
			return _enabled.TryGetValue(address, out enabled) ? enabled : (bool?) null;
		}
	}
}
