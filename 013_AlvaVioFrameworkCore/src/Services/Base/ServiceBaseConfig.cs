using System;
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Types.Persist;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Base
{
    /// <summary>
    /// Базовый класс для описания конфигурации для сервиса типового объекта
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistServiceBaseConfig))]
    public class ServiceBaseConfig
    {
        /// <summary>
        /// Вызывает простую инициализацию класса(вне зависимости от погружения)
        /// </summary>
        internal protected virtual void StaticInit(PersistTypesLoader loader, TypeBase type)
        {
            // Keeps the owning type for derived configs.
            _typeBase = type;
        }

        /// <summary>
        /// Дополнительные команды
        /// </summary>
        public List<Command> Commands; // список дополнительных команд
        /// <summary>
        /// Type, которым владеет данный сервис
        /// </summary>
        protected TypeBase _typeBase;
    }
}
