using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext;
using System.Collections.Generic;

namespace SelbeLia.Scheme.Services.CompileService.DeclarationServices
{
    /// <summary>
    /// Раширение, отвечающее за добавление декларации переменной
    /// </summary>
    public interface IDeclarationAdder
    {
        /// <summary>
        /// Добавить описание переменных
        /// </summary>
        /// <param name="itemInstances">Переменные</param>
        /// <param name="addedDeclarations">Список уже добавленных деклараций</param>
        /// <param name="errors">Ошибки</param>
        /// <param name="context">Контекст объявления переменных</param>
        void AddDeclarations(List<ItemInstance> itemInstances, DeclCollection addedDeclarations, ErrorCollection errors, IDeclarationContext context);

        /// <summary>
        /// Добавить описание переменной
        /// </summary>
        /// <param name="itemInstance"></param>
        /// <param name="addedDeclarations"></param>
        /// <param name="errors"></param>
        /// <param name="context"></param>
        void AddDeclaration(ItemInstance itemInstance, DeclCollection addedDeclarations, ErrorCollection errors, IDeclarationContext context);
    }
}
