namespace AlvaVio.Framework.Core.Services.Item.PropertiesSet.Interfaces
{
    using AlvaVio.Framework.Core.DataModel.Instances;

    /// <summary>
    /// Сервис определяет тип и величину свойства для редактирования
    /// </summary>
    public interface IValueTypeService
    {
        /// <summary>
        /// True when the edited property holds an array rather than a single value.
        /// </summary>
        bool IsArray
        {
            get;
        }

        object Value
        {
            get;
        }

        string ValueString
        {
            get;
        }

        /// <summary>
        /// Item describing the value's structure when the property is of a complex type.
        /// </summary>
        ItemInstance ComplexType { get; }

        /// <summary>
        /// Tells targets bound to this value that it has changed.
        /// </summary>
        void NotifyConnectedTargets();
    }
}
