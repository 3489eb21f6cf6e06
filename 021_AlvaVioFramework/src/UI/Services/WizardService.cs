/*
 * Opens wizard windows listed in the service configuration. GetSubcommands expands the open-wizard
 * command into one subcommand per configured wizard, each carrying its WizardConfig as the
 * parameter. ExecuteCommand creates that wizard's type through ObjectFactory and shows it as a
 * modal dialog.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Services.Persistance;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Library.Persistence;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using MessageBox = AlvaVio.Library.Forms.MessageBox;

namespace AlvaVio.Framework.UI.Services
{
    #region Config

    [SerializationType(SerializationType.Xml, typeof(PersistWizardServiceConfig))]
    public class WizardServiceConfig : ItemServiceConfig
    {
        /// <summary>
        /// Read by GetSubcommands, so it must be set before the open-wizard command is expanded.
        /// </summary>
        public List<WizardConfig> Wizards
        {
            get; set;
        }
    }

    #endregion

    #region Service

    [DisplayName("Сервис визардов")]
    [Description("Сервис визардов элемента")]
    [ServiceDefinition(typeof(WizardServiceConfig))]
    [ServiceRegisterTypeAttribute(typeof(WizardService))]
    public class WizardService : Core.Services.Item.ItemService
    {
        public override object ExecuteCommand(string command, object commandParameter)
        {
            if (command == "WizardService.OpenWizard")
            {
                // Returns false when the parameter is not a WizardConfig, has no Type, or creates
                // an object that is not a Window. It returns true only after a dialog has been
                // shown and closed.
                WizardConfig config = commandParameter as WizardConfig;
                if (config == null)
                    return false;

                if (config.Type == null)
                    return false;

                if (!CanOpenWizard(commandParameter))
                    return false;

                var wizard = ObjectFactory.CreateInstance(config.Type) as Window;
                if (wizard == null)
                    return false;

                // ShowDialog blocks here until the wizard window closes.
                wizard.ShowDialog();

                return true;
            }
            return base.ExecuteCommand(command, commandParameter);
        }

        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            if (command == "WizardService.OpenWizard")
                return CanOpenWizard(commandParameter);
            return base.CanExecuteCommand(command, commandParameter);
        }

        private bool CanOpenWizard(object commandParameter)
        {
            // Accepts every parameter, so the command reports itself available even for a null
            // parameter. The checks in ExecuteCommand still reject bad ones.
            return true;
        }

        public override Command[] GetSubcommands(Command command)
        {
            string commandName = command.CommandName;
            if (commandName == "WizardService.OpenWizard")
            {
                List<Command> list = new List<Command>();
                // ServiceConfig must be a WizardServiceConfig or this cast throws. All the
                // subcommands share one command name and differ only in parameter and display
                // name.
                foreach (WizardConfig config in ((WizardServiceConfig)ServiceConfig).Wizards)
                {
                    list.Add(new Command()
                    {
                        CommandName = "WizardService.OpenWizard",
                        CommandParameter = config,
                        DisplayName = config.DisplayName
                    });
                }
                return list.ToArray();
            }
            return base.GetSubcommands(command);
        }
    }

    #endregion

}
