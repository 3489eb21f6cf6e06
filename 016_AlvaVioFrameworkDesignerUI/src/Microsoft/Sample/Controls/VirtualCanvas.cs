namespace Microsoft.Sample.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// Canvas, на котором размещаются IVirtualChild. Код проекта не вызывает его членов: класс
    /// задает только тип родителя в IVirtualChild.CreateVisual.
    /// </summary>
    public class VirtualCanvas : Canvas
    {
    }
}
