using System.Windows;
using AlvaVio.Framework.UI;

namespace SelbeLia.Scheme.UI.Controls
{
    /// <summary>
    /// Редактор текста ST (алгоритм, заголовок) программы: редактор кода над свойством элемента.
    /// </summary>
    public class STDesigner : CodeEditor
    {
        static STDesigner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(STDesigner), new FrameworkPropertyMetadata(typeof(STDesigner)));
        }
    }
}
