using System;
using System.Collections.Generic;
using System.IO;
using AlvaVio.Library;
using System.Xml.Serialization;
using AlvaVio.Library.Interop;

namespace FB.TreeStruct.Properties.Config
{
	/// <summary>Конфигурация пин-свойства.</summary>
	public class PropertyConfig
	{
        /// <summary>Фиксированные идентификаторы пинов.</summary>
        public enum PinFixedID
        {
            /// <summary>Первый пин.</summary>
            FirstPin = 1
        }

		/// <summary>Идентификатор свойства.</summary>
		[XmlAttribute]
		public int PropID;

		/// <summary>Категория свойства.</summary>
		[XmlAttribute]
		public PropertyCategory Category;

		/// <summary>Имя свойства.</summary>
		[XmlAttribute]
		public string Name;

		/// <summary>Тип свойства.</summary>
		[XmlIgnore]
		[XmlAttribute]
        public System.Runtime.InteropServices.VarEnum PropertyType;

		/// <summary>Конфигурируемые значения свойства.</summary>
		[XmlElement("Value")]
        public string[] XmlValues;

        [XmlIgnore]
		public object[] Values;

		/// <summary>Создает экземпляр класса PropertyConfig.</summary>
		public PropertyConfig()
		{
		}

		/// <summary>Создает экземпляр класса PropertyConfig.</summary>
		/// <param name="category">Категория свойства.</param>
		/// <param name="propID">Идентификатор свойства.</param>
		/// <param name="value">Установленное значение свойства.</param>
		public PropertyConfig(PropertyCategory category, int propID, object value)
		{
			Category = category;
			PropID = propID;

			// An array value becomes one entry per element; any other value becomes a single
			// entry.
			var valueAsArray = value as Array;

			if (valueAsArray != null)
			{
                XmlValues = new string[valueAsArray.Length];
				Values = new object[valueAsArray.Length];
				for (int idx = 0; idx < valueAsArray.Length; idx++)
				{
					object element = valueAsArray.GetValue(idx);
					Values[idx] = element;
					XmlValues[idx] = element != null ? element.ToString() : null;
					// The type comes from the first element, or from a later one while it is still
					// unset, so a leading null element does not leave the type empty.
					if (idx == 0 || PropertyType == 0)
					{
						if (element != null)
							PropertyType = COM.GetVarTypeFromType(element.GetType(), true);
					}
				}
			}
			else
			{
                // A null scalar value throws here.
                XmlValues = new string[] { value.ToString() };
				var type = value.GetType();

				// Enums are stored as their underlying integer type, both in PropertyType and in
				// Values.
				if (type.IsEnum)
				{
					PropertyType = COM.GetVarTypeFromType(Enum.GetUnderlyingType(type), true);
					Values = new object[] { ConversionUtils.Convert(value, Enum.GetUnderlyingType(type)) };
				}
				else
				{
					PropertyType = COM.GetVarTypeFromType(type, true);
					Values = new[] { value };
				}
			}

			// A generated name such as "SysProperties id = 3" is used, since no property name is
			// available here.
			Name = string.Format("{0} id = {1}", Category, PropID);
		}

		/// <summary>Создает экземпляр класса PropertyConfig.</summary>
		/// <param name="property">Свойство.</param>
		public PropertyConfig(PropertyInstance property, int pinCount = 0)
		{
			PropID = property.PropID;
			Name = property.Name;
			PropertyType = property.PropertyType.IsEnum ? COM.GetVarTypeFromType(Enum.GetUnderlyingType(property.PropertyType), true) : COM.GetVarTypeFromType(property.PropertyType, true);
			Category = property.Category;

			if (property is PinPropertyInstance)
			{
                XmlValues = new string[pinCount];
                Values = new object[pinCount];
                for (int index = 0; index < pinCount; index++)
                {
                    // Pins are numbered from FirstPin onward; pinCount 3 reads pins 1, 2 and 3.
                    // With the default pinCount 0 a pin property gets no values.
                    int pinID = ((int)PinFixedID.FirstPin) + index;
                    Values[index] = ((PinPropertyInstance)property)[pinID];
                    // A null value for a pin throws here.
                    XmlValues[index] = Values[index].ToString();
                }
			}
			else
			{
                XmlValues = new string[] { property.Value.ToString() };
			    Values = new[] { property.Value };
			}
		}

