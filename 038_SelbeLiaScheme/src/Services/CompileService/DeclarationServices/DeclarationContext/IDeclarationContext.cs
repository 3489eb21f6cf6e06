using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using System;

namespace SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext
{
    /// <summary>
    /// Интерфейс контекста описания переменных
    /// </summary>
    public interface IDeclarationContext
    {
        /// <summary>
        /// Это глобальный контекст
        /// </summary>
        bool IsGlobal { get; }

        /// <summary>
        /// Контекстный объект
        /// </summary>
        ItemInstance ContextItem { get; }

        /// <summary>
        ///Тип контекстного объекта
        /// </summary>
        ItemType ContextItemType { get; }

        /// <summary>
        /// Это объект типа Object
        /// </summary>
        bool IsObjectType { get; }
    }
}
