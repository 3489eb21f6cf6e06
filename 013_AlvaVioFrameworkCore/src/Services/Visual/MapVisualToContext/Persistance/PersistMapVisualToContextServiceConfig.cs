/*
 * Holds the XML form of the map-visual-to-context service settings. The three type references are
 * stored as name strings. RestoreObject runs the base restore first, then resolves each non-empty
 * name through TypesManager into the live MapVisualToContextServiceConfig. A null or empty name
 * leaves that target field unchanged.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace AlvaVio.Framework.Core.Services.Visual.MapVisualToContext.Persistance
{
    [XmlRoot("MapVisualToContext")]
    public class PersistMapVisualToContextServiceConfig : PersistServiceBaseConfig
    {
        [DisplayName("Тип элемента")]
        [RefProperty(TypeKind.Item)]
        public string ItemType { get; set; }

        [DisplayName("Тип родительского визуального элемента")]
        [RefProperty(TypeKind.Visual)]
        public string ParentVisualType { get; set; }

        [DisplayName("Тип другого родительского визуального элемента")]
        [RefProperty(TypeKind.Visual)]
        public string OtherParentVisualType { get; set; }

        public override void RestoreObject(Object obj, object context)
        {
            base.RestoreObject(obj, context);

            // This direct cast throws InvalidCastException when obj is any other config type.
            var Config = (MapVisualToContextServiceConfig) obj;
            if (!String.IsNullOrEmpty(ItemType))
            {
                Config.ItemType = TypesManager.Instance.GetItemType(ItemType);
            }
            if (!String.IsNullOrEmpty(ParentVisualType))
            {
                // Both parent names resolve as visual types, while ItemType resolves as an item
                // type, matching their RefProperty kinds.
                Config.ParentVisualType = TypesManager.Instance.GetVisualType(ParentVisualType);
            }
            if (!String.IsNullOrEmpty(OtherParentVisualType))
            {
                Config.OtherParentVisualType = TypesManager.Instance.GetVisualType(OtherParentVisualType);
            }
        }
    }
}
