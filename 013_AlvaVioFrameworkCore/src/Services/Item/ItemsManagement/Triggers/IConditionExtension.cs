using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    /// <summary>
    /// Асбстрактная ссылка на условие-команды
    /// </summary>
    public interface IConditionExtension
    {
        /// <summary>
        /// Проверка контекста вставки дочернего объекта
        /// </summary>
        /// <param name="contextItem">Контекстный объект (обыччно проект)</param>
        /// <param name="parentItem">Объект, в который осуществляется вставка</param>
        /// <param name="source">Источник, над объектом которого выполняется команда</param>
        /// <param name="childItemDef">Определение дочернего объекта кандидата на вставку</param>
        /// <returns>True - результат успешен</returns>
        bool Check(ItemInstance contextItem, ItemInstance parentItem, ItemInstance source, ChildItemDef childItemDef);
    }
}
