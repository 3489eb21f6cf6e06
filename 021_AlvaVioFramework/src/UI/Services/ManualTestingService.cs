/*
 * Lets a test command run an item-level code path on demand. ExecuteCommand reacts only to
 * "GetAllPropertiesValues", which makes the attached item compute all its property values, and
 * always returns null whatever happened. CanExecuteCommand answers true for every command name, so
 * any command is offered as runnable even though only one of them does anything.
 */
using System;
using System.ComponentModel;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Чтобы легко можно было повесить команду, которая вызовет необходимый кусок кода. Для тестирования.
    /// </summary>
    [DisplayName("Сервис для удобства тестирования")]
    [Description("Чтобы легко можно было повесить команду, которая вызовет необходимый кусок кода")]
    [ServiceRegisterType(typeof(ManualTestingService))]
    [ServiceDefinition(typeof(ManualTestingServiceConfig))]
    public class ManualTestingService : ItemService, IDisposable
    {
        /// <summary>
        /// Строковая команда для тестирования
        /// </summary>
        public const string GetAllPropertiesValues_Test_Command = "GetAllPropertiesValues";

        /// <summary>Конфигурация сервиса</summary>
        private ManualTestingServiceConfig Config => (ManualTestingServiceConfig) ServiceConfig;

        /// <summary>Освобождение ресурсов</summary>
        public void Dispose()
        {
        }


        /// <summary>
        /// Выполняет команду для тестирования
        /// </summary>
        /// <param name="command">Команда</param>
        /// <param name="commandParameter">Параметр команды</param>
        public override object ExecuteCommand(string command, object commandParameter)
        {
            // Any other command string is silently ignored.
            if (command == GetAllPropertiesValues_Test_Command)
            {
                // The values are not returned to the caller; the call is made only for its effect
                // on the item, with false passed as its flag.
                ItemInstance.GetAllPropertiesValues(false);
            }
            // Null is returned both after running the test and for unknown commands, so callers
            // cannot tell the two apart.
            return null;
        }

        /// <summary>
        /// Можно ли выполнить команду
        /// </summary>
        /// <param name="command">Команда</param>
        /// <param name="commandParameter">Параметр команды</param>
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            // No check on command or parameter is made here.
            return true;
        }
    }


    /// <summary>
    /// Configuration carries no settings; it exists so the service definition and XML persistence
    /// have a type to bind.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(Persistance.PersistManualTestingServiceConfig))]
    public class ManualTestingServiceConfig : Core.Services.Base.ServiceBaseConfig
    {
    }
}
