/*
 * CommandContext bundles the service that owns a command, the command and its parameter, all set
 * once by its constructor. ItemCommandsPresenterServiceConfig carries the presenter's merged
 * commands and a DenyDrop flag, and is stored as XML through
 * PersistItemCommandsPresenterServiceConfig.
 */
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Persistance;

namespace AlvaVio.Framework.Core.Services.Item.Commands
{
    public class CommandContext
    {
        public ServiceBase Owner;
        public Command Command;
        public object CommandParameter;

        public CommandContext(ServiceBase owner, Command command, object param)
        {
            Owner = owner;
            Command = command;
            CommandParameter = param;
        }
    }

    /// <summary>
    /// Параметры сервиса ItemCommandsPresenter.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistItemCommandsPresenterServiceConfig))]
    public class ItemCommandsPresenterServiceConfig : ServiceBaseConfig
    {
        public MergedCommand[] MergedCommands { get; set; }

        public bool DenyDrop { get; set; }
    }
}
