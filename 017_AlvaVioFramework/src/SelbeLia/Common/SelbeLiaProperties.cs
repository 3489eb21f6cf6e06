using System;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.SelbeLia.Common
{
	/// <summary>
	/// Lazily cached property types, resolved by name from TypesManager and dropped when types are
	/// unloaded.
	/// </summary>
	public class SelbeLiaProperties
	{
		private static bool _inited;
		private static PropertyType _driverId;
		private static PropertyType _сhannelId;
		private static PropertyType _channelType;
		private static PropertyType _channelCounts;
		private static PropertyType _channelNameTemplate;
		private static PropertyType _category;
		private static PropertyType _parentCategory;
		private static PropertyType _RTCommandLine;
		private static PropertyType _SerialPortNameTemplate;

		private static PropertyType _channelUseScaling;
		private static PropertyType _channelSourceMin;
		private static PropertyType _channelSourceMax;
		private static PropertyType _channelTargetMin;
		private static PropertyType _channelTargetMax;

		private static PropertyType _WDTTimeout;
		private static PropertyType _externalChannelModbusAddress;
		private static PropertyType _externalChannelIEC104Address;
		private static PropertyType _externalChannelModbusType;
		

		/// <summary>
		/// Subscribes to Unload once per load cycle. The flag is not synchronised, so first access
		/// from two threads could subscribe twice.
		/// </summary>
		private static void Init()
		{
			if (!_inited)
			{
				_inited = true;
				TypesManager.Instance.Unload += InstanceUnload;
			}
		}

		private static void InstanceUnload(object sender, EventArgs e)
		{
			// Unsubscribing here lets the next getter re-subscribe after the types reload.
			_inited = false;
			TypesManager.Instance.Unload -= InstanceUnload;
			//При перезагрузке типов надо сбрасывать все статические поля-типы
			foreach (var field in typeof(SelbeLiaProperties).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
			{
				// Only type-valued static fields are cleared; _inited is a bool and is skipped,
				// and the next getter fetches fresh types by name.
				if (typeof (TypeBase).IsAssignableFrom(field.FieldType))
				{
					field.SetValue(null, null);
				}
			}
		}

		/// <summary>
		/// Ид драйвера для типа Channel
		/// </summary>
		public static PropertyType DriverId
		{
			get
			{
				Init();
				// Every getter calls Init first so the unload hook is in place before the value is
				// cached. A null lookup is not cached and is retried on every call.
				return _driverId ?? (_driverId = TypesManager.Instance.GetPropertyType("SelbeLia.DriverId"));
			}
		}

		/// <summary>
		/// Ид канала драйвера для типа Channel
		/// </summary>
		public static PropertyType ChannelId
		{
			get
			{
				Init();
				return _сhannelId ?? (_сhannelId = TypesManager.Instance.GetPropertyType("SelbeLia.ChannelId"));
			}
		}
		/// <summary>
		/// Типы канала, указываются через запятую следующие значения.
		/// 1 - Получение данных.
		/// 2 - Выдача данных.
		/// 3 - Сообщения диагностики.
		/// </summary>
		public static PropertyType ChannelType
		{
			get
			{
				Init();
				return _channelType ?? (_channelType = TypesManager.Instance.GetPropertyType("SelbeLia.ChannelType"));
			}
		}

		/// <summary>
		/// Количество одинаковых каналов. 
		/// Количество создаваемых каналов. 
		/// Если задано одно значение – будет создано столько каналов указанного драйвера. 
		/// Если задано два (через запятую) – каналов драйвера будет создано по числу из первого диапазона.
		/// по числу из второго диапазона будет создано каналов др. драйвера. 
		/// Диапазоны не должны пересекаться
		/// </summary>
		public static PropertyType ChannelCounts
		{
			get
			{
				Init();
				return _channelCounts ?? (_channelCounts = TypesManager.Instance.GetPropertyType("SelbeLia.ChannelCounts"));
			}
		}

		/// <summary>
		/// Шаблон имени канала. При его задании параметр  Счётчик каналов  влияет только на количество создаваемых каналов.
		/// Для добавления счетчика каналов к имени используйте макрос $(index), параметры макроса указывать не надо! 
		/// "SerialPortNameTemplate": "COM$(ChannelСounter[1,5])",       // 5 канала с именами COM1, COM2, COM3, COM4, COM5
		///	"SerialPortNameTemplate": "COM$(ChannelСounter[6,1])",       // 1 канал с именем COM6 
		/// </summary>
		public static PropertyType ChannelNameTemplate
		{
			get
			{
				Init();
				return _channelNameTemplate ?? (_channelNameTemplate = TypesManager.Instance.GetPropertyType("SelbeLia.ChannelNameTemplate"));
			}
		}
		/// <summary>
		/// Имя категории.
		/// </summary>
		public static PropertyType Category
		{
			get
			{
				Init();
				return _category ?? (_category = TypesManager.Instance.GetPropertyType("SelbeLia.Category"));
			}
		}
		/// <summary>
		/// Имя родительской категории.
		/// </summary>
		public static PropertyType ParentCategory
		{
			get
			{
				Init();
				return _parentCategory ?? (_parentCategory = TypesManager.Instance.GetPropertyType("SelbeLia.ParentCategory"));
			}
		}
		/// <summary>
		/// Строка для запуска psScada.exe.
		/// </summary>
		public static PropertyType RTCommandLine
		{
			get
			{
				Init();
				return _RTCommandLine ?? (_RTCommandLine = TypesManager.Instance.GetPropertyType("SelbeLia.RTCommandLine"));
			}
		}
		/// <summary>
		/// Имена COM-портов. Обязательно для Асинхронного и Синхронного каналов. Шаблон имен COM-портов. Добавьте $(index) в строку шаблона, если созданный каналов несколько. Каждый последующий канал получит имя в соответствии с шаблоном +- порядковый номер. 
		/// Например."SerialPortNameTemplate": "COM$(index)",  
		/// </summary>
		public static PropertyType SerialPortNameTemplate
		{
			get
			{
				Init();
				return _SerialPortNameTemplate ?? (_SerialPortNameTemplate = TypesManager.Instance.GetPropertyType("SelbeLia.SerialPortNameTemplate"));
			}
		}
        /// <summary>
        /// Таймаут WDT контроллера, в мС
        /// </summary>
        public static PropertyType WDTTimeout
        {
	        get
	        {
		        Init();
		        return _WDTTimeout ?? (_WDTTimeout = TypesManager.Instance.GetPropertyType("SelbeLia.WDTTimeout"));
	        }
        }
		/// <summary>
		/// Использование предустановленного масштаба: true - использовать заданный масштаб, 
		/// false - игнорировать параметры SourceMin, SourceMax, TargetMin и TargetMax
		/// </summary>
		public static PropertyType ChannelUseScaling
		{
			get
			{
				Init();
				return _channelUseScaling ?? (_channelUseScaling = TypesManager.Instance.GetPropertyType("SelbeLia.Channel.UseScaling"));
			}
		}
		/// <summary>
		/// Используется только в случае, если UseScaling = true. Нижняя граница исходного диапазона. 
		/// Исходным диапазоном называется диапазон, в котором драйвер передает значение до его масштабирования
		/// </summary>
		public static PropertyType ChannelSourceMin
		{
			get
			{
				Init();
				return _channelSourceMin ?? (_channelSourceMin = TypesManager.Instance.GetPropertyType("SelbeLia.Channel.SourceMin"));
			}
		}
		/// <summary>
		/// Используется только в случае, если UseScaling = true. Верхняя граница исходного диапазона
		/// </summary>
		public static PropertyType ChannelSourceMax
		{
			get
			{
				Init();
				return _channelSourceMax ?? (_channelSourceMax = TypesManager.Instance.GetPropertyType("SelbeLia.Channel.SourceMax"));
			}
		}
		/// <summary>
		/// Используется только в случае, если UseScaling = true. Нижняя граница итогового диапазона. 
		/// Итоговым диапазоном называется диапазон, в котором драйвер передает значение после его масштабирования
		/// </summary>
		public static PropertyType ChannelTargetMin
		{
			get
			{
				Init();
				return _channelTargetMin ?? (_channelTargetMin = TypesManager.Instance.GetPropertyType("SelbeLia.Channel.TargetMin"));
			}
		}
		/// <summary>
		/// Используется только в случае, если UseScaling = true. Верхняя граница итогового диапазона
		/// </summary>
		public static PropertyType ChannelTargetMax
		{
			get
			{
				Init();
				return _channelTargetMax ?? (_channelTargetMax = TypesManager.Instance.GetPropertyType("SelbeLia.Channel.TargetMax"));
			}
		}
		/// <summary>
		/// Адрес переменной (Modbus) во внешних источниках
		/// </summary>
		public static PropertyType ExternalChannelModbusAddress
		{
			get
			{
				Init();
				return _externalChannelModbusAddress ?? (_externalChannelModbusAddress =
					TypesManager.Instance.GetPropertyType("SelbeLia.ExternalChannel.ModbusAddress"));
			}
		}
        
		/// <summary>
		/// Адрес переменной (IEC104) во внешних источниках
		/// </summary>
		public static PropertyType ExternalChannelIEC104Address
		{
			get
			{
				Init();
				return _externalChannelIEC104Address ?? (_externalChannelIEC104Address =
				           TypesManager.Instance.GetPropertyType("SelbeLia.ExternalChannel.IEC104Address"));
			}
		}

		/// <summary>
		///  Тип переменной во внешних источниках
		/// </summary>
		public static PropertyType ExternalChannelValueType
		{
			get
			{
				Init();
				// The backing field name differs from the property name; this field holds
				// ValueType.
				return _externalChannelModbusType ?? (_externalChannelModbusType =
				           TypesManager.Instance.GetPropertyType("SelbeLia.ExternalChannel.ValueType"));
			}
		}

        /// <summary>
        /// Список настроек системы
        /// </summary>
        public class SystemSetting
        {
            /// <summary>
            /// Ид настройки
            /// </summary>
            public const string SettingId = "SettingId";
            /// <summary>
            /// Категория настройки
            /// </summary>
            public const string SettingCategory = "SettingCategory";
            /// <summary>
            /// Признак хранения измененных настроек в конфигурационном файле или в памяти
            /// </summary>
            public const string StoreInConfig = "StoreInConfig";
        }
	}
}
