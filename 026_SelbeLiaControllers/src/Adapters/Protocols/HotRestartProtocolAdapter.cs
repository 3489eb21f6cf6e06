/*
 * Hot restart adapter for one controller. When the configuration is built, it sets the data save
 * and data actuality timeouts and an optional restart store place, then adds a hot restart task.
 */
using System;
using Controllers.Ports;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Library;
using SelbeLia.Controllers.Adapters.Protocols;
using SelbeLia.Controllers.Services.ConfigurationService;
using Controllers.Configuration;
using Controllers.Configuration.ExtraBlockConfig;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Common;

namespace SelbeLia.Controllers.Adapters.Protocols
{
    /// <summary>
	/// Протокол горячего перезапуска работает в пределах одного контроллера.
    /// </summary>
    [HbmProperty]
    public class HotRestartProtocolAdapter : ProtocolInstance, IInstanceAdapter
    {
        /// <summary>
        /// Backing fields for the properties below; the timeout is written to the configuration in
        /// whole seconds.
        /// </summary>
        private TimeSpan _dataActualityTimeout;
        private string _restartStorePlace;

        public ItemInstance HostItem { get; set; }

        public HotRestartProtocolAdapter() : base((global::Controllers.Ports.Protocol)null)
        {
        }

        public HotRestartProtocolAdapter(global::Controllers.Ports.Protocol protocol) : base(protocol)
        {
        }

        public void CreateConfig(ControllerConfiguration config)
        {
            int iPeriod = HostItem.GetPropertyValue<int>(SchemeProperties.TaskPeriod);
            // Task period in ms becomes seconds with a floor of one second: 0 stays 0, 500 gives
            // 1, and 2500 gives 2 by integer division.
            config.Instance.DataSaveTimeout =(ushort)(iPeriod == 0 ? 0 : Math.Max(1000, iPeriod) / 1000);
            // The cast drops fractions, e.g. 2.7 s is stored as 2.
            config.Instance.DataActualityTimeout = (uint)DataActualityTimeout.TotalSeconds;

            // The store place is written only when set, so an empty value leaves the extra block
            // without it.
            if (!string.IsNullOrEmpty(RestartStorePlace))
                config.ExtraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.RestartStorePlace, RestartStorePlace);

            // Added last, once the instance fields it is given have been set.
            config.Tasks.Add(new HotRestartTask(config.Instance, config));
        }

        public void UpdateItemInProject()
        {
            throw new NotImplementedException();
        }

        public string RestartStorePlace
        {
            get { return _restartStorePlace; }
            set { _restartStorePlace = value; }
        }

        public TimeSpan DataActualityTimeout
        {
            get { return _dataActualityTimeout; }
            set { _dataActualityTimeout = value; }
        }
    }
}
