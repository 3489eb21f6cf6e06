using System.Xml.Serialization;
using AlvaVio.Framework.Designer.UI.Services;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Конфигурация сервиса контекстного меню редактора кода; полей сверх конфигурации контекстного меню нет.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistCodeEditorContextMenuServiceConfig))]
    public class CodeEditorContextMenuServiceConfig : ContextMenuServiceConfig
    {
    }

    [XmlRoot("CodeEditorContextMenuService")]
    public class PersistCodeEditorContextMenuServiceConfig : PersistContextMenuServiceConfig
    {
    }
}
