/*
 * Holds the configuration of one modem for a property grid: name, phone number, AT init string,
 * port number and speed, stream and answer timeouts, and GSM restart settings, grouped by
 * Category. Setters check ranges and throw before assigning, so a rejected edit leaves the old
 * value in place. Each instance gets a new Guid when it is created, and
 * ModemsSettings.FindModemSettingsByID looks modems up by it. GridModem and Data give a list
 * wrapper and a binding value for the same object.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using SelbeLia.Common;
using SelbeLia.Hlp;

using AlvaVio.Library;

using System.Runtime.InteropServices;
using Controllers.ModuleTypes;
using Controllers.Configuration;
using Controllers.Ports;

namespace Controllers.Modem
{
	/// <summary>
	/// Свойства модема
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(PropDispNameTypeConverter))]
	public class ModemSettings
	{
		public ModemSettings()
		{
		}
		public ModemSettings(string name)
		{
			_name = name;
		}

		[Browsable(false)]
		public GridModem GridModem
		{
			// Builds a new wrapper on every read, so two reads never return the same object.
			get { return new GridModem(this); }
		}
		[Browsable(false)]
		public Guid ID
		{
			get { 	return _id; 	}
		}

		[Browsable(false)]
		public ModemSettings Data
		{
			// Returns the instance itself; ModemsPage binds it as the list's ValueMember, so the
			// selected value is the settings object.
			get { 	return this; 	}
		}

		private string _name;
		[DisplayName("Имя")]
		[Description("Имя модема.")]
		[Category("Настройки модема")]
		public string Name
		{
			get	{ return _name;	}
			set	{ _name = value; }
		}

		private string _phoneNumber = String.Empty;
		[DisplayName("Номер телефона")]
		[Description("Номер телефона.")]
		[Category("Настройки модема")]
		public string PhoneNumber
		{
			get { return _phoneNumber; }
			set { _phoneNumber = value; }
		}

		string _initString = "ATE0Q0V1X4&C1&D2&S0S0=0+CBST=71,0,1";
		[DisplayName("Строка инициализации")]
		[Description("Строка инициализации модема.")]
		[Category("Настройки модема")]
		public string InitString
		{
			get { return _initString; }
			set { _initString = value; }
		}

		/// <summary>
		/// Set once when the object is created; no property setter changes it.
		/// </summary>
		Guid _id = Guid.NewGuid();

		int _portNumber = 1;
		[DisplayName("Номер порта")]
		[Description("Номер порта компьютера.")]
		[Category("Настройки соединения")]
		public int Number
		{
			get { return _portNumber; }
			set
			{
				// Port numbers start at 1; 0 or a negative number throws and the old value stays.
				if (value < 1)
					throw new Exception("Не может быть меньше 1.");
				_portNumber = value;
			}
		}

		/// <summary>
		/// Defaults to 115200; ModemsSettings.OnLoadComplete also restores this speed when a loaded
		/// value is 0.
		/// </summary>
		RSInstance.BaudRateEnum _baudRate = RSInstance.BaudRateEnum.v115200;
		[DisplayName("Скорость")]
		[Description("Скорость обмена.")]
		[Category("Настройки соединения")]
		public RSInstance.BaudRateEnum BaudRate
		{
			get { return _baudRate; }
			set
			{
				_baudRate = value;
			}
		}

		uint _timeoutReadIntervalForModemCommand = 50;
		[DisplayName("Таймаут в командном режиме")]
		[Description("Таймаут (мс) разрыва в потоке данных при работе с модемом в командном режиме.")]
		[Category("Дополнительные настройки")]
		public uint TimeoutReadIntervalForModemCommand
		{
			get
			{
				return _timeoutReadIntervalForModemCommand;
			}
			set
			{
				// Only 0 is rejected; every value from 1 up is stored. The same check is used in
				// the other millisecond timeouts below.
				if (value < 1)
					throw new Exception("Должно быть больше 1 мс");
				_timeoutReadIntervalForModemCommand = value;
			}
		}

		uint _timeoutReadIntervalForModemConnect = 3000;
		[DisplayName("Таймаут в режиме соединения")]
		[Description("Таймаут (мс) разрыва в потоке данных при работе с модемом в режиме соединения.")]
		[Category("Дополнительные настройки")]
		public uint TimeoutReadIntervalForModemConnect
		{
			get
			{
				return _timeoutReadIntervalForModemConnect;
			}
			set
			{
				if (value < 1)
					throw new Exception("Должно быть больше 1 мс");
				_timeoutReadIntervalForModemConnect = value;
			}
		}

		private uint _timeoutWaitAnswerFromModemCommand = 5000;

		[DisplayName("Таймаут (мс) ожидания ответа на команду модема")]
		[Category("Дополнительные настройки")]
		public uint TimeoutWaitAnswerFromModemCommand
		{
			// A stored 0, which this setter never writes, reads back as 5000 ms, so the wait is
			// never zero.
			get { return _timeoutWaitAnswerFromModemCommand == 0 ? 5000 : _timeoutWaitAnswerFromModemCommand; }
			set
			{
				if (value < 1)
				{
					throw new Exception("Должно быть больше 1 мс");
				}

				_timeoutWaitAnswerFromModemCommand = value;
			}
		}

		private uint _timeoutWaitToConnected = 60;
		[DisplayName("Таймаут ожидания соединения")]
		[Description("Таймаут (с) ожидания установки соединения с другим модемом.")]
		[Category("Дополнительные настройки")]
		public uint TimeoutWaitToConnected
		{
			get
			{
				return _timeoutWaitToConnected;
			}
			set
			{
				// Seconds, accepted from 10 to 60 inclusive; for example 5 or 61 throws and 30 is
				// stored.
				if (value < 10 || value > 60)
					throw new Exception("Минимальное значение: 10 с. Максимальное значение: 60 с");

				_timeoutWaitToConnected = value;
			}
		}

		private int _timeoutReadTotal = 6000;
		[DisplayName("Таймаут операции чтения")]
		[Description("Время (мс) фиксирования окончания операции чтения по отсутствию принимаемых данных.")]
		[Category("Дополнительные настройки")]
		public int TimeoutReadTotal
		{
			get
			{
				return _timeoutReadTotal;
			}
			set
			{
				// Signed field, so both 0 and negatives throw.
				if (value <= 0)
					throw new Exception("Должно быть положительным");

				_timeoutReadTotal = value;
			}
		}

		uint _timePowerIsOff = 5;
		[DisplayName("Время перезагрузки")]
		[Description("Время (с), на которое отключается GSM модем при его перезагрузке.")]
		[Category("Дополнительные настройки")]
		public uint TimePowerIsOff
		{
			get { return _timePowerIsOff; }
			set
			{
				// Accepted from 5 to 3600 seconds inclusive; 4 or 3601 throws.
				if (value < 5 || value > 3600)
					throw new Exception("Минимальное значение 5 с. Максимальное значение 3600 с.");
				_timePowerIsOff = value;
			}
		}

		uint _timePowerPeriodicalRestart = 3600;
		[DisplayName("Период периодической перезагрузки")]
		[Description("Период (с) обязательной периодической перезагрузки GSM модема. При значении 0 данная функция выключена.")]
		[Category("Дополнительные настройки")]
		public uint TimePowerPeriodicalRestart
		{
			get { return _timePowerPeriodicalRestart; }
			set
			{
				// 0 switches periodic restart off and always passes; any other value must be at
				// least 600, so 300 throws and 600 is stored.
				if (value != 0)
					if (value < 600)
						throw new Exception("Минимальное значение 600");
				_timePowerPeriodicalRestart = value;
			}
		}

		uint _maxErrorConnectedForPowerRestart = 3;
		[DisplayName("Максимальное количество попыток соединения")]
		[Description("Максимальное количество неуспешных подряд попыток соединения с другим модемом, по исчерпании которых необходимо произвести перезагрузку GSM модема. При значении 0 данная функция выключена.")]
		[Category("Дополнительные настройки")]
		public uint MaxErrorConnectedForPowerRestart
		{
			get { return _maxErrorConnectedForPowerRestart; }
			set
			{
				// 0 switches the counter off; other values must be 1 to 100, so 101 throws.
				if (value != 0)
					if (value < 1 || value > 100)
						throw new Exception("Минимальное значение 1. Максимальное значение 100.");

				_maxErrorConnectedForPowerRestart = value;
			}
		}
	}
}
