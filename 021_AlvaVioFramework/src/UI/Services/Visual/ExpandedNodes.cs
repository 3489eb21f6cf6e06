namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Раскрытые узлы дерева панели (сохраняются в настройках панелей)
    /// </summary>
    public class ExpandedNodes
    {
        /// <summary>
        /// Строковый идентификатор панели (VisualInstance.GetStringId)
        /// </summary>
        public string Panel { get; set; }

        /// <summary>
        /// Идентификаторы элементов раскрытых узлов
        /// </summary>
        public long[] Nodes { get; set; }
    }
}
