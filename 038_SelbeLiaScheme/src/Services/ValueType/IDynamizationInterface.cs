using AlvaVio.Framework.Core.DataModel.Instances;
using System;

namespace SelbeLia.Scheme.Services.ValueType
{
    /// <summary>
    /// Keeps a variable linked to a dynamized variable in step with it.
    /// </summary>
    public interface IDynamizationInterface
    {
        /// <summary>
        /// Copies changes from the source instance to the target one.
        /// </summary>
        void Update(ItemInstance source, ItemInstance tar);

        /// <summary>
        /// перенаправление вызовов переменной связанной с динамизируемой переменной
        /// </summary>
        /// <param name="inst">адаптер</param>
        /// <returns>возвращает итем на который будет переопределен вызов</returns>
        ItemInstance RedirectCall(ItemInstance inst);

        /// <summary>
        /// Notifies every example of the given instance.
        /// </summary>
        void NotifyAllExamples(ItemInstance inst);
    }
}
