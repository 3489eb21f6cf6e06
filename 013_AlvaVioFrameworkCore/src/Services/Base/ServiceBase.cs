using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.Commands;


namespace AlvaVio.Framework.Core.Services.Base
{
    /// <summary>
    /// Класс, который предоставляет поведение типовому объекту, и для которого есть экземпляр. Фактически реализует функцию контроллера экземпляра.
    /// </summary>
    [ServiceDefinition(typeof(ServiceBaseConfig))]
    public class ServiceBase
    {
        /// <summary>
        /// Экземпляр типового объекта, для которого служит данный класс
        /// </summary>
        protected InstanceBase _instance;

        private ServiceBaseConfig _serviceConfig;

        public bool Disposing;

        public bool Disposed;

        /// <summary>
        /// Экземпляр типового объекта, для которого создается класс
        /// </summary>
        [Browsable(false)]
        public InstanceBase Instance
        {
            get { return _instance; }
            set
            {
                // Order is: the before hook, then the field is set, then OnSetInstance and
                // OnInstanceAttached run with the new value.
                BeforeInstanceAttached();
                _instance = value;

                OnSetInstance(value);
                OnInstanceAttached();
            }
        }

        /// <summary>
        /// Вызывается после установки экземпляра
        /// </summary>
        protected virtual void OnInstanceAttached()
        {

        }

        /// <summary>
        /// Вызывается после установки экземпляра
        /// </summary>
        protected virtual void OnSetInstance(InstanceBase value)
        {

        }


        /// <summary>
        /// Вызывается перед установкой экземпляра
        /// </summary>
        protected virtual void BeforeInstanceAttached()
        {

        }

        private List<Command> _allCommands;

        /// <summary>
        /// Все команды, подключенные для объекта. Включает команды из объекта и классов сервисов объекта
        /// </summary>
        [Browsable(false)]
        public IEnumerable<Command> AllCommands
        {
            get
            {
                // Rebuilt and cloned on every read; changes made to commands from an earlier read
                // are not kept.
                _allCommands = CombineTypeCommands();
                return _allCommands;
            }
        }

        /// <summary>
        /// Доступные команды с учетом условий выполнения
        /// </summary>
        [Browsable(false)]
        public virtual IEnumerable<Command> Commands
        {
            get
            {
                // Hides commands that CanExecuteCommand rejects and sorts by Order; commands left
                // with the default int.MaxValue come last.
                return
                    AllCommands.Where(command => this.CanExecuteCommand(command.CommandName, command.CommandParameter))
                        .OrderBy(c => c.Order);
            }
        }

        /// <summary>
        /// Конфигурация сервиса для типового объекта
        /// </summary>
        [Browsable(false)]
        public ServiceBaseConfig ServiceConfig
        {
            get { return _serviceConfig; }
            set { _serviceConfig = value; }
        }

        /// <summary>
        /// Получить подкоманды для определенной команды
        /// </summary>
        /// <param name="command">команда для получения подкоманд</param>
        /// <returns>Подкоманды</returns>
        public virtual Command[] GetSubcommands(Command command)
        {
            return new Command[] { };
        }

        /// <summary>
        /// Выполняет определенную команду
        /// </summary>
        /// <param name="command">Имя команды</param>
        /// <param name="commandParameter">Параметр команды</param>
        /// <returns>Объект экземпляра выполнения команды</returns>
        public virtual T ExecuteCommand<T>(string command, object commandParameter, bool canBeNull)
        {
            // Runs through the presenter service rather than the overload below.
            object result = ItemCommandsPresenterService.ExecuteCommand(this, command, commandParameter);
            if (result == null)
            {
                // A null result is allowed only when canBeNull is set; otherwise it throws.
                if (canBeNull)
                    return (T)result;
                else
                    throw new Exception($"Был вернут недопустимый результат Null команды {command} с параметром {commandParameter}");
            }
            if (!(result is T))
                throw new Exception($"Желаемый тип результата {typeof(T).Name} команды {command} с параметром {commandParameter} не соответствует действительному {result.GetType().Name}");
            return (T)result;
        }

