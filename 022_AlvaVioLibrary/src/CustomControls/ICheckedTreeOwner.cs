namespace AlvaVio.Library.CustomControls
{
    /// <summary>
    /// Провайдер для регулирования работы с ContextTreeControl
    /// </summary>
    public interface ICheckedTreeOwner
    {
        /// <summary>
        /// Text the tree items are filtered by.
        /// </summary>
        string Filter { get; }
        CheckedTreeDataCollection TreeItems { get; set; }
        ITreeViewElementCollection TreeSelectedItems { get; set; }
        /// <summary>
        /// Событие для управления механизмом множественного Checked
        /// </summary>
        void BeginUpdate(CheckedTreeData sender);
        /// <summary>
        /// Событие для управления механизмом множественного Checked
        /// </summary>
        void EndUpdate(CheckedTreeData sender);
        /// <summary>
        /// Определяет нужно ли выбирать корни
        /// </summary>
        bool SelectRoots { get; }
        /// <summary>
        /// Together with CanDisplay, decides which elements are listed.
        /// </summary>
        bool ShowAll { get; }

        bool CanDisplay(ITreeViewElement element);
        /// <summary>
        /// Nullable result, so a third state is available besides match and no match.
        /// </summary>
        bool? ContainsInFilter(CheckedTreeData data, string filter);
    }
}
