using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Item.LibraryManagement
{
    /// <summary>
    /// Контейнер со списком объектов, которые необходимо переместить в библиотеку.
    /// </summary>
    public class MoveToLibraryCommandParameter
    {
        /// <summary>
        /// Группа библиотеки, в которую надо поместить элементы
        /// </summary>
        public ItemInstance GroupItem;
        /// <summary>
        /// Перечень с перемещаемыми ItemInstance-объектами.
        /// Перемещаемые объекты должны быть расположены в одном, указанном в GroupItem, каталоге.
        /// </summary>
        public ItemInstance[] Items;
    }
}
