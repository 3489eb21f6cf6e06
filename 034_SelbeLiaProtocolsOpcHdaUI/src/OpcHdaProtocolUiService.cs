/*
 * A project service that builds the OPC HDA UI pieces for a given protocol instance. SelectServer
 * opens a server search window whose view model is initialised with the protocol. GetEditor
 * returns an editor whose tree check events write back into the project through that protocol. The
 * service is registered as IOpcHdaProtocolUiService and configured by
 * OpcHdaProtocolUiServiceConfig.
 */
#region using
using System;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Library.Windows;
using SelbeLia.Protocols.OpcHda.Client.DT.Settings;
using SelbeLia.Protocols.OpcHda.UI.Client.DT.Windows;
using SelbeLia.Protocols.OpcHda.Client.Common;
using SelbeLia.Protocols.OpcHda.Client.DT.ViewModels;
using SelbeLia.Protocols.OpcHda.UI.Client.DT.Controls;
using AlvaVio.Framework.Core.Services;
using System.ComponentModel;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Library.Persistence;
using System.Xml.Serialization;
using SelbeLia.Protocols.OpcHda.UI.Persistance;
#endregion

namespace SelbeLia.Protocols.OpcHda.UI
{
    [DisplayName("Сервис работы с OpcHda протоколом")]
    [ServiceRegisterType(typeof(IOpcHdaProtocolUiService))]
    [ServiceDefinition(typeof(OpcHdaProtocolUiServiceConfig))]
    public class OpcHdaProtocolUiService : ProjectService, IOpcHdaProtocolUiService
    {

        #region Implementation of IOpcHdaProtocolUiService

        /// <summary>
        /// The view model must be initialised before the window is created, and the window is then
        /// opened through the project's IUIService.
        /// </summary>
        public void SelectServer(OpcHda.Client.Common.OpcHda opcDaProtocol)
        {
            var control = new SelectOpcServerControl();

            ((SelectServerControlViewModel)control.DataContext).Init(opcDaProtocol);

            var wind = new SelectOpcServerWindow(control);

            ProjectInstance.GetService<IUIService>().OpenWindow(wind, true, null, null, false);
        }

        public IDisposable GetEditor(OpcHda.Client.Common.OpcHda opcDaProtocol)
        {
            var control = new OpcHdaClientControl();
            var viewModel = ((OpcHdaEditorControlViewModel)control.DataContext);
            // Init takes an object array; here the protocol comes first and the second slot is
            // null.
            viewModel.Init(new object[]{ opcDaProtocol ,null });
            // On each check, the whole current TreeItems collection is passed to
            // InsertIntoProject, not only the item that changed. Likewise, each uncheck passes the
            // whole Trees collection to DeleteFromProject.
            control.Checked += (sender, e) => opcDaProtocol.InsertIntoProject(viewModel.CheckedTreeViewControl.TreeItems);
            control.Uncheked += (sender, e) => opcDaProtocol.DeleteFromProject(viewModel.CheckedTreeViewControl.Trees);
            // The caller receives the shell, with the editor held as its Content.
            var controlShell = new ControlShell { Content = control };
            return controlShell;
        }

        #endregion
    }
}
