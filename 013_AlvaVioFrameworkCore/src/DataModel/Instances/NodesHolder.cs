namespace AlvaVio.Framework.Core.DataModel.Instances
{ 
    /// <summary>
    /// Класс. Расширяет возможности ProjectInstance. Позволяет дотянуться до любого node в проэкте
    /// </summary>
    public class NodesHolder 
    {
        /// <summary>
        /// Первоначальный конструктор класса
        /// </summary>
        public NodesHolder(ProjectInstance inst)
        {
            _projectInstance = inst;
        }

        // текущий экземпляр проэкта
        private readonly ProjectInstance _projectInstance;

        /// <summary>
        /// Операция возвращает экземпляр ItemInstance
        /// </summary>
        public ItemInstance this[string nodeRefName]
        {
            // Looks the path up from the project's root item on every call, so the result follows
            // the current tree and nothing is cached here.
            get { return _projectInstance.RootItem.FindChildByRefName(nodeRefName); }
        }

    }
}
