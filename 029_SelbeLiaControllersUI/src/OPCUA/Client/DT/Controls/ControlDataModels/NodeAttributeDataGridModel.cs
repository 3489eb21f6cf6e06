namespace SelbeLia.Controllers.UI.OPCUA.Client.DT.Controls.ControlDataModels
{
    /// <summary>
    /// Модель датагрида для вывода атрибутов узла.
    /// </summary>
    public class NodeAttributeDataGridModel
    {
        #region Свойства
        /// <summary>
        /// Имя атрибута.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Значение атрибута.
        /// </summary>
        public string Value { get; set; }
        #endregion
    }
}
