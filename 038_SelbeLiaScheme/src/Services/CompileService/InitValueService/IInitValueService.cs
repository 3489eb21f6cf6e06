using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext;

namespace SelbeLia.Scheme.Services.CompileService.InitValueService
{
    /// <summary>
    /// Интерфейс сервиса построения инициализации переменных
    /// </summary>
    public interface IInitValueService
    {
        /// <summary>
        /// Контекст построения описания переменных
        /// </summary>
        IDeclarationContext Context { get; set; }

        /// <summary>
        /// Построить начальное значение переменной.
        /// </summary>
        /// <param name="itemInstance">Переменная</param>
        /// <param name="errors">Ошибки</param>
        /// <returns>Возвращает значение переменной в одной строке</returns>
        string WriteInitialValue(ItemInstance itemInstance, ErrorCollection errors);
    }

}
