/*
 * Holds the XML form of the library reference settings. RestoreObject runs the base restore first
 * and then copies the project type and the allowed type replacements onto a
 * LibraryReferenceServiceConfig.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using SelbeLia.Scheme.Services;
using System.Xml.Serialization;

namespace AlvaVio.Framework.DbStore.Services.Item.Library.Persistance
{
    [XmlRoot(ElementName = "LibraryReferenceService")]
    public class PersistLibraryReferenceServiceConfig : PersistServiceBaseConfig
    {
        public string LibraryProjectType;

        /// <summary>
        /// XmlSerializer writes each array entry as its own AllowedTypeReplace element, with no
        /// wrapping element.
        /// </summary>
        [XmlElement(ElementName = "AllowedTypeReplace")]
        public string[] AllowedTypeReplaces;

        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            // obj must be a LibraryReferenceServiceConfig, or this cast throws
            // InvalidCastException.
            LibraryReferenceServiceConfig libRefConfig =
                (LibraryReferenceServiceConfig)obj;
            // A missing or empty type name leaves the target's LibraryProjectType as it was.
            if (!string.IsNullOrEmpty(this.LibraryProjectType))
            {
                libRefConfig.LibraryProjectType = (ProjectType)TypesManager.Instance.TryGetType(TypeKind.Project,
                    this.LibraryProjectType);
            }
            if (AllowedTypeReplaces != null)
            {
                // Names are added to the target's existing AllowedTypeReplaces, and nothing there
                // is cleared first.
                foreach (string type in AllowedTypeReplaces)
                {
                    libRefConfig.AllowedTypeReplaces.Add(type);
                }
            }
        }
    }

}
