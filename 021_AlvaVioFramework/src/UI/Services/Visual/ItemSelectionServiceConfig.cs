/*
 * Holds the selection service's runtime settings and the XML form they are loaded from. The
 * persisted class stores booleans, enums and two strings as attributes. RestoreObject first runs
 * the base restore, then copies the values onto an ItemSelectionServiceConfig. The two strings
 * become typed values: RedirectPath is parsed with ItemXPath.Parse, and RubberType is looked up
 * through TypesManager. Empty strings leave the runtime properties unset.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace AlvaVio.Framework.UI.Services.Visual
{
	using Core.DataModel.Types;
	using Core.Services.Base;
    using Library.Persistence;
    using AlvaVio.Framework.UI.Adorners;
    using System.Windows;

    /// <summary>
	///     Конфигурация сервиса.
	/// </summary> 
    [SerializationType(SerializationType.Xml, (typeof(PersistItemSelectionServiceConfig)))]
	public class ItemSelectionServiceConfig : ServiceBaseConfig
	{

        /// <summary>
        /// Every flag defaults to false, and RubberMode to its enum's zero value, unless restored
        /// from XML.
        /// </summary>
        public bool DenySelect = false;
        public bool MultiHover = false;
        public bool DenySelectRoot = false;
        public bool MultiSelect = false;
        public RubberModes RubberMode;
        public bool RubberSelectOnlyRootContext = false;
        public bool SkipCheckChilds = false;

        /// <summary>
        /// Stays null when no redirect path is configured.
        /// </summary>
        public ItemXPath RedirectPath { get; set; }

        /// <summary>
        /// Stays null unless a type name is given. RubberSelectType is only copied when this type
        /// is set.
        /// </summary>
        public ItemType RubberType { get; set; }
        public RubberSelectType RubberSelectType { get; set; }
    }

	/// <summary>
	///     Конфигурация сервиса из xml.
	/// </summary>
	[XmlRoot("ItemSelectionService")]
	public class PersistItemSelectionServiceConfig : Core.Services.Base.Persistance.PersistServiceBaseConfig
	{
		[DisplayName("Множественная подстветка")]
		[XmlAttribute]
		public bool MultiHover { get; set; }

		[DisplayName("Множественное выделение")]
		[XmlAttribute]
		public bool MultiSelect { get; set; }

        [DisplayName("XPath для перенаправления мыши другому узлу")]
        [XmlAttribute]
        public string RedirectPath { get; set; }


        // Доступные для выделения типы узлов. 

        [DisplayName("Типы узлов, которые можно выбирать через Rubber")]
        [XmlAttribute]
        public string RubberType { get; set; }


        [DisplayName("Запрет выделения")]
        [XmlAttribute]
        public bool DenySelect { get; set; }

        [DisplayName("Запрет выделения корня")]
        [XmlAttribute]
        public bool DenySelectRoot { get; set; }


        [DisplayName("Тип выделения")]
        [XmlAttribute]
        public RubberSelectType RubberSelectType { get; set; }


        [DisplayName("Выделять только непосредственных детей редактора")]
        [XmlAttribute]
        public bool RubberSelectOnlyRootContext { get; set; }

        [DisplayName("Выделение прямоугольником разрешено")]
        [XmlAttribute]
        public RubberModes RubberMode { get; set; }

        /// <summary>
        /// Данный флаг пропускает сравнение типов детей. 
        /// </summary>
        [DisplayName("Проверять принадлежность детей к одному уровню выделения")]
        [XmlAttribute]
        public bool SkipCheckChilds { get; set; }

        /// <summary>
        /// The cast throws if obj is not an ItemSelectionServiceConfig.
        /// </summary>
        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);

            var component = (ItemSelectionServiceConfig)obj;

            component.MultiHover = MultiHover;
            component.MultiSelect = MultiSelect;
            component.DenySelect = DenySelect;
            component.RubberMode = RubberMode;
            component.RubberSelectOnlyRootContext = RubberSelectOnlyRootContext;
            component.DenySelectRoot = DenySelectRoot;
            component.SkipCheckChilds = SkipCheckChilds;

            // An empty or missing attribute skips parsing instead of passing an empty path to
            // ItemXPath.Parse.
            if (!string.IsNullOrEmpty(RedirectPath))
                component.RedirectPath = ItemXPath.Parse(RedirectPath);

            // RubberSelectType is applied only together with RubberType. Without a type name it
            // keeps its default even if the XML sets it.
            if (!string.IsNullOrEmpty(RubberType))
            {
                component.RubberType = TypesManager.Instance.GetItemType(RubberType);
                component.RubberSelectType = RubberSelectType;
            }
        }
	}
}
