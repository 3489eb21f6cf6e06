/*
 * Wraps a port object as an RSInstance and exposes modem settings for a property grid. Port number
 * and baud rate are read and written straight through to the wrapped port. Phone number, init
 * string and password are kept in this object. The password starts as a random 16-bit value.
 * NumberOfRecalls is hidden from the grid and only returns its stored value.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;

using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.Common.Hlp;
using AlvaVio.Library;

using Controllers.Ports;
using Controllers.Configuration;

namespace Controllers.Modem
{
	[Serializable]
	[TypeConverter(typeof(PropDispNameTypeConverter))]
	public class ControllerModemInterface : Controllers.Ports.PortInterface
	{

		/// <summary>
		/// Casts the base port on every access, so a port that is not an RSInstance makes Number
		/// and BaudRate throw InvalidCastException.
		/// </summary>
		private RSInstance Port { get { return (RSInstance)this._port; } }

		[DisplayName("Номер порта")]
		public int Number
		{
			get { return Port.Number; }
			set { Port.Number = value; }
		}

		[DisplayName("Скорость")]
		public RSInstance.BaudRateEnum BaudRate
		{
			get { return Port.BaudRate; }
			set { Port.BaudRate = value; }
		}

		private ushort _password;

		private string _phoneNumber = String.Empty;
		[DisplayName("Номер телефона")]
		public string PhoneNumber
		{
			get { return _phoneNumber; }
			set { _phoneNumber = value; }
		}

		string _initString = @"ATE0Q0V1X4&C0&D2&S1S0=0S7=60+CBST=71,0,1";
		[DisplayName("Строка инициализации")]
		public string InitString
		{
			get { return _initString; }
			set { _initString = value; }
		}

		private ushort _numberOfRecalls = 3;
		[Browsable(false)]
		[DisplayName("Количество попыток вызова")]
		public ushort NumberOfRecalls
		{
			get
			{
				return _numberOfRecalls;  
			}
			set
			{
				throw new Exception("moved to ProtocolModemUpLevel");
			}
		}

		[DisplayName("Пароль")]
		public ushort Password
		{
			get
			{
				return _password;
			}
			set
			{
				_password = value;
			}
		}

		public ControllerModemInterface(Controllers.Ports.PortInstance port)
			: base(port)
		{
			// Two bytes from a cryptographic generator give a random starting password from 0 to
			// 65535; BitConverter reads them in machine byte order.
			byte[] buffer = new byte[2];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
				rng.GetBytes(buffer);
			_password = BitConverter.ToUInt16(buffer, 0);
		}

	}
}
