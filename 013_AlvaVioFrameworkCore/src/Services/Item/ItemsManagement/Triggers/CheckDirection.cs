namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    /// <summary>
    /// Условия вставки дочернего элемента
    /// </summary>
    public enum CheckDirection
    {
        /// <summary>
        /// Элемент-условие проверяет контекстный элемент, взятый из проекта
        /// </summary>
        ContextItem,
        /// <summary>
        /// Элемент-условие проверяет другой элемент, взятый из результатов других условий-элементов
        /// </summary>
        OtherItem,
        /// <summary>
        /// Оба варианта
        /// </summary>
        Both
    }
}
