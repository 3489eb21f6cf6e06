namespace AlvaVio.Framework.Core.Services.Item.ScaleType
{
    using AlvaVio.Framework.Core.Services.Base;
    using AlvaVio.Library.Persistence;
    using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

    /// <summary>
    /// Конфигурация <see cref="ScaleTypeService" />: узел свойств шкалы и узел локальных настроек.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistScaleTypeServiceConfig))]
    public class ScaleTypeServiceConfig : ItemServiceConfig
    {
        public ItemXPath ScaleTypeItemPath;

        public ItemXPath ScaleSettingsLocalPath;

        public ItemXPath ArchiveTemplateSettingsLocalPath;
    }
}
