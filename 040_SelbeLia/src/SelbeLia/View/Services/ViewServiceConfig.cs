/*
 * Declares a view service configuration that inherits all its settings from ItemServiceConfig and
 * is tagged for Xml serialization through PersistViewServiceConfig.
 */
using AlvaVio.Framework.UI.Services.Visual.Document;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.Services.Item;


namespace SelbeLia.View.Services
{
    [SerializationTypeAttribute(SerializationType.Xml, typeof(PersistViewServiceConfig))]
    public class ViewServiceConfig : ItemServiceConfig
    {
        /// <summary>
        /// Only runs the base constructor, so a new instance starts with the base class defaults.
        /// </summary>
        public ViewServiceConfig()
            :base()
            {

            }

    }
}
