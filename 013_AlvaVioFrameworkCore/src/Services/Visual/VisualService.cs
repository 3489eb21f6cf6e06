/*
 * Base for visual services: it exposes the service instance as a VisualInstance and shares a
 * helper that raises PropertyChanged except during library refresh. Its config is persisted as
 * PersistVisualServiceConfig.
 */
using System.ComponentModel;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.Services.Item.Persistance;

namespace AlvaVio.Framework.Core.Services.Visual
{
    [ServiceDefinition(typeof(VisualServiceConfig))]
    public class VisualService : ServiceBase
    {
        public VisualInstance VisualInstance
        {
            // Direct cast: throws InvalidCastException if Instance is not a VisualInstance.
            get { return ((VisualInstance)Instance); }
        }

        public static void NotifyPropertyChanged(object sender, string property,PropertyChangedEventHandler handler)
        {
            // While libraries are refreshing, listeners get no change events.
            if (CommonSettings.IsLibrariesRefreshing)
                return;

            if (handler != null)
                handler(sender, new PropertyChangedEventArgs(property));
        }
    }

    [SerializationType(SerializationType.Xml, typeof(PersistVisualServiceConfig))]
    public class VisualServiceConfig : ServiceBaseConfig
    {
    }
}
