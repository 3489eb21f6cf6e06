/*
 * Bundles a command with the service that runs it, its parameter, an item selection and an
 * execution type, and drops those references on disposal.
 */
using System;

using AlvaVio.Library.Services;
using AlvaVio.Framework.Core.Services.Base;

namespace AlvaVio.Framework.Core.Services.Item.Commands
{
    public class ItemCommandWrap : IDisposable
    {
        public Command Command;
        public ServiceBase Executor;
        public Object CommandParameter;
        public AlvaVio.Framework.Core.DataModel.Instances.ItemInstance[] Selection;
        /// <summary>
        /// The constructor always overwrites this default, while Selection stays null until
        /// assigned separately.
        /// </summary>
        public CommandExecuteType CommandType = CommandExecuteType.Selection;

        public ItemCommandWrap(ServiceBase executor, Command command, Object param, CommandExecuteType commandType)
        {
            Command = command;
            CommandParameter= param;
            CommandType = commandType;
            Executor = executor;
        }

        /// <summary>
        /// Clears only these three references; Selection and CommandType keep their values.
        /// </summary>
        public void Dispose()
        {
            Command = null;
            Executor = null;
            CommandParameter = null;
        }
    }
}
