using SelbeLia.Hlp;
using System.Collections.Generic;

namespace SelbeLia.Interfaces
{
    /// <summary>
    /// Moves cached item values between memory and a persistent store.
    /// </summary>
    public interface ICachedStoreManager
    {
        /// <summary>
        /// Чтение изменившихся данных.
        /// </summary>
        /// <param name="getAll">Чтение всех данных..</param>
        /// <returns></returns>
        Dictionary<ItemAndStateID, CacheItemValue> ReadChangedItems(bool getAll);

        /// <summary>
        /// Сохранение списка данных.
        /// </summary>
        /// <param name="items">Перечень данных.</param>
        void WriteChangedItems(Dictionary<ItemAndStateID, CacheItemValue> items);

        /// <summary>
        /// Сохранение значения данных.
        /// </summary>
        /// <param name="itemID">Идентификатор объекта с данными.</param>
        /// <param name="stateID">Идентификатор состояния.</param>
        /// <param name="timeAndValue">Время и значение.</param>
        void WriteChangedItem(int itemID, long stateID, CacheItemValue timeAndValue);

        /// <summary>
        /// Names of the stored items.
        /// </summary>
        string[] ItemNames { get; }
        /// <summary>
        /// Looks up the identifier of an item by its name.
        /// </summary>
        int FindItemIdByName(string name);
    }
}
