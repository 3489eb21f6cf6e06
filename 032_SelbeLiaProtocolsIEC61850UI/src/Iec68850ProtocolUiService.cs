/*
 * Builds an editor for one IEC 61850 protocol object by creating a client control, initializing
 * its view model with the protocol, and returning the control inside a ControlShell typed as
 * IDisposable.
 */
using System;
using System.ComponentModel;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using SelbeLia.Protocols.IEC61850.Client.Common;
using SelbeLia.Protocols.IEC61850.Client.DT.Settings;
using SelbeLia.Protocols.IEC61850.Client.DT.ViewModels;
using SelbeLia.Protocols.IEC61850.UI.Client.DT.Controls;
using SelbeLia.Protocols.OpcHda.UI;

namespace SelbeLia.Protocols.IEC61850.UI
{
    /// <summary>
    /// Registers the class as the IIec68850ProtocolUiService implementation, with
    /// Iec68850ProtocolUiServiceConfig as its configuration type.
    /// </summary>
    [ServiceRegisterType(typeof(IIec68850ProtocolUiService))]
    [DisplayName("Сервис работы с IEC68850 протоколом")]
    [ServiceDefinition(typeof(Iec68850ProtocolUiServiceConfig))]
    public class Iec68850ProtocolUiService : ProjectService, IIec68850ProtocolUiService
    {
        /// <summary>
        /// Возвращает объект настройки протокола iec68850
        /// </summary>
        /// <param name="iec61850Protocol">IEC61850 protocol.</param>
        /// <returns>Object for configuration iec68850 protocol</returns>
        public IDisposable GetEditor(Iec61850 iec61850Protocol)
        {
            var cc = new Iec68850ClientControl();
            var dc = (Iec61850EditorControlViewModel)(cc).DataContext;
            dc.Init(iec61850Protocol);
            // The caller gets the shell, not the control, so disposing it runs only the empty
            // ControlShell.Dispose and never the inner control's Dispose.
            return new ControlShell { Content = cc };
        }
    }
}
