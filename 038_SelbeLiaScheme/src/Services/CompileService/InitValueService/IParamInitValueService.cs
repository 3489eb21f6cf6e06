using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using System.Text;

namespace SelbeLia.Scheme.Services.CompileService.InitValueService
{
    /// <summary>
    /// Writes the initial value into a caller-supplied builder instead of returning a string, so
    /// the text can be built in place within a larger expression.
    /// </summary>
    public interface IParamInitValueService
    {
        /// <summary>
        /// Построить начальное значение переменной.
        /// </summary>
        /// <param name="itemInstance">Переменная</param>
        /// <param name="initValue">Результирующая строка</param>
        /// <param name="errors">Ошибки</param>
        /// <param name="ignoreInOutCheck">Не проверять возможность определения внутри выражения In Out (для перехода внутрь выражений Call)</param>
        void WriteInitialValue(ItemInstance itemInstance, StringBuilder initValue, ErrorCollection errors, bool ignoreInOutCheck);
    }
}
