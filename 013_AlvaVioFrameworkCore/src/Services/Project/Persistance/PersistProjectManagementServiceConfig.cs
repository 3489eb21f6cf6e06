using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace AlvaVio.Framework.Core.Services.Project.Persistance
{
	/// <summary>
	/// Конфигурация управления проектом в XML типов
	/// </summary>
	[XmlRoot("ProjectManagementService")]
	public class PersistProjectManagementServiceConfig : PersistServiceBaseConfig
	{
		/// <summary>
		/// Тип корневого элемента проекта
		/// </summary>
		[XmlAttribute]
		public string RootItemType;

		/// <summary>
		/// Тип хранилища по умолчанию
		/// </summary>
		[XmlAttribute]
		public string DefaultStore;

		[XmlElement("InitCommand")]
		public PersistItemServiceCommand[] InitCommands;

		[XmlElement("SupportedFeature")]
		public string[] SupportedFeatures;

		public override void RestoreObject(object obj, object context)
		{
			base.RestoreObject(obj, context);
			var config = (ProjectManagementServiceConfig)obj;
			if (!string.IsNullOrEmpty(RootItemType))
				config.RootItemType = TypesManager.Instance.GetItemType(RootItemType);
			if (!string.IsNullOrEmpty(DefaultStore))
				config.DefaultStore = TypesManager.Instance.GetStoreType(DefaultStore);
			if (InitCommands != null)
				config.InitCommands = InitCommands.Select(command => command.CreateObject()).ToArray();
			if (SupportedFeatures != null)
				config.SupportedFeatures = SupportedFeatures;
		}
	}

	/// <summary>
	/// Команда сервиса элемента проекта: &lt;InitCommand ItemPath="..." ServiceType="..." CommandName="..." CommandParameter="..."/&gt;
	/// </summary>
	public class PersistItemServiceCommand
	{
		[XmlAttribute]
		public string ItemPath;

		[XmlAttribute]
		public string ServiceType;

		[XmlAttribute]
		public string CommandName;

		[XmlAttribute]
		public string CommandParameter;

		public ItemServiceCommand CreateObject()
		{
			return new ItemServiceCommand
			{
				ItemPath = string.IsNullOrEmpty(ItemPath) ? null : ItemXPath.Parse(ItemPath),
				ServiceType = TypesManager.Instance.ResolveType(ServiceType),
				CommandName = CommandName,
				CommandParameter = CommandParameter
			};
		}
	}
}
