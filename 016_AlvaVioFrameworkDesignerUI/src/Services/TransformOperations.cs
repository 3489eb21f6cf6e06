namespace AlvaVio.Framework.Designer.UI.Services
{
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.UI.Services;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Варианты управления трансформацией элемента
    /// </summary>
    [Flags]
    public enum TransformOperations
    {
        /// <summary>
        /// Поддержка операции перемещения
        /// </summary>
        Move = 1,
        /// <summary>
        /// Поддержка операции изменения размера под горизонтальной линией
        /// </summary>
        ResizeTop = 1 << 1,
        /// <summary>
        /// Поддержка операции изменения размера над горизонтальной линией
        /// </summary>
        ResizeBottom = 1 << 2,
        /// <summary>
        /// Поддержка операции изменения размера правее вертикальной линии
        /// </summary>
        ResizeLeft = 1 << 3,
        /// <summary>
        /// Поддержка операции изменения размера левее вертикальной линии
        /// </summary>
        ResizeRight = 1 << 4,
        /// <summary>
        /// Поддержка операции растяжения элемента в соответствии с Dock свойством не консолидированном сервисе линейного масштабирования
        /// </summary>
        FitToWidth = 1 << 5,
        /// <summary>
        /// Поддержка операции растяжения элемента в соответствии с Dock свойством не консолидированном сервисе линейного масштабирования
        /// </summary>
        FitToHeight = 1 << 6,
        /// <summary>
        /// Поддержка операции сжатия элемента в соответствии с Dock свойством в не консолидированном сервисе линейного масштабирования
        /// </summary>
        ShrinkToWidth = 1 << 7,
        /// <summary>
        /// Поддержка операции сжатия элемента в соответствии с Dock свойством в не консолидированном сервисе линейного масштабирования
        /// </summary>
        ShrinkToHeight = 1 << 8,
        /// <summary>
        /// Поддержка свойства угла поворота
        /// </summary>
        Rotate = 1 << 9,
        /// <summary>
        /// Поддержка сброса угла поворота
        /// </summary>
        ResetRotate = 1 << 10,
        /// <summary>
        /// Поддержка свойства точек центра поворота
        /// </summary>
        MoveRotateCenter = 1 << 11,
        /// <summary>
        /// Поддержка сброса точки центра поворота
        /// </summary>
        ResetRotateCenter = 1 << 12,
    }
}
