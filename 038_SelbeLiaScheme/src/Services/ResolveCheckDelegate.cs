using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using TranslatorST.Parser;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Делегат сервиса проверки инстанса.
    /// </summary>
    /// <param name="inst">Объект инстанса.</param>
    /// <param name="parent">Родительский объект.</param>
    /// <param name="errors">Возвращаемый список ошибок.</param>
    /// <param name="internalForm">Внутреннее представление парсера.</param>
    public delegate void ResolveCheckDelegate(ItemInstance inst, ItemInstance parent, ErrorCollection errors, ParserInternalForm internalForm);
}
