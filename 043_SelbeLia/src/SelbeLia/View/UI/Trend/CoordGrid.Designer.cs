using System;
using System.Windows;
using System.Windows.Media;

namespace SelbeLia.View.UI.Trend
{
    public class CoordGrid : FrameworkElement
    {
        #region Fields
        protected Rect GridRect;        // Прямоугольник, в который потом отрисовываем
        protected double horizontalStep; // Горизонтальный шаг
        protected double verticalStep; // Вертикальный шаг
        #endregion

        #region Properties
        public Brush FillBrush
        {
            get { return (Brush)GetValue(FillBrushProperty); }
            set { SetValue(FillBrushProperty, value); }
        }

        public double GridThickness
        {
            get { return (double)GetValue(GridThicknessProperty); }
            set { SetValue(GridThicknessProperty, value); }
        }

        public Pen LinePen
        {
            get { return (Pen)GetValue(LinePenProperty); }
            set { SetValue(LinePenProperty, value); }
        }

        public Pen BorderPen
        {
            get { return (Pen)GetValue(BorderPenProperty); }
            set { SetValue(BorderPenProperty, value); }
        }

        public int Rows
        {
            get { return (int)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }
        #endregion

        #region Constructors
        public CoordGrid()
        { }
        #endregion

        #region Dependency properties
        public static readonly DependencyProperty FillBrushProperty =
            DependencyProperty.Register("FillBrush", typeof(Brush), typeof(CoordGrid),
            new FrameworkPropertyMetadata(OnPropertyChanged));

        public static readonly DependencyProperty GridThicknessProperty =
            DependencyProperty.Register("GridThickness", typeof(double), typeof(CoordGrid),
            new FrameworkPropertyMetadata(OnPropertyChanged));

        public static readonly DependencyProperty LinePenProperty =
            DependencyProperty.Register("LinePen", typeof(Pen), typeof(CoordGrid),
            new FrameworkPropertyMetadata(OnPropertyChanged));

        public static readonly DependencyProperty BorderPenProperty =
            DependencyProperty.Register("BorderPen", typeof(Pen), typeof(CoordGrid),
            new FrameworkPropertyMetadata(OnPropertyChanged));

        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register("Rows", typeof(int), typeof(CoordGrid),
            new FrameworkPropertyMetadata(OnPropertyChanged));

        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register("Columns", typeof(int), typeof(CoordGrid),
            new FrameworkPropertyMetadata(OnPropertyChanged));
        #endregion

        #region Events handlers
        protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as CoordGrid;
            if (grid != null)
                grid.InvalidateVisual();
        }
        #endregion

        #region Layout

        protected override Size MeasureOverride(Size availableSize)
        {
            var result = base.MeasureOverride(availableSize);

            // Проверка на Infinity
            if (Double.IsInfinity(availableSize.Width)) return result;
            if (Double.IsInfinity(availableSize.Height)) return result;

            // Дальнейшие вычисления
            CalcSteps(availableSize);
            return availableSize;
        }
        #endregion

        #region Auxiliary methods
        protected void CalcSteps(Size size)
        {
            GridRect = new Rect(0, 0, size.Width, size.Height);
            horizontalStep = size.Width / Columns;
            verticalStep = size.Height / Rows;
        }
        #endregion

        #region Rendering

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(FillBrush, BorderPen, GridRect);

            // Вертикальные линии
            for (var i = 1; i < Columns; i++)
                drawingContext.DrawLine(LinePen, new Point(i * horizontalStep, 0), new Point(i * horizontalStep, ActualHeight));

            // Горизонтальные линии
            for (var i = 1; i < Rows; i++)
                drawingContext.DrawLine(LinePen, new Point(0, i * verticalStep), new Point(ActualWidth, i * verticalStep));
        }
        #endregion
    }
}
