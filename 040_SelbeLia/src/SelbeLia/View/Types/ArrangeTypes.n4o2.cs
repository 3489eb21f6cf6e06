using SelbeLia.Resources.Localization;
using System.ComponentModel.DataAnnotations;


namespace SelbeLia.View.Types
{
    /// <summary>
    /// Unlike the other option lists here, this one has no type converter or display attributes, so
    /// the editor shows the raw member names instead of localized text.
    /// </summary>
    public enum ArrangeTypes
    {
        /// <summary>
        /// Компоновка холстом
        /// </summary>
        Canvas,
        /// <summary>
        /// Компоновка в строку
        /// </summary>
        HorizontalStack,
        /// <summary>
        /// Компоновка в столбец
        /// </summary>
        VerticalStack,
        /// <summary>
        /// Компоновка сбоку
        /// </summary>
        Dock,
        /// <summary>
        /// Компоновка сеткой
        /// </summary>
        Grid
    }
}
