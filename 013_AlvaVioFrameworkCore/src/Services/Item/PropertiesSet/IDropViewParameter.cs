namespace AlvaVio.Framework.Core.Services.Item.PropertiesSet
{
    using AlvaVio.Framework.Core.DataModel.Instances;

    /// <summary>
    /// Parameter for the view shown when objects are dropped onto an editor.
    /// </summary>
    public interface IDropViewParameter
    {
        /// <summary>
        /// Объекты, выбранные для редактирования
        /// </summary>
        ItemInstance[] Data { get; }
    }
}
