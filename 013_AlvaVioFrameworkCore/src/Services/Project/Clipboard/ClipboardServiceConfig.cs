/*
 * Clipboard service settings with nothing beyond ServiceBaseConfig, persisted as XML through
 * PersistClipboardServiceConfig.
 */
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Project.Clipboard.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard
{
    [SerializationType(SerializationType.Xml, typeof(PersistClipboardServiceConfig))]
    public class ClipboardServiceConfig : ServiceBaseConfig
    {
    }
}
