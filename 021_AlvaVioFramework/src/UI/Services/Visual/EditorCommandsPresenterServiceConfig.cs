using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Конфигурация сервиса команд редактора; полей сверх базовой конфигурации нет.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistEditorCommandsPresenterServiceConfig))]
    public class EditorCommandsPresenterServiceConfig : ItemServiceConfig
    {
    }

    [XmlRoot("EditorCommandsPresenterService")]
    public class PersistEditorCommandsPresenterServiceConfig : PersistServiceBaseConfig
    {
    }
}
