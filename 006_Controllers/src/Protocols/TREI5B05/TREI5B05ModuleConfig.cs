using System.Collections.Generic;
using FB;
using Controllers.Configuration;
using Controllers.ModuleTypes;
using Controllers.Protocols.TREI5B05;
using SelbeLia.Hlp;
using System;
using System.IO;

/*
ТР ЕИ.753328.35 РУ

Структура конфигурации выглядит это так.
   {
     0x0001,                              //номер версии формата параметров конфигурации модуля
     Count1,                              //<номер версии, количество секций>
     //{<размер и id секции>,<параметры>} - каждая секция в индивидуальных скобках
     {
      0x0000,                             //<размер и id первой секции>
{
      NumRq,                              //количество записей Тип операции (чтение/запись) и список пинов
      {
      <Длина записи в байтах>,            //такое же значение размещается в первом байте той записи, которой дается имя
      <Тип операции>,
<Тип пина>,
<Указатель на начало списка привязок пинов модуля к адресам данных на линии>, 
      <Количество пинов>,                 <Индекс пина>,[<Индекс пина>.<Индекс пина>…]<…>
      },
      …
}
     },                                   //<номер версии, количество секций>
        ...
     Count2                               //<номер версии, количество секций>
     {
      0x0001,                             //<размер и id секции – порядковый номер чтения>                 
      {
      NumRq,                              //количество записей Тип операции (чтение/запись) и список пинов
      {
      <Длина записи в байтах>,            //такое же значение размещается в первом байте той записи, которой дается имя
      <Тип операции>, 
<Тип пина>,
<Указатель на начало списка привязок пинов модуля к адресам данных на линии>,
      <Количество пинов>,                 <Индекс пина>,[<Индекс пина>.<Индекс пина>…]<…>
      },
      …
      }
      }
   }

Длина конфигурационных данных (байт)
    2 + 1 + 1 + 2 + 2 + 2 + 1 + М +... + 2 + 1 + 1 + 2 + 2 + 2 + 1 + М +...+ N×( 2 + 1 + 1 + 2 + 2 + 2 + 1 + М +...)

Длина конфигурационных данных (байт, при количестве секций (секторов) = 1)
    2 + 1 + 1 + 2 + 2 + 2 + 1 + М +... 

 */

namespace Controllers.Protocols.TREI5B05
{
	/// <summary>
	/// конфигурация модуля TREI5B05
	/// </summary>
	public class TREI5B05ModuleConfig : SimpleModuleConfig
	{
		#region Constants

		/// <summary>
		/// Property ids are read through GetPropertyValue on the module instance and its pins.
		/// </summary>
		public const int PropertyDeviceAddress = 2;
		public const int PropertyMaxAddressDelta = 3;
		public const int PropertyMaxParamsInRequests = 5;
		public const int PinPropertyParamAddress = 10;
		public const int PinPropertyParamValueType = 11;
		public const int PinPropertyParamType = 12;
		public const int MaxParamsInRequests = 125;

		#endregion // Constants

		#region Subclasses

		/// <summary>
		/// описание пина модуля TREI5B05
		/// </summary>
		private class TREI5B05PinDef
		{
			public short FBIndex;
            public TREI5B05RequestType RequestType;
			public TREI5B05ValueType ValueType;
			public int Address;
		}

		/// <summary>
		/// описание запроса
		/// </summary>
		public class TREI5B05Request
		{
            public TREI5B05RequestType RequestType;
			public TREI5B05ValueType ValueType;
			public int StartAddress;
			public List<short> FBIndexes;
		}

        /// <summary>
        /// тип запроса TREI5B05
        /// </summary>
        public enum TREI5B05RequestType : byte
        {
            ReadValue = 1,
            WriteValue = 2
        }

        #endregion // Subclasses

        #region Constructors

        /// <summary>
		/// создание экземпляра конфигурации
		/// </summary>
		public TREI5B05ModuleConfig()
		{ }

