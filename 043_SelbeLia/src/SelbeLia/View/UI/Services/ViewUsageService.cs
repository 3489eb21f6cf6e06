/*
 * Routes the "Edit" command to a LineEditorService looked up from this service's visual instance,
 * and passes every other command to the base VisualService. CanExecuteCommand asks that editor
 * service whether editing is possible, and ExecuteCommand performs the edit. Both methods repeat
 * the same lookup on each call, so nothing is cached between them.
 */
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Library.IO;

using SelbeLia.Scheme;
using System.Windows.Controls;

using System.ComponentModel.Design;

using SelbeLia.View.UI;
using SelbeLia.View;
using SelbeLia.View.Model;

namespace SelbeLia.View.UI.Services
{
    /// <summary>
    /// The ServiceDefinition attribute ties this service to ViewUsageServiceConfig.
    /// </summary>
    [DisplayName("Сервис использования окна")]
    [ServiceDefinition(typeof(ViewUsageServiceConfig))]
    public class ViewUsageService : VisualService
    {
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            if (command == "Edit")
            {
                LineEditorService leds = ((InstanceBase)this.VisualInstance).FindService<LineEditorService>(true);
                // With no editor service on the instance, Edit is reported as unavailable rather
                // than failing.
                if (leds == null)
                    return false;
                return leds.CanEdit();
            }
            return base.CanExecuteCommand(command, commandParameter);

        }

        public override object ExecuteCommand(string command, object commandParameter)
        {
            if (command == "Edit")
            {
                LineEditorService leds = ((InstanceBase)this.VisualInstance).FindService<LineEditorService>(true);
                // Returns false boxed as the result object when no editor exists, and true once
                // Edit has run.
                if (leds == null)
                    return false;
                leds.Edit();
                return true;
            }
            return base.ExecuteCommand(command, commandParameter);
        }
    }
}
