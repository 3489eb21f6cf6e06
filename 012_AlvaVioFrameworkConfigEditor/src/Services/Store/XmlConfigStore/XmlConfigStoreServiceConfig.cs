namespace AlvaVio.Framework.ConfigEditor.Services.Store.XmlConfigStore
{
    using AlvaVio.Framework.Core.Services;
    using AlvaVio.Framework.Core.Services.Store;

    /// <summary>
    /// Represents configuration section in XmlConfigStoreServiceConfig format.
    /// </summary>
    public class XmlConfigStoreServiceConfig : StoreServiceConfig
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlConfigStoreServiceConfig"/> class.
        /// </summary>
        public XmlConfigStoreServiceConfig()
        {
        }
	}
}
