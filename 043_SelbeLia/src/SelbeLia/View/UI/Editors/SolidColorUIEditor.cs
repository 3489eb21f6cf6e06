/*
 * Edits a colour string through a modal SelectSolidColorWindow and paints a solid swatch of the
 * current value in the property grid. EditValue binds the window to the edited item, seeds it with
 * the parsed current colour and an IsOpaque flag taken from the string's shape. It returns
 * SelectedColor only on an accepted dialog. PaintValue parses any string value with ColorHelper
 * and fills the bounds with it.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows;
using AlvaVio.Framework.ProjectEditorStarter;
using AlvaVio.Library.Helpers;

namespace SelbeLia.View.UI.Editors
{
    public class SolidColorUIEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var win = new SelectSolidColorWindow();
            win.Owner = Application.Current.MainWindow;

            var pres = context.Instance as AlvaVio.Framework.Core.Services.Base.PropertiesPresenter.PropertiesPresenterObject;
            AlvaVio.Framework.Core.DataModel.Instances.ItemInstance ii = null;
            if (pres != null)
            {
                ii = ((AlvaVio.Framework.Core.Services.Base.ServiceBase)pres.PropertiesPresenterService).Instance as AlvaVio.Framework.Core.DataModel.Instances.ItemInstance;
            }
            else
            {
                ii = context.Instance as AlvaVio.Framework.Core.DataModel.Instances.ItemInstance;
            }
            win.DataContext = ii;

            // A null value starts from "#FF000000". An empty string is kept as is and handed to
            // ColorHelper.
            var init = "#FF000000";
            if (value != null)
            {
                init = value.ToString();
            }

            win.StartingColor = ColorHelper.StringToColor(init);
            // IsOpaque is true only for '#' strings of at least nine characters. "#FF000000" gives
            // true, while "#000000" (seven) or "Red" give false. The length test runs first, so an
            // empty string never reaches init[0].
            if ((init.Length < 9) || (init[0] != '#'))
            {
                win.IsOpaque = false;
            }
            else
            {
                win.IsOpaque = true;
            }
            win.ShowDialog();

            // A cancelled dialog returns the original value object unchanged.
            if (win.DialogResult.Value)
            {
                return win.SelectedColor;
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            var pres = context.Instance as AlvaVio.Framework.Core.Services.Base.PropertiesPresenter.PropertiesPresenterObject;
            if (pres == null)
            {
                return UITypeEditorEditStyle.None;
            }
            if (pres.IsReadonly(context.PropertyDescriptor.Name))
            {
                return UITypeEditorEditStyle.None;
            }
            return UITypeEditorEditStyle.Modal;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        /// <summary>
        /// The WPF colour's alpha is carried into the GDI+ colour, and the temporary brush is
        /// disposed after the fill.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            if (e.Value is string)
            {
                System.Windows.Media.Color col = ColorHelper.StringToColor(e.Value.ToString());
                System.Drawing.Color c = System.Drawing.Color.FromArgb(col.A, col.R, col.G, col.B);
                System.Drawing.SolidBrush myBrush = new System.Drawing.SolidBrush(c);
                e.Graphics.FillRectangle(myBrush, e.Bounds);
                myBrush.Dispose();
            }
        }
    }
}
