using System.Xml.Serialization;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Конфигурация сервиса команд редактора кода; полей сверх конфигурации сервиса команд редактора нет.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistCodeEditorCommandsPresenterServiceConfig))]
    public class CodeEditorCommandsPresenterServiceConfig : EditorCommandsPresenterServiceConfig
    {
    }

    [XmlRoot("CodeEditorCommandsPresenterService")]
    public class PersistCodeEditorCommandsPresenterServiceConfig : PersistEditorCommandsPresenterServiceConfig
    {
    }
}
