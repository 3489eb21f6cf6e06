/*
 * XML form of the library service config. Each AllowedExternalLinkType element holds a link type
 * name, and each Replacement element holds type names as attributes. RestoreObject runs the base
 * restore, then resolves the names through TypesManager.Instance into the runtime config. An array
 * missing from the XML leaves the config's field as it was. In CreateObject only NewType is
 * optional: a missing attribute yields null, while SourceType and LibraryType are always looked
 * up.
 */
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Item.LibraryManagement.Persistance
{
    /// <summary>
    /// Сохраняемые параметры сервиса LibraryManagementService.
    /// </summary>
    [XmlRoot("LibraryManagementService")]
    public class PersistLibraryManagementServiceConfig : PersistItemServiceConfig
    {
        [XmlElement("AllowedExternalLinkType")]
        public string[] AllowedExternalLinkTypes;
        [XmlElement("Replacement")]
        public PersistMoveToLibraryReplacement[] Replacements;

        /// <summary>
        /// obj must be a LibraryManagementServiceConfig; the cast throws otherwise.
        /// </summary>
        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            LibraryManagementServiceConfig config = (LibraryManagementServiceConfig)obj;
            if (AllowedExternalLinkTypes != null)
                config.AllowedExternalLinkTypes = AllowedExternalLinkTypes.Select(s => TypesManager.Instance.GetLinkType(s)).ToArray();
            if (Replacements != null)
                config.Replacements = Replacements.Select(replacement => replacement.CreateObject()).ToArray();
        }
    }

    public class PersistMoveToLibraryReplacement
    {
        [XmlAttribute]
        public string SourceType;
        [XmlAttribute]
        public string NewType;
        [XmlAttribute]
        public string LibraryType;

        public LibraryManagementServiceConfig.Replacement CreateObject()
        {
            return new LibraryManagementServiceConfig.Replacement
                {
                    SourceType = TypesManager.Instance.GetItemType(SourceType),
                    NewType = NewType != null ? TypesManager.Instance.GetItemType(NewType) : null,
                    LibraryType = TypesManager.Instance.GetItemType(LibraryType),
                };
        }
    }
}
