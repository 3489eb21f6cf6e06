/*
 * Settings for one MapVisualToContextService rule: the item type it maps and up to two parent
 * visual types it applies under, persisted as XML through PersistMapVisualToContextServiceConfig.
 */
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.Services.Visual.MapVisualToContext.Persistance;
namespace AlvaVio.Framework.Core.Services.Visual
{
    [SerializationType(SerializationType.Xml, typeof(PersistMapVisualToContextServiceConfig))]
    public class MapVisualToContextServiceConfig : ServiceBaseConfig
    { 
        public ItemType ItemType;
        public VisualType ParentVisualType;
        public VisualType OtherParentVisualType;
    }
}
