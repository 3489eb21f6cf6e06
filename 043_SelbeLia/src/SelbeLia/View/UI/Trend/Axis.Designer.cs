using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SelbeLia.View.UI.Trend
{
    public class Axis : CoordGrid
    {
        #region Properties
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Длина штрихов.
        /// </summary>
        public double TicksLength
        {
            get { return (double)GetValue(TicksLengthProperty); }
            set { SetValue(TicksLengthProperty, value); }
        }

        public Pen TicksPen
        {
            get { return (Pen)GetValue(TicksPenProperty); }
            set { SetValue(TicksPenProperty, value); }
        }
        #endregion

        #region Rendering

        protected override void OnRender(DrawingContext drawingContext)
        {
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    drawingContext.DrawLine(LinePen, new Point(0, 0), new Point(ActualWidth, 0));

                    for (var i = 1; i < Columns; i++)
                    {
                        drawingContext.DrawLine(TicksPen, new Point(i * horizontalStep, -TicksLength / 2), new Point(i * horizontalStep, TicksLength / 2));
                    }
                    break;

                case Orientation.Vertical:
                    drawingContext.DrawLine(LinePen, new Point(0, 0), new Point(0, ActualHeight));

                    for (var i = 1; i < Rows; i++)
                    {
                        drawingContext.DrawLine(TicksPen, new Point(-TicksLength / 2, i * verticalStep), new Point(TicksLength / 2, i * verticalStep));
                    }
                    break;
            }
        }
        #endregion

        #region Dependency properties

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(Axis),
            new FrameworkPropertyMetadata(OnPropertyChanged));

        // Using a DependencyProperty as the backing store for TicksLength.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TicksLengthProperty =
            DependencyProperty.Register("TicksLength", typeof(Double), typeof(Axis),
            new FrameworkPropertyMetadata(OnPropertyChanged));

        public static readonly DependencyProperty TicksPenProperty =
            DependencyProperty.Register("TicksPen", typeof(Pen), typeof(CoordGrid),
            new FrameworkPropertyMetadata(OnPropertyChanged));
        #endregion
    }
}
