/*
 * Builds XML-serializable descriptions of external access channels and the project items they map
 * to. ExtChannel reads one channel's task parameters, looks up its bound variable and its
 * description item in the project, and attaches an ItemDef only when ItemDef.IsValid accepts the
 * variable. ItemDef records the item's id, its .NET and ST type names, its type hash and its task
 * index. The parameterless constructors let XmlSerializer create the objects when reading.
 */
namespace SelbeLia.Controllers.Adapters.ChannelsMaps
{
	public class ItemDef
	{
		[System.Xml.Serialization.XmlAttribute]
		public int TaskNumber;
		[System.Xml.Serialization.XmlAttribute]
		public long ItemID;
		[System.Xml.Serialization.XmlAttribute]
		public uint TypeHash;

		[System.Xml.Serialization.XmlAttribute]
		public string Path;
		[System.Xml.Serialization.XmlAttribute]
		public string NetValueType;
		[System.Xml.Serialization.XmlAttribute]
		public string STValueType;


		/// <summary>
		/// Конструктор по умолчанию для десериализации
		/// </summary>
		public ItemDef(){}

		/// <summary>
		/// Returns false when the item has no ValueTypeService. The building constructor reads that
		/// service, so callers test this first.
		/// </summary>
		public static bool IsValid(AlvaVio.Framework.Core.DataModel.Instances.ItemInstance item)
		{
			var instance = item.GetService<Scheme.Services.ValueType.ValueTypeService>();
			if (instance == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Конструктор для построения ItemDef
		/// </summary>
		/// <param name="item">Конечный элемент переменной</param>
		/// <param name="config">Конфигурация контроллера</param>
		public ItemDef(AlvaVio.Framework.Core.DataModel.Instances.ItemInstance item, Services.ConfigurationService.ControllerConfiguration config)
		{
			ItemID = item.Id;
			var service = item.GetService<Scheme.Services.ValueType.ValueTypeService>();
			var type = service.NetValueType;
			NetValueType = type.Name;
			STValueType = service.ValueTypeString;
			var stType = service.DataType;
			// With no ST data type, the hash falls back to that of the elementary STRING type.
			TypeHash = stType?.TypeHash ?? TranslatorST.DataTypes.ElementaryType.STRING.TypeHash;
			var itemParams = config.GetItemDef(item, null, stType, null, false);
			// TaskNumber keeps its default 0 when no item parameters are found or their TaskIndex
			// is negative, such as -1.
			if (itemParams != null && itemParams.TaskIndex >= 0)
				TaskNumber = itemParams.TaskIndex;
		}
	}

	public class ExtChannel
	{
		[System.Xml.Serialization.XmlAttribute]
		public string Name;
		[System.Xml.Serialization.XmlAttribute]
		public int Address;
		[System.Xml.Serialization.XmlAttribute]
		public string AccessType;
		[System.Xml.Serialization.XmlAttribute]
		public string Description;

		public ItemDef ItemDef;

		/// <summary>
		/// Конструктор по умолчанию для десериализации
		/// </summary>
		public ExtChannel(){}

		/// <summary>
		/// Конструктор для построения Channel на основе свойств канала modbus master
		/// </summary>
		/// <param name="item">Свойства канала</param>
		/// <param name="config">Конфигурация контроллера</param>
		public ExtChannel(global::Controllers.Configuration.ExtAccessTaskParams item, Services.ConfigurationService.ControllerConfiguration config)
		{
			Name = item.ident;
			Address = item.MBAddress;
			AccessType = item.EnableWrite ? "ReadWrite" : "Read";
			var valType = global::Controllers.Protocols.ModbusMaster.ModbusValueTypeConvertor.ToType(item.MBType);

			var mscadaProj = config.ProjectInstance;
			var varItem = mscadaProj.ItemById(item.idMSpin.ItemID);
			if (varItem != null && ItemDef.IsValid(varItem))
			{
                this.ItemDef = new ItemDef(varItem, config);
			}

			var descrItem = mscadaProj.ItemById(item.ExtAccessID);
			if(descrItem!=null)
            {
				// Description stays null when no item matches ExtAccessID, and becomes an empty
				// string when the item has no comment.
				this.Description = descrItem.GetPropertyValue<string>(AlvaVio.Framework.Core.Common.CommonProperties.Comment) ?? "";
				// CR and LF each become a space, so "a\r\nb" turns into "a  b" with two spaces.
				this.Description = this.Description.Replace('\n', ' ').Replace('\r', ' ');
			}
		}
	}
}
