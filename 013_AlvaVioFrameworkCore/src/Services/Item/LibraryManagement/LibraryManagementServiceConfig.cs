/*
 * Holds the library service settings: link types whose external targets may be kept, and per-type
 * Replacements. FindReplacement returns the first entry whose SourceType the given type Is, so
 * array order decides between overlapping entries. With no array or no match it returns null.
 */
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Item.LibraryManagement
{
    /// <summary>
    /// Параметры сервиса LibraryManagementService.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(Persistance.PersistLibraryManagementServiceConfig))]
    public class LibraryManagementServiceConfig : ItemServiceConfig
    {
        public class Replacement
        {
            public ItemType SourceType;
            /// <summary>
            /// A null NewType makes MoveToLibrary replace the source item instead of retyping it.
            /// </summary>
            public ItemType NewType;
            public ItemType LibraryType;
        }


        public LinkType[] AllowedExternalLinkTypes;
        public Replacement[] Replacements;


        public Replacement FindReplacement(ItemType sourceType)
        {
            if (Replacements != null)
            {
                Replacement rep = Replacements.FirstOrDefault(replacement => sourceType.Is(replacement.SourceType));
                if (rep != null)
                    return rep;
            }
            return null;
        }
    }
}
