using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Media;

namespace AlvaVio.Library.Editors
{
    /// <summary>
    /// Редактор кисти WPF в сетке свойств: выбор цвета в стандартном диалоге, результат -
    /// сплошная кисть этого цвета.
    /// </summary>
    public class BrushEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (var dialog = new ColorDialog { FullOpen = true })
            {
                var brush = value as SolidColorBrush;
                if (brush != null)
                    dialog.Color = System.Drawing.Color.FromArgb(brush.Color.A, brush.Color.R, brush.Color.G, brush.Color.B);
                if (dialog.ShowDialog() != DialogResult.OK)
                    return value;
                var c = dialog.Color;
                return new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
            }
        }
    }
}
