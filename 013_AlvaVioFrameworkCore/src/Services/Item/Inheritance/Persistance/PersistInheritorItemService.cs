/*
 * XML-serializable configuration for the inheritance service, stored as plain strings and turned
 * into typed runtime objects on load. RestoreObject fills an InheritorItemServiceConfig by
 * resolving link and item type names through TypesManager.Instance and parsing text flags. Each
 * field is copied only when its XML value is present, so an absent value leaves the runtime
 * object's own value, such as the default true of InheritProperties. Transitive ancestors are
 * built one by one through PersistTransitiveAncestorType.CreateObject.
 */
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item.Persistance;

namespace AlvaVio.Framework.Core.Services.Item.Inheritance.Persistance
{
	[XmlRoot("InheritorItemService")]
	public class PersistInheritorItemServiceConfig : PersistItemServiceConfig
	{
		/// <summary>
		/// Отношение наследования
		/// </summary>
		[DisplayName("Отношение наследования")]
		[RefProperty(TypeKind.Link)]
		public string LinkToAncestor { get; set; }

		/// <summary>
		/// Типы шаблонов, для которых обрабатывается наследование
		/// </summary>
		[DisplayName("Типы элементов шаблонов")]
		[RefProperty(TypeKind.Item)]
		[XmlElement("AncestorType")]
		public global::System.Collections.Generic.List<string> AncestorTypes { get; set; }

		/// <summary>
		/// Типы шаблонов, для которых обрабатывается наследование
		/// </summary>
		[DisplayName("Типы элементов шаблонов")]
		[XmlElement("TransitiveAncestorType")]
		public global::System.Collections.Generic.List<PersistTransitiveAncestorType> TransitiveAncestorTypes { get; set; }

		/// <summary>
		/// Наследуется ли подэлеемнтный состав родительского шаблона
		/// </summary>
		[DisplayName("Наследовать подэлементы")]
		public string InheritChildItems { get; set; }

		/// <summary>
		/// Наследуется ли свойство
		/// </summary>
		[DisplayName("Наследовать свойства")]
		public string InheritProperties { get; set; }

		/// <summary>
		/// можно ли удалить наследование
		/// </summary>
		[DisplayName("Можно очищать наследование")]
		public string CanClearInheritance { get; set; }

		public override void RestoreObject(object obj, object context)
		{
			// The base restore runs first. obj must be an InheritorItemServiceConfig, or the cast
			// below throws InvalidCastException.
			base.RestoreObject(obj, context);
			var persistConfig = (InheritorItemServiceConfig)obj;
			if (!string.IsNullOrEmpty(LinkToAncestor))
			{
				var linkType = TypesManager.Instance.GetLinkType(LinkToAncestor);
				// A name that resolves to CommonLinks.Null is stored as null, so
				// InheritorItemServiceConfig.StaticInit skips all link and inheritor registration
				// for this type.
				persistConfig.LinkToAncestor = ReferenceEquals(linkType, CommonLinks.Null) ? null : linkType;
			}
			// An empty list is treated like a missing one and leaves AncestorTypes null.
			// StaticInit then uses the inheritor type itself, whereas an empty array would
			// register the inheritor with no ancestor at all.
			if (AncestorTypes != null && AncestorTypes.Count > 0)
			{
				persistConfig.AncestorTypes = AncestorTypes.Select(s => TypesManager.Instance.GetItemType(s)).ToArray();
			}
			if (TransitiveAncestorTypes != null && TransitiveAncestorTypes.Count > 0)
			{
				persistConfig.TransitiveAncestorTypes = TransitiveAncestorTypes.Select(t => t.CreateObject()).ToArray();
			}
			if (!string.IsNullOrEmpty(InheritChildItems))
			{
				// The text is parsed as a provider of bool values rather than as a fixed bool.
				persistConfig.InheritChildItems = ItemValueProvider.Parse(InheritChildItems, typeof(bool), null);
			}
			if (!string.IsNullOrEmpty(CanClearInheritance))
			{
				// bool.Parse accepts only "true" or "false" in any letter case, with surrounding
				// spaces allowed. Any other text, such as "1", throws FormatException.
				persistConfig.CanClearInheritance = bool.Parse(CanClearInheritance);
			}
			if (!string.IsNullOrEmpty(InheritProperties))
			{
				persistConfig.InheritProperties = bool.Parse(InheritProperties);
			}
		}
	}

	public class PersistInheritorReplacement
	{
		[XmlAttribute]
		public string AncestorType;
		[XmlAttribute]
		public string InheritorType;
	}

	public class PersistTransitiveAncestorType
	{
		[XmlAttribute]
		public string AncestorType;

		[XmlAttribute]
		public string TransitiveAncestorPath;

		/// <summary>
		/// The ancestor type is resolved first because the transitive path is parsed relative to
		/// that type.
		/// </summary>
		public InheritorItemServiceConfig.TransitiveAncestorType CreateObject()
		{
			var ancestorType = TypesManager.Instance.GetItemType(AncestorType);
			return new InheritorItemServiceConfig.TransitiveAncestorType
			{
				AncestorType = ancestorType,
				TransitiveAncestorPath = ItemXPath.Parse(TransitiveAncestorPath, ancestorType)
			};
		}
	}
}
