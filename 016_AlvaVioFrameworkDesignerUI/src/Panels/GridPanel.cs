/*
 * Extends a WPF Grid into a cell surface: RowCount and ColCount keep that many Auto-sized rows and
 * columns, each no smaller than MinRowHeight or MinColWidth, and ArrangeOverride adds definitions
 * until they cover the arranged size. The panel tracks a current cell, moved by arrow keys and
 * clicks and scrolled into view in the enclosing ScrollViewer, and a highlight cell that follows
 * the mouse. GridLinesRenderer supplies a drawing painted in the panel's own render.
 * GridFocusRenderer is an extra visual child drawn over the cells with the current and highlight
 * rectangles. Each dependency property change is also raised as PropertyChanged.
 */
using AlvaVio.Library.Property;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AlvaVio.Framework.Designer.UI.Panels
{
    public class GridPanel : Grid, INotifyPropertyChanged
    {
        /// <summary>
        /// All five properties share OnGridPropertyChanged; the row and column counts default to 10
        /// and the minimum sizes to 50.
        /// </summary>
        public static DependencyProperty ColCountProperty =
            DependencyProperty.Register("ColCount", typeof(int), typeof(GridPanel), new PropertyMetadata(10, OnGridPropertyChanged));

        public static DependencyProperty RowCountProperty =
            DependencyProperty.Register("RowCount", typeof(int), typeof(GridPanel), new PropertyMetadata(10, OnGridPropertyChanged));

        public static DependencyProperty ShowGridProperty =
            DependencyProperty.Register("ShowGrid", typeof(bool), typeof(GridPanel), new PropertyMetadata(true, OnGridPropertyChanged));

        public static DependencyProperty MinRowHeightProperty =
            DependencyProperty.Register("MinRowHeight", typeof(double), typeof(GridPanel), new PropertyMetadata(50.0, OnGridPropertyChanged));

        public static DependencyProperty MinColWidthProperty =
            DependencyProperty.Register("MinColWidth", typeof(double), typeof(GridPanel), new PropertyMetadata(50.0, OnGridPropertyChanged));

        /// <summary>
        /// Turns the string Auto into an Auto GridLength for each new definition.
        /// </summary>
        GridLengthConverter myGridLengthConverter = new GridLengthConverter();

        public int ColCount
        {
            get { return (int)GetValue(ColCountProperty); }
            set { SetValue(ColCountProperty, value); }
        }

        public int RowCount
        {
            get { return (int)GetValue(RowCountProperty); }
            set { SetValue(RowCountProperty, value); }
        }

        public bool ShowGrid
        {
            get { return (bool)GetValue(ShowGridProperty); }
            set { SetValue(ShowGridProperty, value); }
        }

        public double MinRowHeight
        {
            get { return (double)GetValue(MinRowHeightProperty); }
            set { SetValue(MinRowHeightProperty, value); }
        }

        public double MinColWidth
        {
            get { return (double)GetValue(MinColWidthProperty); }
            set { SetValue(MinColWidthProperty, value); }
        }

        /// <summary>
        /// Applies a changed property to the definitions, then raises PropertyChanged under that
        /// property's name for each of the five.
        /// </summary>
        static void OnGridPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var myPanel = (GridPanel)d;

            switch (e.Property.Name)
            {
                case "ShowGrid":
                    // Arrange reruns UpdateRenderBounds on the lines renderer, and a new render
                    // paints its drawing again.
                    myPanel.InvalidateArrange();
                    myPanel.InvalidateVisual();
                    break;

                case "RowCount":
                    // Only the difference is applied, at the end of the collection: 10 to 13
                    // appends three rows, 13 to 10 removes the last three, and existing rows are
                    // kept. New rows take the current MinRowHeight.
                    for (int i = 0; i < (int)e.NewValue - (int)e.OldValue; i++)
                    {
                        myPanel.RowDefinitions.Add(new RowDefinition() { MinHeight = myPanel.MinRowHeight, Height = (GridLength)myPanel.myGridLengthConverter.ConvertFromString("Auto") });
                    }
                    for (int i = 0; i < (int)e.OldValue - (int)e.NewValue; i++)
                    {
                        myPanel.RowDefinitions.RemoveAt(myPanel.RowDefinitions.Count - 1);
                    }
                    break;

                case "ColCount":
                    for (int i = 0; i < (int)e.NewValue - (int)e.OldValue; i++)
                    {
                        myPanel.ColumnDefinitions.Add(new ColumnDefinition() { MinWidth = myPanel.MinColWidth, Width = (GridLength)myPanel.myGridLengthConverter.ConvertFromString("Auto") });
                    }
                    for (int i = 0; i < (int)e.OldValue - (int)e.NewValue; i++)
                    {
                        myPanel.ColumnDefinitions.RemoveAt(myPanel.ColumnDefinitions.Count - 1);
                    }
                    break;

                case "MinColWidth":
                    // A new minimum is pushed to every existing column; columns added later read
                    // MinColWidth when they are created.
                    foreach (var column in myPanel.ColumnDefinitions)
                    {
                        column.MinWidth = (double)e.NewValue;
                    }
                    break;

                case "MinRowHeight":
                    foreach (var row in myPanel.RowDefinitions)
                    {
                        row.MinHeight = (double)e.NewValue;
                    }
                    break;
            }

            myPanel.NotifyPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// _focusRenderer is a visual child of the panel; _gridLinesRenderer only provides a
        /// drawing used in OnRender.
        /// </summary>
        readonly GridFocusRenderer _focusRenderer = new GridFocusRenderer();
        readonly GridLinesRenderer _gridLinesRenderer = new GridLinesRenderer();

        /// <summary>
        /// Indices of the current cell, moved by keys and clicks, and of the highlight cell that
        /// follows the mouse; all start at 0.
        /// </summary>
        private int _currentCol;
        private int _currentRow;
        private int _highlightCol;
        private int _highlightRow;

        internal int CurrentRow
        {
            get { return _currentRow; }
            // The setter does no range check; ScrollToVerticalCursorPosition indexes
            // RowDefinitions with the new value, so it must name an existing row.
            set
            {
                _currentRow = value;
                _focusRenderer.Update();
                ScrollToVerticalCursorPosition();
            }
        }

        internal int CurrentCol
        {
            get { return _currentCol; }
            set
            {
                _currentCol = value;
                _focusRenderer.Update();
                ScrollToHorizontalCursorPosition();
            }
        }

        internal int HighlightRow
        {
            get { return _highlightRow; }
            // Highlight changes redraw the rectangles and request a render but never scroll.
            set
            {
                _highlightRow = value;
                _focusRenderer.Update();
                InvalidateVisual();
            }
        }

        internal int HighlightCol
        {
            get { return _highlightCol; }
            set
            {
                _highlightCol = value;
                _focusRenderer.Update();
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Scrolls the enclosing ScrollViewer by the smallest amount that shows the whole current
        /// row. Example: offset 100 and viewport 200 show 100 to 300; a row at 280 that is 50 tall
        /// ends at 330, so the offset becomes 130. A row above the view is scrolled to its top, a
        /// row already in view just triggers a render, and a row as tall as the viewport or taller
        /// leaves the offset unchanged.
        /// </summary>
        private void ScrollToVerticalCursorPosition()
        {
            ScrollViewer sc = VisualHelper.FindAncestor<ScrollViewer>(this);
            RowDefinition row = RowDefinitions[_currentRow];
            double bottomOfView = sc.VerticalOffset + sc.ViewportHeight;
            double topOfView = sc.VerticalOffset;

            double bottomOfRow = row.Offset + row.ActualHeight;
            double topOfRow = row.Offset;

            if (row.ActualHeight < sc.ViewportHeight)
            {
                if (bottomOfRow > bottomOfView)
                {
                    sc.ScrollToVerticalOffset(bottomOfRow - sc.ViewportHeight);
                }
                else if (topOfRow < topOfView)
                {
                    sc.ScrollToVerticalOffset(topOfRow);
                }
                else
                {
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Horizontal counterpart of ScrollToVerticalCursorPosition, using column offsets and the
        /// viewport width.
        /// </summary>
        private void ScrollToHorizontalCursorPosition()
        {
            ScrollViewer sc = VisualHelper.FindAncestor<ScrollViewer>(this);
            ColumnDefinition col = ColumnDefinitions[_currentCol];
            double rightOfView = sc.HorizontalOffset + sc.ViewportWidth;
            double leftOfView = sc.HorizontalOffset;

            double rightOfCol = col.Offset + col.ActualWidth;
            double leftOfCol = col.Offset;

            if (col.ActualWidth < sc.ViewportWidth)
            {
                if (rightOfCol > rightOfView)
                {
                    sc.ScrollToHorizontalOffset(rightOfCol - sc.ViewportWidth);
                }
                else if (leftOfCol < leftOfView)
                {
                    sc.ScrollToHorizontalOffset(leftOfCol);
                }
                else
                {
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// The initial definitions are built here because WPF does not call OnGridPropertyChanged
        /// for default values, so the callback never adds the default 10 columns and 10 rows.
        /// </summary>
        public GridPanel()
        {
            _focusRenderer.parent = this;
            _gridLinesRenderer.parent = this;
            // Registers the focus renderer as a visual child; VisualChildrenCount and
            // GetVisualChild expose it after the grid's own children.
            AddVisualChild(_focusRenderer);

            for (int i = 0; i < ColCount; i++)
            {
                ColumnDefinitions.Add(new ColumnDefinition() { MinWidth = MinColWidth, Width = (GridLength)myGridLengthConverter.ConvertFromString("Auto") });
            }
            for (int i = 0; i < RowCount; i++)
            {
                RowDefinitions.Add(new RowDefinition() { MinHeight = MinRowHeight, Height = (GridLength)myGridLengthConverter.ConvertFromString("Auto") });
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            // Requests a new OnRender after every size change so the grid lines drawing is painted
            // again.
            InvalidateVisual();
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Base arrange runs first so each definition's ActualWidth and ActualHeight reflect
            // this pass before they are summed.
            var originalSize = base.ArrangeOverride(arrangeSize);

            var totalColWidth = ColumnDefinitions.Sum(c => c.ActualWidth);
            if (totalColWidth < arrangeSize.Width)
                ColCount += (int)Math.Truncate((arrangeSize.Width - totalColWidth) / MinColWidth + 1.0);

            var totalRowHeight = RowDefinitions.Sum(c => c.ActualHeight);
            if (totalRowHeight < arrangeSize.Height)
                RowCount += (int)Math.Truncate((arrangeSize.Height - totalRowHeight) / MinRowHeight + 1.0);

            // Gives the lines renderer the arranged size, then redraws the focus and highlight
            // rectangles against the current definition offsets.
            _gridLinesRenderer.UpdateRenderBounds(arrangeSize);

            _focusRenderer.Update();

            return originalSize;
        }

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String s)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(s));
        }

        #endregion

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The lines drawing is part of the panel's own render content, which lies below every
            // visual child, so cells paint over the lines.
            drawingContext.DrawDrawing(_gridLinesRenderer.Drawing);
            base.OnRender(drawingContext);
        }

        protected override int VisualChildrenCount
        {
            // One extra slot for the focus renderer, which GetVisualChild returns at the last
            // index so it paints above all cells.
            get { return base.VisualChildrenCount + 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return index == base.VisualChildrenCount ? _focusRenderer : base.GetVisualChild(index);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            var key = e.Key;
            var handled = true;

            // Arrow keys move the current cell one step and stop at the first or last row and
            // column; each move runs the setter, which redraws and scrolls.
            switch (e.Key)
            {
                case Key.Left:
                    if (CurrentCol != 0)
                        CurrentCol--;
                    break;
                case Key.Right:
                    if (CurrentCol != ColumnDefinitions.Count - 1)
                        CurrentCol++;
                    break;
                case Key.Up:
                    if (CurrentRow != 0)
                        CurrentRow--;
                    break;
                case Key.Down:
                    if (CurrentRow != RowDefinitions.Count - 1)
                        CurrentRow++;
                    break;
                default:
                    handled = false;
                    break;
            }

            if (handled)
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Returns the first column whose right edge is past x. When x is past the last column's
        /// right edge, a column is appended and its index returned. Example: three columns 50 wide
        /// and x 70 give 1; x 120 gives 2; x 160 grows the grid to four columns and gives 3.
        /// </summary>
        public Int32 GetCol(Double x)
        {
            for (var i = 0; i < ColumnDefinitions.Count; i++)
            {
                if (ColumnDefinitions[i].Offset + ColumnDefinitions[i].ActualWidth > x)
                    return i;
            }
            ColCount = ColCount + 1;
            return ColumnDefinitions.Count - 1;
        }
        /// <summary>
        /// Same search as GetCol over row offsets and heights; a y below the last row's bottom edge
        /// appends a row and returns its index.
        /// </summary>
        public Int32 GetRow(Double y)
        {
            for (var i = 0; i < RowDefinitions.Count; i++)
            {
                if (RowDefinitions[i].Offset + RowDefinitions[i].ActualHeight > y)
                    return i;
            }
            RowCount = RowCount + 1;
            return RowDefinitions.Count - 1;
        }

        /// <summary>
        /// Returns the first child whose Grid.Column and Grid.Row values equal Col and Row, or
        /// null; a child spanning several cells is found only by its starting cell.
        /// </summary>
        public UIElement GetChildByColRow(Int32 Col, Int32 Row)
        {
            foreach (var child in InternalChildren.OfType<UIElement>())
            {
                if (Grid.GetColumn(child) == Col && Grid.GetRow(child) == Row)
                    return child;
            }

            return null;
        }

        /// <summary>
        /// Uses the preview event so the click sets the current cell before any child handles it;
        /// setting CurrentCol and then CurrentRow each redraws and scrolls, and a click past the
        /// last edge adds a column or row.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            var pos = e.GetPosition(this);

            CurrentCol = GetCol(pos.X);
            CurrentRow = GetRow(pos.Y);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            // The position is relative to the panel, the same space as the definition offsets that
            // GetCol and GetRow compare against.
            var pos = e.GetPosition(this);

            // Calls GetCol, so moving past the last column's right edge appends a column on every
            // event.
            HighlightCol = GetCol(pos.X);
            HighlightRow = GetRow(pos.Y);
        }
    }

    /// <summary>
    /// Draws the current cell and highlight cell rectangles for its parent GridPanel; both hit
    /// tests return null, so clicks and mouse moves pass through to the cells and the panel below.
    /// </summary>
    public class GridFocusRenderer : DrawingVisual
    {
        /// <summary>
        /// Set by the GridPanel constructor; while null, Update draws nothing.
        /// </summary>
        public GridPanel parent;

        /// <summary>
        /// The current-cell fill is 40% opaque white and the highlight fill 10%, so the highlight
        /// reads fainter.
        /// </summary>
        private static readonly Brush back = new SolidColorBrush(Colors.White) { Opacity = 0.4 };
        private static readonly Brush highback = new SolidColorBrush(Colors.White) { Opacity = 0.1 };

        private static readonly Pen s_evenDashPen = new Pen(Brushes.Black, 1) { DashStyle = DashStyles.Dash };

        static GridFocusRenderer()
        {
            s_evenDashPen.Freeze();
            back.Freeze();
        }

        protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
        {
            return null;
        }

        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            return null;
        }

        /// <summary>
        /// RenderOpen replaces all earlier content, so each call draws from scratch. A rectangle is
        /// drawn only for indices inside both definition collections and only when its row is at
        /// least 2 tall; it is inset 1 on each side. Example: a column at 100 that is 50 wide and a
        /// row at 0 that is 50 tall give the rect (101, 1, 48, 48).
        /// </summary>
        internal void Update()
        {
            using (var dc = RenderOpen())
            {
                if (parent != null)
                {
                    var grid = parent;
                    if (grid != null)
                    {
                        if (parent.CurrentCol > -1 &&
                            parent.CurrentRow > -1 &&
                            grid.ColumnDefinitions.Count > parent.CurrentCol &&
                            grid.RowDefinitions.Count > parent.CurrentRow)
                        {
                            var column = grid.ColumnDefinitions[parent.CurrentCol];
                            var row = grid.RowDefinitions[parent.CurrentRow];
                            if (row.ActualHeight >= 2d)
                            {
                                double width = column.ActualWidth - 2;
                                double height = row.ActualHeight - 2;
                                if (width < 0)
                                    width = 0;
                                if (height < 0)
                                    height = 0;
                                dc.DrawRectangle(back, s_evenDashPen,
                                                            new Rect(new Point(column.Offset + 1, row.Offset + 1),
                                                                     new Size(width, height)));
                            }
                        }

                        // The highlight is drawn after the current cell, so where both mark the
                        // same cell the fainter fill lies on top.
                        if (parent.HighlightCol > -1 &&
                            parent.HighlightRow > -1 &&
                            grid.ColumnDefinitions.Count > parent.HighlightCol &&
                            grid.RowDefinitions.Count > parent.HighlightRow)
                        {
                            var highColumn = grid.ColumnDefinitions[parent.HighlightCol];
                            var highRow = grid.RowDefinitions[parent.HighlightRow];

                            var highWidth = highColumn.ActualWidth - 2;
                            var highHeight = highRow.ActualHeight - 2;

                            if (highWidth < 0)
                                highWidth = 0;
                            if (highHeight < 0)
                                highHeight = 0;

                            if (highRow.ActualHeight >= 2d)
                            {
                                dc.DrawRectangle(highback, s_evenDashPen,
                                                new Rect(new Point(highColumn.Offset + 1, highRow.Offset + 1),
                                                         new Size(highWidth, highHeight)));
                            }
                        }
                    }
                }
            }
        }
    }
}
