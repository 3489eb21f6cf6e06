using AlvaVio.Framework.Core.DataModel.Instances;

namespace SelbeLia.Scheme.Services.NameService
{
    /// <summary>
    /// Сервис получения имени переменной.
    /// </summary>
    public interface INameService
    {
        /// <summary>
        /// Returns the variable name used for the given instance.
        /// </summary>
        string GetName(ItemInstance inst);
    }
}
