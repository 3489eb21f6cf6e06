using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Одно совпадение поиска: найденный элемент и совпавшие с фильтром значения.
    /// </summary>
    public class FindResult
    {
        public FindResult(ItemInstance instance, string[] matches)
        {
            Instance = instance;
            Id = instance.Id;
            Matches = matches;
        }

        /// <summary>
        /// Найденный элемент
        /// </summary>
        public ItemInstance Instance { get; private set; }

        /// <summary>
        /// Идентификатор найденного элемента
        /// </summary>
        public long Id { get; private set; }

        /// <summary>
        /// Совпавшие значения
        /// </summary>
        public string[] Matches { get; private set; }
    }
}