		/// <summary>Создает экземпляр класса PropertyConfig.</summary>
		/// <param name="property">Свойство.</param>
		/// <param name="pinIDs">Идентификаторы пинов.</param>
		public PropertyConfig(PinPropertyInstance property, int[] pinIDs)
		{
			PropID = property.PropID;
			Name = property.Name;

			Type type;

			if (property.PropertyType.IsEnum)
			{
				type = Enum.GetUnderlyingType(property.PropertyType);
			}
			else
			{
				type = property.PropertyType;
			}

		    PropertyType = COM.GetVarTypeFromType(type, true);
			Category = property.Category;

            XmlValues = new string[pinIDs.Length];
            Values = new object[pinIDs.Length];
			for (int i = 0; i < pinIDs.Length; i++)
			{
				// Each pin value is converted to the underlying type, so enum values are stored as
				// integers that match PropertyType.
				Values[i] = ConversionUtils.Convert(property[pinIDs[i]], type);
                XmlValues[i] = Values[i].ToString();
			}
		}

		#region Config IO (Binary)

		/// <summary>Записывает свойство в двоичном виде.</summary>
		/// <param name="writerHlp">Помощник записи.</param>
		/// <param name="writer">Запсывающий двоичные данные.</param>
		public void WriteBinary(BinaryWriterHlp writerHlp, BinaryWriter writer)
		{
			// The length placeholder is written first and patched once the size is known; the cast
			// limits positions to the int range.
			int posBefore = (int)writer.BaseStream.Position;

			writer.Write(0); // Длина данных.
			// Block layout: int length, byte group 16, byte base type, ushort category, int
			// PropID, int value count, then the values.
			writer.Write((byte)16); // Базовая группа
			writer.Write((byte)PropertyType); // Базовый тип.
			writer.Write((ushort)Category); // Категория свойства.
			writer.Write(PropID); // Идентификаторы свойства.
			writer.Write(Values.Length); // Кол-во значений.

			writerHlp.Write(writer, (object)Values, null, true);

		    var posAfter = (int)writer.BaseStream.Position;

            writer.Seek(posBefore, SeekOrigin.Begin); // Перейти в начало чтобы записать длину данных.
			// The stored length counts the whole block, the length field itself included.
			writer.Write(posAfter - posBefore); // Длина данных.
            writer.Seek(posAfter, SeekOrigin.Begin); // Вернуться в конец блока записанных данных.
		}

		/// <summary>
		/// Записывает свойства из списка в двоичном формате.
		/// </summary>
		/// <param name="writerHlp">Помощник записи.</param>
		/// <param name="writer">Запсывающий двоичные данные.</param>
		/// <param name="properties">Свойства для записи.</param>
		public static void WriteBinary(BinaryWriterHlp writerHlp, BinaryWriter writer, IList<PropertyConfig> properties)
		{
		    if (properties == null)
		    {
                // A null list is written as the marker 8 followed by a zero length; an empty list
                // instead gets a length field and a count of 0.
                writer.Write(8); // Тип блока.
                writer.Write(0); // Длина данных (пустая).
		    }
		    else
		    {
                var posBefore = (int)writer.BaseStream.Position;

                // Block layout: int total length (this field included), int property count, then
                // the property blocks one after another.
                writer.Write(0); // Длина данных.
                writer.Write(properties.Count); // Записать кол-во свойств.

                foreach (var propertyConfig in properties)
                {
                    propertyConfig.WriteBinary(writerHlp, writer);
                }

                var posAfter = (int)writer.BaseStream.Position;
			    writer.Seek(posBefore, SeekOrigin.Begin); // Перейти в начало чтобы записать длину данных.
                writer.Write(posAfter - posBefore); // Длина данных.
                writer.Seek(posAfter, SeekOrigin.Begin); // Вернуться в конец блока записанных данных.
		    }
		}
		#endregion

		#region Config IO (XML)

		/// <summary>Записывает/востанавливает тип свойства в XML.</summary>
		public string PropertyTypeXml
		{
			get
			{
				return LocalizedEnumConverter.GetDisplayValue(typeof(System.Runtime.InteropServices.VarEnum), PropertyType);
			}
			set
			{
				// The value is only written to XML; it is never read back, and any attempt to set
				// it throws.
				throw new InvalidOperationException();
			}
		}
		#endregion
	}
}
