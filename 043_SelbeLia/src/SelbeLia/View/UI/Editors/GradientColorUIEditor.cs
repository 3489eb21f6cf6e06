/*
 * Edits a brush string through a modal SelectGradientColorWindow and draws a preview swatch of the
 * current value in the property grid. EditValue shows the window bound to the edited item, seeds
 * it with the current string and returns the window's selection only when the dialog is accepted.
 * PaintValue turns the string into a WPF brush through ColorHelper and copies a solid colour, or
 * the first two gradient stops, into GDI+ brushes for the swatch.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows;
using AlvaVio.Framework.ProjectEditorStarter;
using AlvaVio.Library.Helpers;
using System.Windows.Media;

namespace SelbeLia.View.UI.Editors
{
    public class GradientColorUIEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var win = new SelectGradientColorWindow();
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

            // A null or empty value starts the window at "Black"; any other value is passed
            // through as its ToString text.
            var init = "Black";
            if ((value != null) && (value.ToString() != ""))
            {
                init = value.ToString();
            }
            win.StartBrush = init;
            win.ShowDialog();

            // An accepted dialog replaces the value with SelectedColor; a cancelled one returns
            // the original object untouched.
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

        /// <summary>
        /// Returning true makes the grid reserve a swatch area next to the value and call
        /// PaintValue for it.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        /// <summary>
        /// Only string values are drawn. A brush that is neither a SolidColorBrush nor a
        /// LinearGradientBrush, or a null brush, leaves the swatch unpainted.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            if (e.Value is string)
            {
                Brush brsh = ColorHelper.StringToBrush(e.Value.ToString());
                if (brsh != null)
                {
                    if (brsh is SolidColorBrush)
                    {
                        Color col = ((SolidColorBrush)brsh).Color;
                        System.Drawing.Color c = System.Drawing.Color.FromArgb(col.A, col.R, col.G, col.B);
                        System.Drawing.SolidBrush myBrush = new System.Drawing.SolidBrush(c);
                        e.Graphics.FillRectangle(myBrush, e.Bounds);
                        myBrush.Dispose();
                    }
                    else if (brsh is LinearGradientBrush)
                    {
                        LinearGradientBrush lBr = (LinearGradientBrush)brsh;
                        // Only the first two stops are used. With a single red stop, c2 stays
                        // Transparent, so the swatch fades from red to transparent; a third stop
                        // is ignored.
                        if (lBr.GradientStops.Count > 0)
                        {
                            var c1 = System.Drawing.Color.FromArgb(lBr.GradientStops[0].Color.A, lBr.GradientStops[0].Color.R, lBr.GradientStops[0].Color.G, lBr.GradientStops[0].Color.B);
                            var c2 = System.Drawing.Color.Transparent;
                            if (lBr.GradientStops.Count > 1)
                            {
                                c2 = System.Drawing.Color.FromArgb(lBr.GradientStops[1].Color.A, lBr.GradientStops[1].Color.R, lBr.GradientStops[1].Color.G, lBr.GradientStops[1].Color.B);
                            }
                            // An angle of 0 makes the GDI+ gradient run horizontally from the left
                            // edge of the bounds to the right, whatever the WPF brush's own
                            // direction.
                            float alpha = 0;
                            var myBrush = new System.Drawing.Drawing2D.LinearGradientBrush(e.Bounds, c1, c2, alpha);
                            e.Graphics.FillRectangle(myBrush, e.Bounds);
                            // Each GDI+ brush is disposed right after the fill.
                            myBrush.Dispose();
                        }

                    }
                }
            }
        }
    }
}