        /// <summary>
        /// Выполняет определенную команду
        /// </summary>
        /// <param name="command">Имя команды</param>
        /// <param name="commandParameter">Параметр команды</param>
        /// <returns>Объект экземпляра выполнения команды</returns>
        public virtual object ExecuteCommand(string command, object commandParameter)
        {
            return null;
        }

        /// <summary>
        /// Определяет, можно ли выполнить определенную команду
        /// </summary> 
        /// <param name="command">Имя команды</param>
        /// <param name="commandParameter">Параметр команды</param>
        /// <returns>Можно ли выполнить команду</returns>
        public virtual bool CanExecuteCommand(string command, object commandParameter)
        {
            return true;
        }

        /// <summary>
        /// Найти команду по имени
        /// </summary>
        /// <param name="Name">имя команды</param>
        /// <returns>объект команды</returns>
        public virtual Command FindCommand(string Name)
        {
            // First looks for a top-level command with the name, then searches inside submenus. A
            // top-level name therefore wins over one nested deeper.
            IEnumerable<Command> coms = AllCommands;
            foreach (Command com in coms)
            {
                Command found = com.FindCommand(Name, false);
                if (found != null) return found;
            }
            foreach (Command com in coms)
            {
                Command found = com.FindCommand(Name, true);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Содержит ли данный набор команд команду с определенным именем (в том числе в подкомандах)
        /// </summary>
        /// <param name="coms">набор команд</param>
        /// <param name="name">имя команды</param>
        /// <returns>true, если команда с таким именем найдена. Иначе false</returns>
        public static bool HasCommand(IEnumerable<Command> coms, string name)
        {
            if (coms == null || String.IsNullOrEmpty(name))
                return false;

            // Checks the given level first, then searches each command's subcommands recursively,
            // which may build lazily created submenus.
            Command command = coms.Where(c => c.CommandName == name).FirstOrDefault();
            if (command != null)
                return true;

            foreach (var com in coms)
                if (HasCommand(com.SubCommands, name))
                    return true;

            return false;
        }

        /// <summary>
        /// Объединяет команды из данного класса и из классов всех родительских объктов данного типового объекта
        /// </summary>
        /// <returns>список команд, объединенных из данного типового объекта и из всех родительских объктов </returns>
        protected virtual List<Command> CombineTypeCommands()
        {
            var all = new List<Command>();
            // Goes from the instance's own type up through its base types, so the commands of the
            // most derived type are kept first.
            for (TypeBase typeBase = _instance.TypeBase; typeBase != null; typeBase = typeBase.BaseType)
            {
                // Takes the config this service class has on each type; types without one add
                // nothing.
                ServiceBaseConfig cfg = (ServiceBaseConfig)typeBase.GetServiceDef(GetType())?.ServiceConfig;
                var commands = cfg?.Commands;

                if (commands != null)
                {
                    // Each list is walked in reverse and each command is inserted at the front, so
                    // each type's commands stay in their listed order. Base-type commands end up
                    // before those of derived types.
                    foreach (var childCommand in Enumerable.Reverse(commands))
                        if (all.Find(
                                            command => childCommand.CommandName == null && childCommand.CommandType == CommandType.Menu ? command.DisplayName == childCommand.DisplayName : command.CommandName == childCommand.CommandName) == null)
                        {
                            // Cloned so that setting the subcommand delegate does not change the
                            // shared config command.
                            Command com = childCommand.Clone() as Command;
                            // A menu with no fixed subcommands asks this service for them when
                            // they are read.
                            if (com.CommandType == CommandType.Menu && com.SubCommands == null)
                                com.CreateSubcommandsDelegate = () => GetSubcommands(com);

                            all.Insert(0, com);
                        }
                }
            }
            return all;
        }
    }
}
