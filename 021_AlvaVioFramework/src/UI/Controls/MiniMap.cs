/*
 * Shows a scaled preview of the scroll viewer behind the VisualInstance set as Document, and a
 * frame marking the part currently in view. Document changes detach the old ScrollChanged handler
 * and queue FullUpdate, which attaches the handler, places the frame and queues a brush rebuild.
 * RecalcWindow turns scroll offsets into frame coordinates, and dragging the thumb turns them back
 * into scroll offsets. The mouse wheel zooms through ScaleService, the middle button resets the
 * zoom to 1, and a left drag adds a rubber band adorner. The internalChange flag stops frame
 * recalculation while a drag is scrolling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Services;
using System.Windows.Input;
using AlvaVio.Framework.UI.Adorners;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Controls
{
    public class MiniMap : UserControl, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Current document instance, set only from the Document property callback; every scroll
        /// lookup goes through it.
        /// </summary>
        private VisualInstance Inst = null;
        private MiniMapThumb Thumb = null;
        public static DependencyProperty BrushWidthProperty = DependencyProperty.Register("BrushWidth", typeof(double), typeof(MiniMap));
        public static DependencyProperty BrushHeightProperty = DependencyProperty.Register("BrushHeight", typeof(double), typeof(MiniMap));
        public static DependencyProperty BrushProperty = DependencyProperty.Register("Brush", typeof(Brush), typeof(MiniMap), new PropertyMetadata(OnPropertyChanged));
        public static DependencyProperty MiniMapModeProperty = DependencyProperty.Register("MiniMapMode", typeof(MiniMapMode), typeof(MiniMap), new PropertyMetadata(OnPropertyChanged));
        public static DependencyProperty WindowWidthProperty = DependencyProperty.Register("WindowWidth", typeof(double), typeof(MiniMap), new PropertyMetadata(OnPropertyChanged));
        public static DependencyProperty WindowHeightProperty = DependencyProperty.Register("WindowHeight", typeof(double), typeof(MiniMap), new PropertyMetadata(OnPropertyChanged));
        public static DependencyProperty WindowPosXProperty = DependencyProperty.Register("WindowPosX", typeof(double), typeof(MiniMap), new PropertyMetadata(OnPropertyChanged));
        public static DependencyProperty WindowPosYProperty = DependencyProperty.Register("WindowPosY", typeof(double), typeof(MiniMap), new PropertyMetadata(OnPropertyChanged));

        public static DependencyProperty DocumentProperty = DependencyProperty.Register("Document", typeof(object), typeof(MiniMap), 
            new PropertyMetadata(OnPropertyChanged));

        static MiniMap()
        {
            //This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MiniMap), new FrameworkPropertyMetadata(typeof(MiniMap)));
        }

        public MiniMap()
        {
            this.SizeChanged += new SizeChangedEventHandler(MiniMap_SizeChanged);
            this.Loaded += new RoutedEventHandler(MiniMap_Loaded);
            this.Unloaded += new RoutedEventHandler(MiniMap_Unloaded);
        }


        /// <summary>
        /// Detaches the drag handler but keeps the Thumb reference, so Loaded can detach it again
        /// before looking the part up.
        /// </summary>
        void MiniMap_Unloaded(object sender, RoutedEventArgs e)
        {
            if (Thumb != null)
            {
                Thumb.DragDelta -= Thumb_DragDelta;
            }
        }

        void MiniMap_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing first means a second Loaded event does not attach the drag handler twice.
            if (Thumb != null)
            {
                Thumb.DragDelta -= Thumb_DragDelta;
            }
            Thumb = this.GetTemplateChild("PART_Thumb") as MiniMapThumb;
            if (Thumb != null)
            {
                Thumb.DragDelta += new DragDeltaEventHandler(Thumb_DragDelta);
            }
        }

        /// <summary>
        /// Resolves the scroll viewer through the instance's ItemSelectionService. It returns null
        /// when there is no instance, no service, or when Scroll is not a ViewportScrollViewer.
        /// </summary>
        ScrollViewer GetScroll(VisualInstance inst = null)
        {
            if (inst == null)
                inst = this.Inst;
            if (inst == null)
                return null;

            var selector = inst.GetService<ItemSelectionService>();
            return selector?.Scroll as AlvaVio.Framework.Designer.UI.Controls.ViewportScrollViewer;
        }

        /// <summary>
        /// While true, RecalcWindow returns at once, so the frame is not recomputed in the middle
        /// of a drag's own scrolling.
        /// </summary>
        bool internalChange = false;
        void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var scroll = GetScroll();
            if (scroll == null)
                return;

            internalChange = true;

            // Converts preview pixels to content pixels. With ExtentWidth 4000 and BrushWidth 200,
            // scalex is 20, so a 5 pixel drag moves the offset by 100.
            var scalex = scroll.ExtentWidth / BrushWidth;
            var scaley = scroll.ExtentHeight / BrushHeight;

            double posx = scroll.HorizontalOffset + e.HorizontalChange * scalex;
            // Clamps the offset so the viewport stays inside the extent. With extent 4000,
            // viewport 1000 and a new offset of 3050, the sum 4050 is too large and the offset
            // becomes 3000. The check against 0 comes last, so it wins when the viewport is wider
            // than the extent.
            if (posx + scroll.ViewportWidth > scroll.ExtentWidth) posx = scroll.ExtentWidth - scroll.ViewportWidth;
            if (posx < 0) posx = 0;
            scroll.ScrollToHorizontalOffset(posx);

            double posy = scroll.VerticalOffset + e.VerticalChange * scaley;
            if (posy + scroll.ViewportHeight > scroll.ExtentHeight) posy = scroll.ExtentHeight - scroll.ViewportHeight;
            if (posy < 0) posy = 0;
            scroll.ScrollToVerticalOffset(posy);

            internalChange = false;
        }

        /// <summary>
        /// Detaches itself from the instance's visual element so it runs only once, then schedules
        /// a brush rebuild.
        /// </summary>
        void el_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.Inst != null && this.Inst.VisualCreator != null)
            {
                var fe = this.Inst.VisualCreator.VisualElement as FrameworkElement;
                if (fe != null)
                    fe.Loaded -= el_Loaded;
            }

            UpdateBrush();
        }

        /// <summary>
        /// Passes the rebuild to the UI service's LazyInvoke with an argument of 100 instead of
        /// building the brush at once.
        /// </summary>
        void UpdateBrush()
        {
            var service = SystemServices.Instance.GetService<IUIService>();
            service.LazyInvoke(() => InternalUpdateBrush(), 100);
        }

        void InternalUpdateBrush()
        {
            var scroll = GetScroll();
            // Uniform stretch keeps the content's aspect ratio inside the preview area. A missing
            // viewer clears the preview.
            if (scroll != null)
                Brush = new VisualBrush(scroll.Content as Visual) { Stretch = Stretch.Uniform };
            else
                Brush = null;
        }

        void MiniMap_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RecalcWindow();
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Every press clears the Escape state, so a new left drag can show the rubber band
            // again.
            _escaped = false;
            if (e.MiddleButton == MouseButtonState.Pressed)
            {
                var scroll = GetScroll();
                if (scroll != null)
                {
                    // Reaches ScaleService through the DataContext of the scrolled content, not
                    // through Inst.
                    var inst = (scroll.Content as FrameworkElement).DataContext as VisualInstance;
                    var scaleService = inst.FindService<ScaleService>(true);
                    if (scaleService != null)
                        scaleService.Scale = 1;
                }

            }
            else if (e.ChangedButton == MouseButton.Left)
            {
                // Stores the left-press point in control coordinates. OnPreviewMouseMove uses it
                // as the adorner's anchor.
                rubberbandSelectionStartPoint = e.GetPosition(this);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {

            if (e.IsRepeat)
                return;

            switch (e.Key)
            {
                case Key.Escape:
                    // Escape removes a rubber band only if one has been created, and blocks a new
                    // one until the next mouse press.
                    if(rubber != null)
                    {
                        var adornerLayer = AdornerLayer.GetAdornerLayer(this);
                        if (adornerLayer != null)
                        {
                            adornerLayer.Remove(rubber);
                            _escaped = true;
                        }
                    }
                    break;
            }
        }

        protected Point? rubberbandSelectionStartPoint = null;
        private RubberbandAdorner rubber = null;
        private bool _escaped = false;
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            try
            {
                // Releasing the left button ends the gesture, so a later drag needs a new press to
                // set a start point.
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    rubberbandSelectionStartPoint = null;
                    return;
                }

                if (!_escaped && rubberbandSelectionStartPoint.HasValue)
                {
                    var adornerLayer = AdornerLayer.GetAdornerLayer(this);
                    if (adornerLayer != null)
                    {
                        var adorners = adornerLayer.GetAdorners(this);
                        // Creates a new adorner only when the current one is not already in the
                        // layer. A drag therefore keeps one rubber band instead of adding one per
                        // mouse move.
                        if (adorners == null || !adorners.Contains(rubber))
                        {
                            rubber = new RubberbandAdorner(this, rubberbandSelectionStartPoint, SelectorMode.RubberScale, null)
                                {GetItem = GetItem};
                            adornerLayer.Add(rubber);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions during the move are logged and not rethrown.
                TimedTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Passed to the adorner as its GetItem delegate. It maps an element to the ItemInstance of
        /// the VisualInstance in its DataContext.
        /// </summary>
        protected Object GetItem(FrameworkElement item)
        {
            VisualInstance vi = ((VisualInstance)(item.DataContext));

            return vi.ItemInstance;
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            var scroll = GetScroll();
            if (scroll == null)
                return;
            FrameworkElement el = scroll.Content as FrameworkElement;
            if (el == null)
                return;
            var inst = (el.DataContext) as VisualInstance;
            var scaleService = inst.FindService<ScaleService>(true);
            if (scaleService == null)
                return;

            // One standard wheel notch of 120 gives 0.1, so the scale is multiplied by 1.1, and a
            // notch the other way multiplies it by 0.9.
            var scale = 0.1 * e.Delta / 120;
            scaleService.Scale *= scale + 1;

            // The frame's fraction of the preview width is applied to the extent grown by the same
            // factor. With WindowPosX 50, BrushWidth 200, ExtentWidth 4000 and a factor of 1.1, this
            // gives 0.25 * 4000 * 1.1 = 1100.
            var posx = (WindowPosX / BrushWidth) * scroll.ExtentWidth * (scale + 1);
            var posy = (WindowPosY / BrushHeight) * scroll.ExtentHeight * (scale + 1);
            scroll.ScrollToHorizontalOffset(posx);
            scroll.ScrollToVerticalOffset(posy);
        }

        /// <summary>
        /// Plain CLR wrappers around ActualWidth and ActualHeight. RecalcWindow uses ActWidth when
        /// the preview spans the full control width.
        /// </summary>
        public double ActWidth
        {
            get { return this.ActualWidth; }
        }

        public double ActHeight
        {
            get { return this.ActualHeight; }
        }

        /// <summary>
        /// Masshtabirovanie predstavleniya
        /// </summary>
        public double BrushWidth
        {
            get { return (double)GetValue(BrushWidthProperty); }
            set { SetValue(BrushWidthProperty, value); }
        }


        /// <summary>
        /// Masshtabirovanie predstavleniya
        /// </summary>
        public double BrushHeight
        {
            get { return (double)GetValue(BrushHeightProperty); }
            set { SetValue(BrushHeightProperty, value); }
        }

        /// <summary>
        /// The preview keeps the content's width-to-height ratio. Content of 4000 by 2000 (ratio 2)
        /// in a 200 by 200 control (ratio 1) gives BrushWidth 200 and BrushHeight 200 / 2 * 1 =
        /// 100.
        /// </summary>
        void RecalcWindow()
        {
            if (internalChange)
                return;

            var scroll = GetScroll();
            if (scroll != null)
            {
                var el = scroll.Content as FrameworkElement;

                //скорректировать коэффициенты масштабирования мини карты с учетом размера печатного поля
                double ElHW = el.ActualWidth / ((FrameworkElement)el).ActualHeight;
                double ThisHW = ((FrameworkElement)this).ActualWidth / ((FrameworkElement)this).ActualHeight;

                if (ThisHW < ElHW)
                {
                    BrushWidth = ActWidth;
                }
                else
                {
                    BrushWidth = ((FrameworkElement)this).ActualWidth / ThisHW * ElHW;
                }

                if (ThisHW > ElHW)
                {
                    BrushHeight = ((FrameworkElement)this).ActualHeight;
                }
                else
                {
                    BrushHeight = ((FrameworkElement)this).ActualHeight / ElHW * ThisHW;
                }

                // The frame is the viewport's share of the extent, scaled to the preview. A
                // viewport of 1000 in an extent of 4000 with BrushWidth 200 gives a frame 50 wide,
                // and it is capped at the preview size.
                WindowWidth = BrushWidth / scroll.ExtentWidth * scroll.ViewportWidth;
                WindowHeight = BrushHeight / scroll.ExtentHeight * scroll.ViewportHeight;
                if (WindowWidth > BrushWidth) WindowWidth = BrushWidth;
                if (WindowHeight > BrushHeight) WindowHeight = BrushHeight;
                // An offset of 1000 out of 4000 puts the frame at 1000 / 4000 * 200 = 50.
                WindowPosX = scroll.HorizontalOffset / scroll.ExtentWidth * BrushWidth;
                WindowPosY = scroll.VerticalOffset / scroll.ExtentHeight * BrushHeight;
                // A zero extent with a zero offset divides 0 by 0 and gives NaN, so the position
                // falls back to 0.
                if (double.IsNaN(WindowPosX))
                    WindowPosX = 0;
                if (double.IsNaN(WindowPosY))
                    WindowPosY = 0;
            }
        }

        /// <summary>
        /// Every scroll event moves the frame. The brush is rebuilt only when the extent or
        /// viewport size changes, not for an offset change alone.
        /// </summary>
        private void Panel_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            RecalcWindow();

            if (e.ExtentHeightChange != 0 || e.ExtentWidthChange != 0 || e.ViewportHeightChange != 0 || e.ViewportWidthChange != 0)
                UpdateBrush();
        }

        /// <summary>
        /// Изображение для отображения
        /// </summary>
        public Brush Brush
        {
            get { return (Brush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value);  }
        }

        public MiniMapMode MiniMapMode
        {
            get { return (MiniMapMode)GetValue(MiniMapModeProperty); }
            set { SetValue(MiniMapModeProperty, value); }
        }

        public double WindowWidth
        {
            get { return (double)GetValue(WindowWidthProperty); }
            set { SetValue(WindowWidthProperty, value); }
        }

        public double WindowHeight
        {
            get { return (double)GetValue(WindowHeightProperty); }
            set { SetValue(WindowHeightProperty, value); }
        }

        public double WindowPosX
        {
            get { return (double)GetValue(WindowPosXProperty); }
            set { SetValue(WindowPosXProperty, value); }
        }

        public double WindowPosY
        {
            get { return (double)GetValue(WindowPosYProperty); }
            set { SetValue(WindowPosYProperty, value); }
        }

        public object Document
        {
            //Данная зависимость обеспечивае перерисовку объекта
            get { return GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared callback for every registered property except BrushWidth and BrushHeight. Only
        /// Document has extra work; the rest just raise PropertyChanged.
        /// </summary>
        protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MiniMap me = (MiniMap)d;
            switch (e.Property.Name)
            {
                case "Document":
                    // These assignments pass through this same callback again and raise their own
                    // PropertyChanged notifications.
                    me.Brush = null;
                    me.WindowWidth = 0;
                    me.WindowHeight = 0;
                    var inst = e.OldValue as VisualInstance;
                    if (inst != null)
                    {
                        // The old viewer is found through the old instance passed in, because Inst
                        // already points at the new one.
                        var scroll = me.GetScroll(inst);
                        if (scroll != null)
                            scroll.ScrollChanged -= me.Panel_ScrollChanged;
                    }
                    me.Inst = e.NewValue as VisualInstance;
                    // A null new document returns before the notification, so PropertyChanged is
                    // not raised for Document in that case.
                    if (me.Inst == null)
                        return;

                    var service = SystemServices.Instance.GetService<IUIService>();
                    // Setup waits on LazyInvoke with an argument of 1000, so it runs after this
                    // callback instead of inside it.
                    service.LazyInvoke(() => me.FullUpdate(), 1000);
                    break;
            }
            me.NotifyPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// Raises the INotifyPropertyChanged event with the dependency property's registered name.
        /// </summary>
        private void NotifyPropertyChanged(string s)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(s));
        }

        private void FullUpdate()
        {
            var scroll = GetScroll();
            if (scroll != null)
            {
                // Removing before adding keeps exactly one ScrollChanged subscription, however
                // many times FullUpdate runs for the same viewer.
                scroll.ScrollChanged -= Panel_ScrollChanged;
                scroll.ScrollChanged += Panel_ScrollChanged;
            }

            RecalcWindow();
            UpdateBrush();
        }

        /// <summary>
        /// Detaches from the thumb, the scroll viewer and the element's Loaded event, then clears
        /// the references.
        /// </summary>
        public void Dispose()
        {
            if (Thumb != null)
            {
                Thumb.DragDelta -= Thumb_DragDelta;
            }

            // Must run before Inst is cleared, because GetScroll finds the viewer through Inst.
            var scroll = GetScroll();
            if (scroll != null)
            {
                scroll.ScrollChanged -= Panel_ScrollChanged;
            }

            var fe = Inst?.VisualCreator?.VisualElement as FrameworkElement;
            if (fe != null)
                fe.Loaded -= el_Loaded;

            Brush = null;
            Inst = null;
            Thumb = null;
            rubber = null;
        }
    }
}
