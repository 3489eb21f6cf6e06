/*
 * Supplies two helpers used by the view's main half: a platform lookup that forwards to the
 * controller manager service, and a summary of changed function-block configs and hot-restart pins
 * shown in textBoxConfChanges.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AlvaVio.Framework.UI;
using AlvaVio.Library.Gui;
using SelbeLia.Common;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using SelbeLia.Controllers.RT.UI.Services.ControllerPageService.Vm;
using Controllers.ControllerTypes;
using Controllers.Properties;
using Controllers.RT;
using Controllers.RT.Commands;
using Controllers.Configuration.RTConfig;
using SelbeLia.Controllers.Services.ConfigurationService;

namespace SelbeLia.Controllers.RT.UI.Services.ControllerPageService.View
{
    public partial class ControllerPageView : IDisposable
    {
        private string GetControllerPlatform(ControllerDriver driver)
        {
            return _controllerManagerService.GetControllerPlatform(driver);
        }

        /// <summary>
        /// Example: 3 changed FB configs and 0 pins give only the FB count. With no changes the
        /// fixed no-changes text is shown, and the box is disabled by comparing its text with that
        /// same literal.
        /// </summary>
        void UpdateConfigChanges()
        {
            if (!ManagerExists())
                return;
            string text = "";
            var ns = Manager.ChangedFBConfigs.Length;
            var ps = Manager.ChangedHotrestartPins.Length;
            if (ns > 0)
            {
                text += "Изменено ФБ: " + ns;
            }
            if (ps > 0)
            {
                if (text != "") text += "; ";
                text += "Изменено параметров: " + ps;
            }
            if (text == "")
                text = "Нет изменений";
            textBoxConfChanges.Text = text;
            textBoxConfChanges.IsEnabled = (text != "Нет изменений");
        }
    }
}
