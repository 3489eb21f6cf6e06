namespace AlvaVio.Framework.Core.Services.Item.DragDrop
{
    /// <summary>
    /// Перенос элементов дерева проекта в редакторы: данные переноса WPF, несущие DragDropObject с элементами.
    /// </summary>
    public static class DragDropHlp
    {
        /// <summary>
        /// Переносятся элементы проекта.
        /// </summary>
        public static bool IsValidItem(global::System.Windows.DragEventArgs e)
        {
            return GetValidObject(e) != null;
        }

        /// <summary>
        /// Объект переноса с хотя бы одним элементом; null, если переносится другое.
        /// </summary>
        public static DragDropObject GetValidObject(global::System.Windows.DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(typeof(DragDropObject)))
                return null;
            var obj = e.Data.GetData(typeof(DragDropObject)) as DragDropObject;
            return obj?.Context != null && obj.Context.Length > 0 ? obj : null;
        }
    }
}
