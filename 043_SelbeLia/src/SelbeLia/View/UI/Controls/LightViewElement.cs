/*
 * Lightweight element that sizes itself from the Designer.Layout.Width and Designer.Layout.Height
 * values of the bound ItemInstance's ViewService. It draws a red rectangle with a black outline at
 * that size. A data context change subscribes to property notifications and reads both values.
 * Later width or height notifications re-read the value and invalidate measure and rendering.
 * Arrange accepts whatever size it is given.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Library;
using AlvaVio.Library.Helpers;
using SelbeLia.Scheme.UI.Helpers;
using SelbeLia.View.Services;
using SelbeLia.View.Types;
using SelbeLia.View.UI.Windows;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SelbeLia.View.UI.Controls
{
    public class LightViewElement : FrameworkElement, IDisposable
    {
        private ItemInstance cont;
        private ViewService thisServ;
        private double? thisWidth;
        private double? thisHeight;
        private double actualWid;
        private double actualHei;
        private CoordTypeConverter converter = new CoordTypeConverter();
        public LightViewElement()
        {
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(LightViewElement_DataContextChanged);
        }

        void LightViewElement_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A context that is not an ItemInstance returns here and leaves the earlier values and
            // subscription as they were.
            cont = DataContext as ItemInstance;
            if (cont == null)
                return;
            thisServ = cont.GetService<ViewService>();
            thisServ.Properties.PropertyChanged += new PropertyChangedEventHandler(Properties_PropertyChanged);
            double wid = 0;
            ItemInstance pi;
            // TryParse leaves wid at 0 when the value does not parse, so an unparsable width makes
            // the element zero wide.
            double.TryParse(thisServ.Properties.GetPropValue("Designer.Layout.Width", out pi).ToString(), out wid);
            thisWidth = wid;
            double hei = 0;
            double.TryParse(thisServ.Properties.GetPropValue("Designer.Layout.Height", out pi).ToString(), out hei);
            thisHeight = hei;
            CalcWidth();
            CalcHeight();
        }

        void Properties_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Notification names arrive with dashes, while GetPropValue takes the dotted form of
            // the same name.
            if (e.PropertyName == "Designer-Layout-Width")
            {
                double wid = 0;
                ItemInstance pi;
                double.TryParse(thisServ.Properties.GetPropValue("Designer.Layout.Width", out pi).ToString(), out wid);
                thisWidth = wid;
                CalcWidth();
                InvalidateMeasure();
                InvalidateVisual();
            }
            else if (e.PropertyName == "Designer-Layout-Height")
            {
                double hei = 0;
                ItemInstance pi;
                double.TryParse(thisServ.Properties.GetPropValue("Designer.Layout.Height", out pi).ToString(), out hei);
                thisHeight = hei;
                CalcHeight();
                InvalidateMeasure();
                InvalidateVisual();
            }

        }
        private void CalcWidth()
        {
            // thisWidth is always assigned just before this is called, both in the data context
            // handler and in the width notification.
            actualWid = thisWidth.Value;
        }
        private void CalcHeight()
        {
            actualHei = thisHeight.Value;
        }
        protected override Size MeasureOverride(Size availableSize)
        {
            // The measured size comes only from the stored property values. The available size
            // plays no part.
            return new Size(actualWid, actualHei);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The rectangle starts at the origin and has the measured size, with a 1-unit black
            // outline.
            drawingContext.DrawRectangle(Brushes.Red, new Pen(Brushes.Black, 1), new Rect(new Size(actualWid, actualHei)));
            base.OnRender(drawingContext);
        }

        public void Dispose()
        {
        }
    }
}
