/*
 * Draws a translucent, dash-outlined band over the adorned panel while the left button is dragged,
 * and after release either selects the items under the band or zooms the view to it. The
 * constructor fixes the start point, OnMouseMove keeps updating the end point, and OnRender draws
 * the rectangle between them. OnMouseUp removes the adorner from its layer and starts a
 * background-priority timer. The timer's single tick runs UpdateSelection or UpdateScale,
 * depending on Shift and Mode. UpdateSelection hit-tests the band through MyHitTestFilter and
 * MyCallback, which fill `found`, filters the hits by SelectType into selectList, and passes the
 * result to ItemSelectionService.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Library.Property;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI.Services.Visual;

namespace AlvaVio.Framework.UI.Adorners
{
    /// <summary>
    ///     Реализует выделение и масштабирование рамкой на рабочей поверхности
    /// </summary>
    public class RubberbandAdorner : Adorner
    {
        /// <summary>Perform preview</summary>
        public const bool ShowPreview = false;

        /// <summary>Found visual elements.</summary>
        private readonly Dictionary<VisualInstance, FrameworkElement> found = new Dictionary<VisualInstance, FrameworkElement>();

        /// <summary>Adorner layer reference.</summary>
        private readonly AdornerLayer adornerLayer;

        /// <summary>Brush to paint adorner.</summary>
        private readonly Brush AdornerBrush = new SolidColorBrush(new Color { A = 50, R = 128, G = 128, B = 255 });

        /// <summary>
        /// Snapshot of the selection service's CurrentSelection taken in the constructor, with each
        /// item as both key and value. It stays null when the adorned element's DataContext is not
        /// a VisualInstance, because the constructor returns before creating it.
        /// </summary>
        private readonly Dictionary<object, object> PreviousSelected;

        /// <summary>Rubberband line</summary>
        private readonly Pen rubberbandPen = new Pen(Brushes.LightSlateGray, 1)
        {
            DashStyle = new DashStyle(new double[] {2}, 1)
        };

        /// <summary>Selected items.</summary>
        private readonly Dictionary<object, object> selectList = new Dictionary<object, object>();

        /// <summary>Selection service reference.</summary>
        private readonly SelectionService selectionService;

        /// <summary>
        /// Last cursor position relative to the adorner, set by OnMouseMove while the left button
        /// is held. While it is null nothing is drawn, and both UpdateSelection and UpdateScale
        /// return without doing anything.
        /// </summary>
        private Point? endPoint = null;

        /// <summary>
        /// Maps a hit element to the object stored in selectList and handed to the selection
        /// service. The default returns the element's DataContext, and callers may assign another
        /// mapping.
        /// </summary>
        public Func<FrameworkElement, object> GetItem = GetItemDefault;

        /// <summary>
        /// Drag origin given to the constructor. UpdateScale may swap coordinates between this and
        /// endPoint so that this point becomes the top-left corner.
        /// </summary>
        private Point? startPoint = null;

        /// <summary>
        /// Chosen on the timer tick: Select runs UpdateSelection and RubberScale runs UpdateScale.
        /// Holding Shift forces UpdateScale whatever the mode.
        /// </summary>
        public SelectorMode Mode = SelectorMode.Select;

        /// <summary>
        /// When non-null, both selection types skip hit items whose ItemType does not satisfy
        /// Is(ItemsType).
        /// </summary>
        private ItemType ItemsType = null;

        /// <summary>
        /// Intersect takes items whose bounds overlap the band and Full takes only items lying
        /// wholly inside it. Any other value leaves selectList empty after hit testing.
        /// </summary>
        public RubberSelectType SelectType
        {
            get;
            set;
        }

        /// <summary>
        /// Не выполнять проверку потомков при выборе
        /// </summary>
        public bool SkipCheckChilds
        {
            get;
            set;
        } = false;

        /// <summary>
        /// Выбирать только потомков контекста
        /// </summary>
        public bool SelectOnlyRootContext
        {
            get;
            set;
        } = false;

        /// <summary>
        /// Родительский элемент 
        /// </summary>
        public ItemInstance RedirectInstance { get; set; }

        /// <summary>
        /// Добавлять элемент у которого отрисовывается выделение в список выделенных
        /// </summary>
        public bool SelectSelf { get; set; } = false;


        #region Timer Update
        /// <summary>
        /// Created only when the constructor gets past its DataContext check. Otherwise it stays
        /// null, and the null-conditional start in OnMouseUp skips the update.
        /// </summary>
        private DispatcherTimer UpdateTimer;

        /// <summary>
        /// Background priority places the tick after higher-priority dispatcher work such as input
        /// and rendering. The default zero interval lets it fire as soon as the dispatcher reaches
        /// that priority.
        /// </summary>
        private void InitUpdateTimer()
        {
            UpdateTimer = new DispatcherTimer(DispatcherPriority.Background);
            UpdateTimer.Tick += UpdateTimer_Tick;
        }

        /// <summary>
        /// The tick reads the keyboard modifiers at the moment it runs, not at mouse release.
        /// </summary>
        private void UpdateTimer_Tick(object sender, EventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
            {
                UpdateScale();
            }
            else
            {
                switch (Mode)
                {
                    case SelectorMode.Select:
                        UpdateSelection();
                        break;
                    case SelectorMode.RubberScale:
                        UpdateScale();
                        break;
                }
            }
            // Stopping the timer makes it fire once. Without this the selection or zoom would be
            // repeated on every interval.
            UpdateTimer.Stop();
        }
        #endregion

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="adornedElement">Панель, на которой происходит перетаскивание</param>
        /// <param name="dragStartPoint">Стартовая позиция курсора</param>
        /// <param name="mode">Инструмент (выделение или масштабирование)</param>
        /// <param name="itemsType">Тип объектов, которые можно выбирать</param>
        public RubberbandAdorner(UIElement adornedElement, Point? dragStartPoint, SelectorMode mode, ItemType itemsType)
            : base(adornedElement)
        {
            startPoint = dragStartPoint;
            Mode = mode;
            ItemsType = itemsType;
            // The adorned element must be a FrameworkElement. If its DataContext is not a
            // VisualInstance, the constructor stops here, leaving the selection service, layer and
            // timer unset, so the adorner can draw but never selects, zooms or removes itself.
            var item = ((FrameworkElement)AdornedElement).DataContext as VisualInstance;
            if (item == null)
            {
                return;
            }

            selectionService = item.ProjectInstance.GetService<SelectionService>();
            this.PreviousSelected = new Dictionary<object, object>();
            if (selectionService != null)
            {
                foreach (ItemInstance last in selectionService.CurrentSelection)
                {
                    this.PreviousSelected.Add(last, last);
                }
            }
            
            // The layer is kept so that both mouse handlers can remove this adorner when the drag
            // ends.
            adornerLayer = AdornerLayer.GetAdornerLayer(AdornedElement);
            InitUpdateTimer();
        }

        /// <summary>
        /// Capturing the mouse keeps move and release events coming when the cursor leaves the
        /// panel.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!IsMouseCaptured)
                {
                    CaptureMouse();
                }

                // The same point is used to draw the band and as the rectangle hit-tested against
                // AdornedElement.
                endPoint = e.GetPosition(this);

                InvalidateVisual();
            }
            else
            {
                // If the button was released without a MouseUp reaching this adorner, it is
                // removed without starting the timer, so neither selection nor zoom happens.
                ReleaseMouseCapture();
                if (adornerLayer != null)
                {
                    adornerLayer.Remove(this);
                }
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }
            // The update is deferred to the timer tick instead of running inside this handler.
            UpdateTimer?.Start();
            if (adornerLayer != null)
            {
                adornerLayer.Remove(this);
            }
            e.Handled = true;
        }

        /// <summary>
        ///     Рендеринг линий рамочки и очистка плана
        /// </summary>
        /// <param name="dc">Поверхность рисования</param>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // Clipping to the adorned element's size keeps the band from being drawn outside the
            // panel.
            dc.PushClip(new RectangleGeometry(new Rect(AdornedElement.RenderSize)));
            // A transparent fill over the whole adorner makes every point of it hit-testable, so
            // mouse events arrive over empty areas too.
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));

            // Rect built from two points is normalized, so dragging in any direction draws the
            // same box.
            if (startPoint != null && endPoint != null) dc.DrawRectangle(AdornerBrush, rubberbandPen, new Rect(startPoint.Value, endPoint.Value));

            dc.Pop();
        }

        //Default GetItemImplementation
        private static object GetItemDefault(FrameworkElement item)
        {
            return item.DataContext;
        }

        /// <summary>
        /// Collects into `found` the VisualInstance of each hit element, paired with that element.
        /// It returns Continue in every case so that the whole band is scanned.
        /// </summary>
        public HitTestResultBehavior MyCallback(HitTestResult result)
        {
            if (!(AdornedElement is FrameworkElement))
            {
                return HitTestResultBehavior.Continue;
            }

            var adornedElement = (FrameworkElement)AdornedElement;
            var thisItem = adornedElement.DataContext;
            
            var thisVisualItem = thisItem as VisualInstance;

            if (result == null)
                return HitTestResultBehavior.Continue;

            if (!(result.VisualHit is FrameworkElement))
            {
                return HitTestResultBehavior.Continue;
            }

            var visualElement = ((FrameworkElement)result.VisualHit);
            var obj = visualElement.DataContext as VisualInstance;

            if (obj == null)
            {               
                return HitTestResultBehavior.Continue;
            }
            
            // In this mode only instances listed in OrderedChilds of the context item, or of
            // RedirectInstance when it is set, are kept. The ContainsKey check stops a second
            // visual of the same instance from raising a duplicate-key error.
            if (SelectOnlyRootContext)
            {
                var instance = thisVisualItem.ItemInstance;

                if (RedirectInstance != null)
                {
                    instance = RedirectInstance;
                }

                if(instance!= null)
                { 
                    if (instance.OrderedChilds.Contains(obj.ItemInstance))
                    {
                        if (!found.ContainsKey(obj))
                        {
                            found.Add(obj, visualElement);
                        }
                    }
                }
            }
            else
            {
                // Here the context item is skipped unless SelectSelf is set. Removing before
                // adding lets repeated hits on one instance keep the latest visual without a
                // duplicate-key error.
                if (!SelectSelf && obj.ItemInstance == thisVisualItem.ItemInstance) //пропускаем себя
                    return HitTestResultBehavior.Continue;
                found.Remove(obj);

                var instance = thisVisualItem.ItemInstance;

                if (RedirectInstance!= null)
                {
                    instance = RedirectInstance;
                }

                // Only instances whose ParentsList contains the context instance (or
                // RedirectInstance) are kept.
                if (!obj.ItemInstance.ParentsList.Contains(instance))
                {
                    return HitTestResultBehavior.Continue;
                }
                found.Add(obj, visualElement);
            }                

            return HitTestResultBehavior.Continue;
        }

        /// <summary>
        /// Collapsed, hidden or non-hit-test-visible elements are pruned together with their whole
        /// subtree, so nothing inside them reaches MyCallback.
        /// </summary>
        public HitTestFilterBehavior MyHitTestFilter(DependencyObject o)
        {
            if (o is UIElement)
            {
                var visibility = (((UIElement)o).Visibility);
                if (visibility != Visibility.Visible)
                {
                    return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
                }
               
                bool isHitTestVisible = ((UIElement)o).IsHitTestVisible;
                if (!isHitTestVisible)
                    return HitTestFilterBehavior.ContinueSkipSelfAndChildren;

            }
            return HitTestFilterBehavior.Continue;
        }

        private void UpdateScale()
        {
            if (startPoint == null || endPoint == null)
                return;

            // Swapping coordinates puts the smaller X and Y into startPoint, so the offsets below
            // use the band's top-left corner.
            if (startPoint.Value.X > endPoint.Value.X)
            {
                var tmp = startPoint.Value.X;
                startPoint = new Point(endPoint.Value.X, startPoint.Value.Y);

                endPoint = new Point(tmp, endPoint.Value.Y);
            }

            if (startPoint.Value.Y > endPoint.Value.Y)
            {
                var tmp = startPoint.Value.Y;
                startPoint = new Point(startPoint.Value.X, endPoint.Value.Y);
                endPoint = new Point(endPoint.Value.X, tmp);
            }

            var rect = new Rect(startPoint.Value, endPoint.Value);

            var uiElement = ((FrameworkElement)AdornedElement).DataContext as VisualInstance;
            // Without a ViewportService the method returns. Without a ScaleService neither the
            // scale nor the offsets change.
            var viewportService = uiElement.FindService<ViewportService>(true);
            if (viewportService == null)
                return;

            var scaleService = uiElement.FindService<ScaleService>(true);

            if (scaleService != null)
            {
                double curScale = scaleService.Scale;
                // Dividing the band size by curScale turns it into unscaled content size, and Min
                // keeps the whole band visible. Example: curScale 1, viewport 800x600, band
                // (100,50)-(300,250) gives min(800/200, 600/200) = 3.
                var newScale = Math.Min(viewportService.ViewportWidth/(Math.Abs(endPoint.Value.X - startPoint.Value.X)/curScale),
                        viewportService.ViewportHeight / (Math.Abs(endPoint.Value.Y - startPoint.Value.Y) / curScale));

                scaleService.Scale = newScale;

                // Continuing the example, the horizontal offset grows by 100/1*3 = 300 and the
                // vertical offset by 50/1*3 = 150.
                viewportService.HorizontalOffset = viewportService.HorizontalOffset + (startPoint.Value.X/curScale*scaleService.Scale);
                viewportService.VerticalOffset = viewportService.VerticalOffset + (startPoint.Value.Y/curScale*scaleService.Scale);
            }
        }       

        /// <summary>
        /// Needs the selection service and both points. The result goes to ItemSelectionService as
        /// item instances in selectList together with their visuals in selectionItems.
        /// </summary>
        private void UpdateSelection()
        {
            if (selectionService == null)
            {
                return;
            }

            if (startPoint == null || endPoint == null)
            {
                return;
            }

            var rect = new Rect(startPoint.Value, endPoint.Value);
            // MyCallback only adds entries, so `found` must be emptied before each hit test.
            found.Clear();

            // Geometry hit testing reports every visual intersecting the band, in AdornedElement
            // coordinates, after MyHitTestFilter has pruned branches.
            VisualTreeHelper.HitTest(AdornedElement, MyHitTestFilter, 
                MyCallback,
                new GeometryHitTestParameters(new RectangleGeometry(rect)));
            selectList.Clear();

            var selectionItems = new List<VisualInstance>();

            switch (SelectType)
            {
                case RubberSelectType.Intersect:
                    #region Select Intersect
                    foreach (var child in found.Reverse())
                    {
                        var item = child.Value;

                        var enclosingBounds = VisualTreeHelper.GetDescendantBounds(item);
                        // Empty bounds usually mean the element has not been laid out yet, so a
                        // layout pass is forced before the bounds are measured again.
                        if(enclosingBounds == Rect.Empty)
                        {
                            item.UpdateLayout();
                        }
                        enclosingBounds = VisualTreeHelper.GetDescendantBounds(item);

                        if (item.IsDescendantOf(AdornedElement))
                        {
                            // The bounds are transformed into AdornedElement space so they can be
                            // compared with the band rectangle.
                            var widgetBounds = item.TransformToAncestor(AdornedElement).TransformBounds(enclosingBounds);
                            var newSelectItem = GetItem(item);

                            if (newSelectItem == null)
                            {
                                continue;
                            }

                            // The item is cast to ItemInstance for the type check. The null check
                            // above has already dropped hits that map to nothing.
                            if (ItemsType != null && !(newSelectItem as ItemInstance).ItemType.Is(ItemsType))
                            {
                                continue;
                            }

                            // Of two listed items where IsChild returns true for one against the
                            // other, the one IsChild was called on stays. A new item is not added
                            // under such an entry, and entries the new item claims are removed
                            // together with their visuals.
                            if (!SkipCheckChilds)
                            {
                                if (rect.IntersectsWith(widgetBounds))
                                {
                                    if (!selectList.ContainsKey(newSelectItem))
                                    {
                                        var foundKey = selectList.Where(c => (c.Value as ItemInstance).IsChild(newSelectItem as ItemInstance));
                                        if (!foundKey.Any())
                                        {
                                            selectList.Add(newSelectItem, newSelectItem);
                                            selectionItems.Add(child.Key);
                                        }
                                    }


                                    var foundValues = selectList.Where(c => newSelectItem != c.Value && ((ItemInstance)newSelectItem).IsChild(c.Value as ItemInstance)).ToList();
                                    foreach (var foundNodeValue in foundValues)
                                    {
                                        selectList.Remove(foundNodeValue.Key);
                                        var rem = found.Select(c=>c.Key).FirstOrDefault(c => c.ItemInstance == foundNodeValue.Key);
                                        if (rem != null)
                                        {
                                            selectionItems.Remove(rem);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With SkipCheckChilds set, every hit passing the type filter is
                                // added without any overlap or relation check.
                                selectList.Add(newSelectItem, newSelectItem);
                                selectionItems.Add(child.Key);
                            }
                        }
                    }
                    #endregion
                    break;
                case RubberSelectType.Full:
                    #region Select Full
                    foreach (var child in found.Reverse())
                    {
                        var item = child.Value;
                        var enclosingBounds = VisualTreeHelper.GetDescendantBounds(item);
                        if (enclosingBounds.IsEmpty)
                        {
                            item.UpdateLayout();
                            enclosingBounds = VisualTreeHelper.GetDescendantBounds(item);
                        }

                        if (item.IsDescendantOf(AdornedElement))
                        {
                            var widgetBounds = item.TransformToAncestor(AdornedElement).TransformBounds(enclosingBounds);
                            var newSelectItem = GetItem(item);

                            if (newSelectItem == null)
                            {
                                continue;
                            }


                            if (ItemsType != null && !(newSelectItem as ItemInstance).ItemType.Is(ItemsType))
                            {
                                continue;
                            }

                            // Full mode takes only items whose transformed bounds lie entirely
                            // inside the band. The matching VisualInstance is looked up in `found`
                            // by its ItemInstance.
                            if (rect.Contains(widgetBounds) && !selectList.ContainsKey(newSelectItem))
                            {
                                selectList.Add(newSelectItem, newSelectItem);
                                var rem = found.Select(c => c.Key).FirstOrDefault(c => c.ItemInstance == newSelectItem);
                                if (rem != null)
                                {
                                    selectionItems.Add(rem);
                                }
                            }
                        }
                    }
                    #endregion
                    break;
            }

            var add = false;
            // With Ctrl or Shift held, the previous selection is merged into the new one.
            if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0)
            {
                var adornedElement = AdornedElement as FrameworkElement;
                if (adornedElement != null)
                {
                    var dataContext = adornedElement.DataContext;
                    var visualInstance = dataContext as VisualInstance;

                    // Если выделен 1 объект. то об этом говорит запись 1 объекта в коллекции PreviousSelected.
                    if (PreviousSelected.Count == 1)
                    {
                        // Если ключ совпадает с текущим выбранным объектом, то значит по нему произошло нажатие.
                        if(PreviousSelected.First().Key == visualInstance.ItemInstance)
                        {
                            // When the only previously selected item is the context item itself,
                            // it is dropped and `add` is set, so OnSelect uses Replace.
                            PreviousSelected.Clear();
                            add = true;
                        }
                    }

                    // Если выделен 1 объект. то об этом говорит запись 1 объекта в коллекции PreviousSelected.
                    if (PreviousSelected.Count == 1 && found.Count > 0)
                    {
                        // Если ключ совпадает с родителем первого найденного объекта.
                        if (PreviousSelected.First().Key == found.First().Key.ItemInstance.Parent)
                        {
                                // The same happens when the sole previous item is the parent of
                                // the first hit instance.
                                PreviousSelected.Clear();
                                add = true;
                        }
                    }
                }


                // Previous items not already chosen are appended. Their visual goes into
                // selectionItems only if that item was hit by the band.
                foreach (var obj in PreviousSelected)
                {
                    if (!selectList.ContainsKey(obj.Key))
                    {
                        selectList.Add(obj.Key, obj.Value);
                        var prev = found.Select(c => c.Key).FirstOrDefault(c => c.ItemInstance == obj.Key);
                        if (prev != null)
                        {
                            selectionItems.Add(prev);
                        }
                    }
                }
            }    

            var uiElement = ((FrameworkElement)AdornedElement).DataContext;
            var visualUIElement = uiElement as VisualInstance;
            if (visualUIElement != null)
            {
                // If nothing was chosen, the context item itself becomes the selection.
                if (selectList.Count == 0 && visualUIElement.ItemInstance != null)
                {
                    selectList.Add(visualUIElement.ItemInstance, visualUIElement.ItemInstance);
                }
                else
                {
                    // Otherwise focus moves to the visual of the first ItemInstance in selectList,
                    // if that visual was among the hits.
                    var toFocus = found.Select(c=>c.Key).FirstOrDefault(c => c.ItemInstance == selectList.Values.OfType<ItemInstance>().FirstOrDefault());
                    if (toFocus != null)
                    {
                        var focusService = toFocus.FindService<FocusService>(true);
                        if (focusService != null)
                        {
                            focusService.FocusedElement = toFocus;
                        }
                    }                   
                }

                // selectionItems is never empty when passed on, because it falls back to the
                // context visual.
                if (selectionItems.Count == 0)
                {
                    selectionItems.Add(visualUIElement);
                }


                var selector = visualUIElement.FindService<ItemSelectionService>(true);
                if (selector != null)
                {
                    // Replace is used when one of the checks above set `add`. Otherwise the
                    // selection type comes from ItemSelectionService.GetSelectionType.
                    selector.OnSelect(new SelectEvents(selectList.Values.OfType<ItemInstance>(), add ? SelectionTypes.Replace : ItemSelectionService.GetSelectionType(), selectionItems)
                    {
                        SelectOnlyRoot = true
                    });
                }
            }
        }
    }
}
