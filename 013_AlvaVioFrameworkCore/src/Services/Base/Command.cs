using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Item.ValueProvider;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Base
{
    /// <summary>
    /// Команда действия над объектом. Может быть как одиночной, так и содержать множество вложенных машин состояний (BP)
    /// </summary>
    public class Command : ICloneable
    {
        private Command[] _subCommands;
        /// <summary>
        /// Отображаемое имя команды
        /// </summary>
        public string DisplayName;

        /// <summary>
        /// Группа команд
        /// </summary>
        public string CommandGroup;

        /// <summary>
        /// Имя команды, по которой будет вызываться CommandPresenterService для выполнения данной команды 
        /// </summary>
        public string CommandName;

        /// <summary>
        /// Расширять команду до выделенных элементов  
        /// </summary>
        public bool SelectionExtension;

        /// <summary>
        /// Выполнять как Автоматическое выполнение BP (Игнорируется для простых команд - выполняются только ручные команды)
        /// </summary>
        public bool Automate;

        /// <summary>
        /// Заменяет существующую с таким же именем(переопределяет)
        /// </summary>
        public bool Override;

        /// <summary>
        /// Выполнять по умолчанию при двойном щелчке по элементу
        /// </summary>
        public bool IsDefault;

        /// <summary>
        /// Область выполнения 
        /// </summary>
        public MergedCommand CommandTarget;

        /// <summary>
        /// Тип команды (кнопка или выпадающий список)
        /// </summary>
        public CommandType CommandType;

        /// <summary>
        /// Параметр команды. 
        /// </summary>
        public object CommandParameter;

        /// <summary>
        /// Делегат создания подкоманд для команды с ленивой инициализацией
        /// </summary>
        public Func<Command[]> CreateSubcommandsDelegate;
        /// <summary>
        /// Нужно ли показывать  команду
        /// </summary>
        public bool Browsable = true;

        /// <summary>
        /// Сложное условие для показа команды
        /// </summary>
        public ExpressionItemValueProvider Condition;
        /// <summary>
        /// Подкоманды
        /// </summary>
        public Command[] SubCommands
        {
            get
            {
                // When no array is set, the delegate runs on each read and its result is not
                // cached.
                if (_subCommands == null && CreateSubcommandsDelegate != null)
                    return CreateSubcommandsDelegate();

                return _subCommands;
            }
            set
            {
                _subCommands = value;
                // Setting a non-empty array makes this a menu; clearing the array does not change
                // the type back.
                if (_subCommands != null && _subCommands.Length > 0)
                    CommandType = CommandType.Menu;
            }
        }

        /// <summary>
        /// Порядок отображения
        /// </summary>
        public int Order = int.MaxValue;

        /// <summary>
        /// Подпись для комбинации клавиш, по которой выполняется команда
        /// </summary>
        public string InputGestureText;

        /// <summary>
        /// Объект, выполняющий команду
        /// </summary>
        public ServiceBase Executor;

        #region Служебные функции

        /// <summary>
        /// Найти команду по имени
        /// </summary>
        /// <param name="Name">имя команды</param>
        /// <param name="searchInSubcommands">выполнить поиск во вложенных подкомандах</param>
        /// <returns>объект команды</returns>
        public Command FindCommand(string Name, bool? searchInSubcommands)
        {
            // With false, only this command's own name is checked. With true, only its subcommands
            // are searched. With null, only subcommands are searched, and menus among them are
            // searched recursively.
            if ((searchInSubcommands.HasValue && !searchInSubcommands.Value) && CommandName == Name)
                return this;

            // Reads the field, not the property, so subcommands created lazily through the
            // delegate are not searched.
            if ((!searchInSubcommands.HasValue || searchInSubcommands.Value) && _subCommands != null)
                foreach (var command in _subCommands)
                {
                    if (command.CommandType == CommandType.Menu)
                    {
                        Command found = command.FindCommand(Name, null);
                        if (found != null)
                            return found;
                    }
                    else if (command.CommandName == Name)
                        return command;
                }

            return null;
        }

        /// <summary>
        /// Преобразует объект в строку
        /// </summary>
        /// <returns>Имя команды</returns>
        public override string ToString()
        {
            return DisplayName;
        }

        #endregion

        /// <summary>
        /// A shallow copy: the subcommand array, parameter, condition and delegate are shared with
        /// the original. Executor is not copied.
        /// </summary>
        public object Clone()
        {
            return new Command()
            {
                _subCommands = _subCommands,
                Browsable = Browsable,
                CommandName = CommandName,
                CommandTarget = CommandTarget,
                CommandType = CommandType,
                DisplayName = DisplayName,
                IsDefault = IsDefault,
                Order = Order,
                SelectionExtension = SelectionExtension,
                Automate = Automate,
                CommandGroup = CommandGroup,
                CommandParameter = CommandParameter,
                Condition = Condition,
                InputGestureText = InputGestureText,
                Override = Override,
                CreateSubcommandsDelegate = CreateSubcommandsDelegate
            };
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Command))
                return false;
            // Two commands are equal when their names match; a command without a name is equal only
            // to itself. GetHashCode is overridden to match.
            if (CommandName == null)
                return ReferenceEquals(this, obj);
            return ((Command)obj).CommandName == CommandName;
        }

        public override int GetHashCode()
        {
            return CommandName == null ? base.GetHashCode() : CommandName.GetHashCode();
        }


        /// <summary>
        /// Applies func to a single parameter or to each item of a collection. A collection run is
        /// wrapped in one undo transaction that is rolled back if any call throws. Returns null if
        /// the parameter has the wrong type.
        /// </summary>
        public static List<K> ExecCommand<T, K>(object commandParameter, Func<T, K> func, ActionManager manager, string name)
        {
            List<K> result = new List<K>();

            if (commandParameter is IEnumerable<T>)
            {
                Transaction t = null;
                try
                {
                    if (manager != null)
                    {
                        // Enumerates the collection once for the transaction title, before the run
                        // enumerates it again.
                        int count = ((IEnumerable<T>)commandParameter).Count();
                        t = manager.CreateTransaction($"{name}: {count} {SelectionService.GetElementText(count)}");
                    }

                    foreach (var item in (IEnumerable<T>)commandParameter)
                        result.Add(func((T)item));

                    if (t != null)
                        t.Commit();
                }
                catch (Exception)
                {
                    if (t != null)
                        t.Rollback();

                    throw;
                }
            }
            else if (commandParameter is T)
                result.Add(func((T)commandParameter));
            else
                return null;

            return result;
        }

        /// <summary>
        /// Проверка условия для выполнения функции, описанной в команде, для набора параметров
        /// </summary>
        /// <typeparam name="T">Тип параметра</typeparam>
        /// <param name="commandParameter">Параметр, или массив параметров, которые должны быть типа T</param>
        /// <param name="func">Функция, оценивающая условие на выполнение действия</param>
        /// <returns>Выполняется ли действие для всех параметров, false - если нет</returns>
        public static bool CanExecCommand<T>(object commandParameter, Func<T, bool> func)
        {
            // All items in a collection must pass, and an empty collection passes. A parameter of
            // the wrong type, or null, fails.
            if (commandParameter is IEnumerable<T>)
            {
                foreach (var item in (IEnumerable<T>)commandParameter)
                    if (!func((T)item))
                        return false;
                return true;
            }
            else if (commandParameter is T)
            {
                if (!func((T)commandParameter))
                    return false;
                return true;
            }
            else
                return false;
        }
    }

}
