/*
 * Holds the clipboard service's persisted settings, serialized to XML under a ClipboardService
 * root element.
 */
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.Persistance
{
    [XmlRoot("ClipboardService")]
    public class PersistClipboardServiceConfig : PersistServiceBaseConfig
    {
    }
}
