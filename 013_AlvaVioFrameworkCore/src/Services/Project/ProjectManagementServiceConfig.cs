/*
 * Holds the XML-serialized settings of the project management service, with persistence delegated
 * to PersistProjectManagementServiceConfig. Each ItemServiceCommand names an item path, a service
 * type, a command name and a string parameter.
 */
namespace AlvaVio.Framework.Core.Services.Project {
    using global::System;
    using global::System.Collections.Generic;

    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Types;
    using AlvaVio.Framework.Core.Services.Base;
    using AlvaVio.Framework.Core.Services.Project.Persistance;
    using AlvaVio.Library.Persistence;

    /// <summary>
    /// Serialization goes through the persist type named here, so fields added to this class must
    /// also be mapped there.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistProjectManagementServiceConfig))]
    public class ProjectManagementServiceConfig : ServiceBaseConfig {
        public ItemType RootItemType;
        public StoreType DefaultStore;
        public ItemServiceCommand[] InitCommands;
        public string[] SupportedFeatures;
    }

    public class ItemServiceCommand {
        public ItemXPath ItemPath;
        public Type ServiceType;
        public string CommandName;
        public string CommandParameter;
    }
}