		/// <summary>
		/// создание экземпляра конфигурации TREI5TB05
		/// </summary>
		/// <param name="task">задача чтения значений</param>
		/// <param name="instance">экземпляр модуля контроллера TREI5B05</param>
		public TREI5B05ModuleConfig(TaskConfig task, TREI5B05ModuleInstance instance) : base(task, instance)
		{
			Address = instance.GetPropertyValue<ushort>(PropertyDeviceAddress);
			List<TREI5B05PinDef> writePins = new List<TREI5B05PinDef>();
			List<TREI5B05PinDef> readPins = new List<TREI5B05PinDef>();
			// A pin's FB index is its position among the pins that have a template, in MapIDtoItem
			// order. It is assigned before sorting, so sorting does not change it.
			short globalId = 0;
			foreach (ItemDef def in instance.HostObject.MapIDtoItem.Values)
			{
				PinDef pinDef = def as PinDef;
				if (pinDef == null || pinDef.TemplateID == 0)
					continue;

				TREI5B05ValueType valueType = TREI5B05ValueTypeConvertor.FromType(pinDef.ValueType);
				TREI5B05PinDef pinDefExt = new TREI5B05PinDef { FBIndex = globalId++, ValueType = valueType, RequestType = GetTREI5B05RequestType(pinDef.Type, valueType) };

                pinDefExt.Address = instance.GetPropertyValue<int>(PinPropertyParamAddress, pinDef.ID);
					
				// In pins are written to the device; every other pin type is read.
				if (pinDef.Type == PinType.Pin)
					writePins.Add(pinDefExt);
				else
					readPins.Add(pinDefExt);
			}

			// Requests are sorted by request type, then by address. Subtracting byte and int
			// values gives the sign; address differences that exceed the int range would overflow.
			Comparison<TREI5B05PinDef> comparison = delegate(TREI5B05PinDef x, TREI5B05PinDef y)
			{
			    if (x.RequestType != y.RequestType)
			        return x.RequestType - y.RequestType;
			    return x.Address - y.Address;
			};

		    writePins.Sort(comparison);
			readPins.Sort(comparison);

			// Each pin becomes its own request with a single FB index, so no addresses are merged.
			WriteRequests = writePins.ConvertAll<TREI5B05Request>(def => new TREI5B05Request
			{
                RequestType = GetTREI5B05RequestType(PinType.Pin, def.ValueType),
			    ValueType = def.ValueType,
			    StartAddress = def.Address,
			    FBIndexes = new List<short>(new[] { def.FBIndex })
			});
			ReadRequests = readPins.ConvertAll<TREI5B05Request>(def => new TREI5B05Request
			{
			    RequestType = GetTREI5B05RequestType(PinType.Pout, def.ValueType),
                ValueType = def.ValueType,
			    StartAddress = def.Address,
			    FBIndexes = new List<short>(new[] { def.FBIndex })
			});
		}

        /// <summary>
        /// The value type is not used; only the pin direction decides the request type. Any
        /// direction other than In or Out throws.
        /// </summary>
        public static TREI5B05RequestType GetTREI5B05RequestType(PinType pinType, TREI5B05ValueType type)
        {
            switch (pinType)
            {
                case PinType.Pin: return TREI5B05RequestType.WriteValue;
                case PinType.Pout: return TREI5B05RequestType.ReadValue;
                default: throw new System.InvalidOperationException();
            }
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// список запросов на чтение входов устройства
        /// </summary>
        public List<TREI5B05Request> ReadRequests { get; set; }

        /// <summary>
        /// список запросов на запись выходов устройства
        /// </summary>
        public List<TREI5B05Request> WriteRequests { get; set; }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// формирование бинарных конфигурационных данных модуля
        /// </summary>
        public override void WriteExtraBinaryConfig(BinaryWriter w)
		{
            w.Write((short)1); // версия
		    // The section count is written as 0 even though two request blocks follow.
		    w.Write((short) 0); // количество секций

			// Write requests go before read requests, and the device sees the blocks in this
			// order.
			WriteRequestsBlock(w, WriteRequests);
			WriteRequestsBlock(w, ReadRequests);
		}

		private void WriteRequestsBlock(BinaryWriter w, List<TREI5B05Request> requests)
		{
			// A 2-byte size placeholder is written here and filled in once the records are known.
			int pos1 = (int)w.BaseStream.Position;
			w.Write((short)0);
			w.Write((short)requests.Count);

			// формирование записей в буфере 
			foreach (var request in requests)
			{
				// A record is 2 size bytes, 1 type byte, 1 value-type byte, 2 address bytes, 1
				// count byte, then 2 bytes per index. So one pin gives 7 + 2 = 9 bytes.
				w.Write((short) (7 + 2*request.FBIndexes.Count)); // размер записи
                w.Write((byte)request.RequestType); // тип команды
				w.Write((byte)request.ValueType);  // тип значения в пинах
                // Addresses are cut to 16 bits, and the count is cut to a byte, so 256 indexes
                // would be written as 0.
                w.Write((ushort)request.StartAddress); // адрес регистра для записи
				w.Write((byte) request.FBIndexes.Count); // количество пинов
			    foreach (short s in request.FBIndexes)
			    {
			        w.Write(s); // индексы пинов
			    }
			}

            int pos2 = (int)w.BaseStream.Position;
            w.Seek(pos1, SeekOrigin.Begin);
            // The size covers the size field itself. For example, an empty list gives 4: the size
            // and the count.
            w.Write((short)(pos2 - pos1));
            w.Seek(pos2, SeekOrigin.Begin);
        }

        #endregion // Methods

    }

}
