/*
 * Extends the item service configuration with a list of PersistService entries and binds the type
 * to PersistItemModeServiceConfig for XML persistence.
 */
namespace AlvaVio.Framework.Designer.UI.Services
{
    using AlvaVio.Framework.Core;
    using AlvaVio.Framework.Core.Services.Item;
    using AlvaVio.Framework.Designer.UI.Services.Persistance;
    using AlvaVio.Framework.UI.Services.Visual;
    using AlvaVio.Library.Persistence;
    using System.Collections.Generic;
    using System.ComponentModel;

    [SerializationType(SerializationType.Xml, typeof(PersistItemModeServiceConfig))]
    public class ItemModeServiceConfig : ItemServiceConfig
    {
        /// <summary>
        /// Nothing in this class creates the list, so it stays null until a caller assigns it.
        /// </summary>
        public List<PersistService> RTServices;
    }
}
