/*
 * Holds the settings of an upper-level protocol link: the device address on the bus, the
 * computer's COM port number, the response timeout, the pause after a lost connection, two on/off
 * flags and a maximum session time. The properties carry display names for a property grid, and
 * only two of them check their input. When the binary configuration is built, only the address is
 * written.
 */
using System;
using System.ComponentModel;
using System.IO;
using AlvaVio.Library;


namespace Controllers.Ports
{

	[Serializable]
	[TypeConverter(typeof(PropDispNameTypeConverter))]
	public class ProtocolUpLevel : ProtocolInstance
	{
		public ProtocolUpLevel() : base((Protocol) null)
		{
		}

		public string GetCurrentComputerPort()
		{
			// The port number is formatted into a port name, so _comPort 3 gives "COM3".
			return string.Format("COM{0}", _comPort);
		}

		public ProtocolUpLevel(Protocol protocol) : base(protocol)
		{
		}

		#region

		private int _number;
		private int _comPort = 1;
		/// <summary>
		/// The timeout is given in milliseconds, as its display name says, so the default is five
		/// seconds.
		/// </summary>
		private int _timeOut = 5000;
		private int _pauseIfNotConnected;
		private bool _disableChangeBaudRate;
		private int _maxConnectionTime;
		private bool _restartPortOnDissconnect;

		#endregion

		/// <summary>
		/// Номер прибора на шине
		/// </summary>
		[DisplayName("Адрес")]
		public int Number
		{
			get => _number;
		    set => _number = value;
		}

		/// <summary>
		/// Номер порта компьютера
		/// </summary>
		[DisplayName("Номер порта компьютера")]
		public int ComPorts
		{
			get => _comPort;
		    set
			{
				// Numbers from 1 to 256 inclusive are accepted. A value of 0 or 257 throws and
				// leaves the previous number in place.
				if ((value > 256) || (value < 1))
				{
					throw new Exception("У порта не может быть номера: " + value);
				}
				_comPort = value;
			}
		}

		/// <summary>
		/// Время ожидания ответа
		/// </summary>
		[DisplayName("Тайм-аут (мс)")]
		public int TimeOut
		{
			get => _timeOut;
		    set => _timeOut = value;
		}

		[DisplayName("Пауза при обрыве связи (мс)")]
		public int PauseIfNotConnected
		{
			get => _pauseIfNotConnected;
		    set => _pauseIfNotConnected = value;
		}

        [DisplayName("Закрывать порт при обрыве связи")]
        public bool RestartPortOnDissconnect
        {
            get => _restartPortOnDissconnect;
            set => _restartPortOnDissconnect = value;
        }

        [DisplayName("Запрет перебора скоростей")]
		public bool DisableChangeBaudRate
		{
			get => _disableChangeBaudRate;
		    set => _disableChangeBaudRate = value;
		}

        [DisplayName("Максимальное время сеанса (с)")]
		public int MaxConnectionTime
		{
			get => _maxConnectionTime;
		    set
		    {
		        // Zero is allowed. Only negative values are rejected, and a rejected value leaves
		        // the old one unchanged.
		        if (value < 0)
		        {
		            throw new Exception("Должно быть не отрицательным.");
		        }
		        _maxConnectionTime = value;
		    }
		}

		public override void WriteBinaryConfig(BinaryWriter w)
		{
			// The address is cast to one byte, which keeps only its low 8 bits. An address of 300
			// is therefore written as 44.
			w.Write((byte) _number);
		}
	}
}
