/*
 * Registers a project service that builds the editor view for a controller page. GetEditor takes
 * the host item from the given adapter, resolves the controller manager and controller
 * configuration services from that item, and passes them, this service and the project instance to
 * a new ControllerPageView, which it returns as an IDisposable. IsProgramUpdateSupported reports a
 * fixed value. The config type has no settings of its own and is serialized as XML through
 * PersistControllerPageServiceConfig.
 */
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Library.Persistence;
using SelbeLia.Controllers.Adapters;
using SelbeLia.Controllers.Adapters.ControllerPage;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using SelbeLia.Controllers.RT.UI.Services.ControllerPageService.Persistance;
using SelbeLia.Controllers.RT.UI.Services.ControllerPageService.View;
using SelbeLia.Controllers.Services.ConfigurationService;
using System;

namespace SelbeLia.Controllers.RT.UI.Services.ControllerPageService
{
    [System.ComponentModel.DisplayName("Сервис работы окном управления узлом")]
    [ServiceRegisterType(typeof(IControllerPageService))]
    [ServiceDefinition(typeof(ControllerPageServiceConfig))]
    public class ControllerPageService : ProjectService, IControllerPageService, global::Controllers.ControllerTypes.IControllerPageServiceInfo
    {

        /// <summary>
        /// Returns true unconditionally; no project or item state is consulted.
        /// </summary>
        public bool IsProgramUpdateSupported
        {
            get { return true; }
        }

        #region Public methods

        /// <summary>
        /// Returned as IDisposable, so whoever requests the editor is responsible for disposing the
        /// view when the page closes.
        /// </summary>
        public IDisposable GetEditor(IInstanceAdapter controllerPageAdapter)
        {
            var controllerPageInstance = controllerPageAdapter;
            // Both services are resolved from the page's host item rather than from the project,
            // so each editor is bound to the services of its own node.
            var controllerManagerService = controllerPageInstance.HostItem.GetService<ControllerManagerService>();
            var controllerSettingsService = controllerPageInstance.HostItem.GetService<ControllerConfigurationService>();

            return new ControllerPageView(controllerManagerService, this, controllerSettingsService, ProjectInstance, 
                
                controllerPageInstance.HostItem);
        }

        #endregion Public methods
    }


    /// <summary>
    /// The XML serialization attribute maps this config to PersistControllerPageServiceConfig when
    /// it is saved or loaded.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistControllerPageServiceConfig))]
    public class ControllerPageServiceConfig : ItemServiceConfig
    {
        public ControllerPageServiceConfig()
        {
           
        }
    }
}
