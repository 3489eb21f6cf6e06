/*
 * Builds the "Help" submenu for a visual element and opens the help topic a user picks from it.
 * GetSubcommands asks HelpHelper.AddTopics to collect topic keys for the current item, then turns
 * each key into a "Help" command whose parameter is that key. When the user runs one,
 * ExecuteCommand hands the key back to HelpHelper.ShowHelp. GetTopicDisplayName picks the menu
 * text for each key. Only the "Help" command name is handled; every other command falls through to
 * VisualService.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services
{
    [DisplayName("Сервис справки")]
    [ServiceDefinition(typeof(HelpServiceConfig))]
    public class HelpService : VisualService, IDisposable
    {
        /// <summary>
        /// Resolves menu text for a topic key. An explicit name wins; otherwise five HelpHelper
        /// dictionaries are tried in fixed order, and the first hit is used.
        /// </summary>
        public static string GetTopicDisplayName(string topic, string name)
        {
            if (name != null) return name;
            // The lookup order matters when a key appears in several dictionaries: a display name
            // is preferred over a full name, reference name, type name and finally HelpTopicsLast.
            if (HelpHelper.HelpTopicsDisplayName.TryGetValue(topic, out name)) return name;
            if (HelpHelper.HelpTopicsFullName.TryGetValue(topic, out name)) return name;
            if (HelpHelper.HelpTopicsRefName.TryGetValue(topic, out name)) return name;
            if (HelpHelper.HelpTopicsTypeName.TryGetValue(topic, out name)) return name;
            if (HelpHelper.HelpTopicsLast.TryGetValue(topic, out name)) return name;
            // For example, topic "X" with a null name that no dictionary knows yields "нет темы:
            // X", so the menu entry still appears with a visible marker.
            return "нет темы: " + topic;
        }

        public override Command[] GetSubcommands(Command command)
        {
            try
            {
                string commandName = command.CommandName;
                // Any other command name skips this block and reaches the base implementation.
                if (commandName == "Help")
                {
                    var handBookCommands = new List<Command>();

                    var handBookHashTable = new Dictionary<string, string>();

                    // With no visual instance or no item attached, the loop is skipped and an
                    // empty array is returned, not the base result.
                    if (VisualInstance?.ItemInstance != null)
                    {
                        var collection = new[] { VisualInstance };
                        var selectionItems = new SelectionCollection();
                        selectionItems.Add(VisualInstance.ItemInstance);
                        // The dictionary is filled by AddTopics with topic keys and optional
                        // names; a null value means no explicit name was supplied and
                        // GetTopicDisplayName must look one up.
                        HelpHelper.AddTopics(collection, selectionItems, handBookHashTable, null, null, true);
                        foreach (KeyValuePair<string, string> info in handBookHashTable)
                        {
                            string displayName = GetTopicDisplayName(info.Key, info.Value);

                            // Every subcommand reuses the "Help" name, so ExecuteCommand tells
                            // them apart only by CommandParameter, which carries the topic key.
                            var subCommand = new Command()
                            {
                                CommandName = "Help",
                                CommandParameter = info.Key,
                                DisplayName = displayName,
                                CommandType = CommandType.Command,
                            };

                            handBookCommands.Add(subCommand);
                        }
                    }
                    return handBookCommands.ToArray();
                }

            }
            catch (Exception ex)
            {
                // A failure while collecting topics is logged, and control falls to the base
                // implementation instead of propagating.
                TimedTrace.WriteException(false, ex);
            }
            return base.GetSubcommands(command);
        }
        public override object ExecuteCommand(string command, object commandParameter)
        {
            // A null parameter means no topic was chosen, so the command reports false and nothing
            // opens.
            if (command == "Help" && commandParameter != null)
            {
                // Only the topic key string is passed; the first argument is always null here.
                HelpHelper.ShowHelp(null, new List<string>() { commandParameter.ToString() });
                return true;
            }
            return false;
        }
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            //если команда справки - то её можно выполнить всегда
            if (command == "Help") return true;
            return false;
        }
        public void Dispose()
        {
        }
    }
}
