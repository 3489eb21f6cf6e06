/*
 * Moves, resizes and rotates items on a designer surface, keeping them inside the editor panel
 * and, where a grid is active, on that grid. Arrow keys change item layout properties at once, and
 * each press runs inside its own undo transaction. Mouse transforms run as a start/process/end
 * sequence: the start captures the items and builds a semi-transparent drag adorner per item, then
 * opens one transaction; the process step updates only the adorners; the end step is empty here.
 * CalcMoveRestriction is the shared bounds check used by both the key and mouse paths, and it
 * returns the offset that pushes a move back inside the panel. Layout is read and written through
 * the "Designer.Layout.*" and "Designer.Transform.*" item properties, and the per-item
 * dictionaries filled at start are the state the process step relies on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Designer.Common;
using AlvaVio.Framework.Designer.UI.Controls;
using AlvaVio.Framework.Designer.UI.Properties;
using AlvaVio.Framework.UI.Adorners;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Library;
using SelbeLia.View.UI.Controls;
using ContextMenuService = AlvaVio.Framework.UI.Services.ContextMenuService;
using DesignerProperties = AlvaVio.Framework.Designer.Common.DesignerProperties;

namespace AlvaVio.Framework.Designer.UI.Services {

    /// <summary>
    /// Базовый сервис преобразования объектов с учетом сетки
    /// </summary>
    [DisplayName("Сервис размещения элементов")]
    [Description("Управляет размещением и трансформацией элементов")]
    [ServiceDefinition(typeof (ArrangeServiceConfig))]
    [ServiceRegisterType(typeof(ArrangeService))]
    public class ArrangeService : SingletonVisualService<ArrangeService>, IDisposable {

        #region Поля.
        /// <summary>
        /// Parent of the item whose transform was last started, recorded in StartTransform.
        /// </summary>
        protected ItemInstance StartedParent;
        /// <summary>
        /// Static, so it is shared by every instance of the service. Starting a transform anywhere
        /// cancels the one still open through this field, and EndTransform clears it.
        /// </summary>
        protected static ItemInstance StartedObject;
        protected readonly Dictionary<ItemInstance, double> LastOpacity = new Dictionary<ItemInstance, double>();
        /// <summary>
        /// Drag adorner per item being transformed. It is filled in StartTransformPreview, and its
        /// keys decide which items ProcessTransformPreview updates for rotation and resizing.
        /// </summary>
        protected readonly Dictionary<ItemInstance, DragAdorner> OverlayElement = new Dictionary<ItemInstance, DragAdorner>();
        /// <summary>
        /// StartWid and StartHei hold the rendered size of each item when the transform started.
        /// The resize steps add the total drag delta to these values rather than to the current
        /// size, so repeated mouse moves do not accumulate.
        /// </summary>
        protected readonly Dictionary<ItemInstance, double> StartWid = new Dictionary<ItemInstance, double>();
        protected readonly Dictionary<ItemInstance, double> StartHei = new Dictionary<ItemInstance, double>();
        /// <summary>
        /// Pivot of each item measured from its top-left corner: half the rendered size plus the
        /// Designer.Transform.CenterX offset. CenterY below holds the vertical part in the same
        /// way.
        /// </summary>
        protected readonly Dictionary<ItemInstance, double> CenterX = new Dictionary<ItemInstance, double>();
        protected readonly Dictionary<ItemInstance, double> CenterY = new Dictionary<ItemInstance, double>();
        /// <summary>
        /// Set to false at start and to true as soon as ProcessTransform runs, so it tells whether
        /// any processing happened after StartTransform.
        /// </summary>
        protected bool TransformProcessed;
        /// <summary>
        /// Chooses between the adorner preview methods (the default) and the intermediate virtual
        /// methods for the whole start/process/end sequence.
        /// </summary>
        protected bool TransformPreview = true;
        private QuadService quadServ;
        /// <summary>
        /// Scratch transform reused by CalcMoveRestriction to compute an item's bounds.
        /// </summary>
        private readonly RotateTransform rotateTransform = new RotateTransform();
        /// <summary>
        /// When false, CalcMoveRestriction returns no correction and CorrectElementBounds leaves
        /// negative coordinates alone.
        /// </summary>
        public bool RestrictBounds = true;
        /// <summary>
        /// Mouse position relative to the editor panel when the transform started. Rotation, pivot
        /// moves and edge drags measure against it.
        /// </summary>
        protected Point StartPoint;
        protected bool IsDragging;
        /// <summary>
        /// Adorner layer of this service's visual element. StartTransform removes the previous
        /// adorners from it before a new transform begins.
        /// </summary>
        protected AdornerLayer AdornerLayer;
        protected bool InternalSnap;
        /// <summary>
        /// Items taking part in the current transform: either the caller's list or the current
        /// selection without the parent of ElementsInstance.
        /// </summary>
        protected List<ItemInstance> ItemInstances;
        /// <summary>
        /// Undo transaction open for the current mouse transform. At most one is kept, because
        /// StartTransformTransaction rolls back an older one first.
        /// </summary>
        protected Transaction TransformTransaction;
        #endregion

        #region Свойства.
        /// <summary>
        /// Item whose children are watched and kept in bounds. It is the item found by
        /// Config.ElementsPath starting at this service's item, or this service's own item when no
        /// path is configured, and it can be null if the path finds nothing.
        /// </summary>
        protected ItemInstance ElementsInstance {
            get {
                if (Config.ElementsPath != null) {
                    return Config.ElementsPath.FindOne(VisualInstance.ItemInstance, null);
                } else {
                    return VisualInstance.ItemInstance;
                }
            }
        }

        /// <summary>
        /// Service configuration cast to its concrete type; the explicit cast throws if the
        /// configured object is of another type.
        /// </summary>
        protected ArrangeServiceConfig Config {
            get { return (ArrangeServiceConfig)ServiceConfig; }
        }

        /// <summary>
        /// Looked up through FindService on first access and then cached. A null result is not
        /// cached, so the lookup repeats until a service is found.
        /// </summary>
        protected QuadService QuadServ {
            get {
                return quadServ ?? (quadServ = VisualInstance.ItemInstance.FindService<QuadService>(true));
            }
        }

        /// <summary>
        /// Width used for layout math: the explicit Designer.Layout.Width when it is positive,
        /// otherwise the rendered ActualWidth. With withAngle and an explicit width, it returns the
        /// width of the rotated box's bounds, w·|cos a| + h·|sin a|; for w=100, h=50 at 90 degrees
        /// that is 50. Negative results become 0.
        /// </summary>
        public static double GetActualWidth(ItemInstance inst, bool withAngle = false) {
            double actWidth = inst.GetPropertyValue<double>("Designer.Layout.Width");
            if (actWidth <= 0 || Double.IsNaN(actWidth))
                actWidth = inst.GetPropertyValue<double>("Designer.Layout.ActualWidth");
            else
            if (withAngle){
                double angleRad = inst.GetPropertyValue<double>("Designer.Transform.Angle") * Math.PI / 180;
                double h = inst.GetPropertyValue<double>("Designer.Layout.Height");
                actWidth = actWidth * Math.Abs(Math.Cos(angleRad)) + h * Math.Abs(Math.Sin(angleRad));
            }
            if (actWidth < 0)
                actWidth = 0;
            return actWidth;
        }

        /// <summary>
        /// Mirror of GetActualWidth for the vertical axis: the explicit height if positive, else
        /// ActualHeight. With withAngle it uses h·|cos a| + w·|sin a|, so 100 wide by 50 high at 90
        /// degrees gives 100.
        /// </summary>
        public static double GetActualHeight(ItemInstance inst, bool withAngle = false) {
            double actHeight = inst.GetPropertyValue<double>("Designer.Layout.Height");
            if (actHeight <= 0 || Double.IsNaN(actHeight) )
                actHeight = inst.GetPropertyValue<double>("Designer.Layout.ActualHeight");
            else
            if (withAngle){
                double angleRad = inst.GetPropertyValue<double>("Designer.Transform.Angle") * Math.PI / 180;
                double w = inst.GetPropertyValue<double>("Designer.Layout.Width");
                actHeight = actHeight * Math.Abs(Math.Cos(angleRad)) + w * Math.Abs(Math.Sin(angleRad));
            }
            if (actHeight < 0)
                actHeight = 0;
            return actHeight;
        }
        #endregion

        #region Инициализация.
        public ArrangeService() {
        }


        /// <summary>
        /// Subscribes to child property changes before the derived hook runs, then attaches the key
        /// handler. If the visual element already exists, the creation handler is called by hand
        /// with null arguments; the subscription after it catches later re-creations.
        /// </summary>
        protected override void OnInstanceAttached() {
            base.OnInstanceAttached();

            if (ElementsInstance != null) {
                ElementsInstance.ChildItemPropertyChanged += ElementsInstance_ChildItemPropertyChanged;
            }
            OnItemInstanceAttached();
            
            if (VisualInstance.VisualCreator.IsElementCreated) {
                VisualCreatorVisualElementCreated(null, null);
            }

            VisualInstance.VisualCreator.VisualElementCreated += VisualCreatorVisualElementCreated;
        }


        /// <summary>
        /// Moves the PreviewKeyDown handler from the replaced element to the new one. When called
        /// with null arguments there is no old element, and the current VisualElement is used
        /// instead.
        /// </summary>
        private void VisualCreatorVisualElementCreated(object sender, VisualEventArgs e) {
            var oldVisualElement = e != null ? e.OldValue as FrameworkElement : null;
            if (oldVisualElement != null) {
                oldVisualElement.PreviewKeyDown -= VisualElementKeyDown;
            }
            var newVisualElement = (e != null ? e.NewValue : (object)VisualInstance.VisualCreator.VisualElement) as FrameworkElement;
            if (newVisualElement != null) {
                newVisualElement.PreviewKeyDown += VisualElementKeyDown;
            }
        }

        /// <summary>
        /// Height of the panel returned by GetPanel, the limit used when clamping moves and resizes
        /// downwards.
        /// </summary>
        internal double GetEditorHeight() {
            var panel = (FrameworkElement)GetPanel();
            return panel.ActualHeight;
        }

        /// <summary>
        /// Width of the panel returned by GetPanel, the limit used when clamping moves and resizes
        /// to the right.
        /// </summary>
        internal double GetEditorWidth() {
            var panel = (FrameworkElement)GetPanel();
            return panel.ActualWidth;
        }

        /// <summary>
        /// Arrow-key nudging of the whole selection. Keys typed into a TextBox are ignored, and a
        /// selection containing a tab control or a null visual cancels the action. The step is the
        /// grid size when snapping is on, or 1 pixel when Ctrl is held or snapping is off; with
        /// Shift held, width or height changes instead of position.
        /// </summary>
        private void VisualElementKeyDown(object sender, KeyEventArgs e) {
            if (!(e.OriginalSource is TextBox)) {
                if (VisualInstance != null && VisualInstance.ItemInstance != null && VisualInstance.VisualType.TypeName == "SelbeLia.View.Editor.PanelElement") {
                    //если панель является контейнером, проверяю активен ли контейнер, если нет то выхожу.
                    if (!VisualInstance.ItemInstance.GetPropertyValue<bool>("Designer.Layout.ActiveContent"))
                        return;
                }
                // Project selection service: CurrentSelection gives the items that move, and
                // CurrentVisualSelection gives the visuals checked just below.
                var service = VisualInstance.ProjectInstance.GetService<SelectionService>();

                foreach (VisualInstance visinst in service.CurrentVisualSelection) {
                    if (!CheckPanelTabPanel(visinst)) { return; }
                }


                // The step is the GridSize of the hosting grid, for example 10. Ctrl or a disabled
                // grid turns it into 1, and the useSnap argument passed below is then false.
                double SnapSize = GridSize(VisualInstance);

                if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) || !IsSnaped(VisualInstance))
                    SnapSize = 1;

                switch (e.Key) {
                    case Key.Left:
                        // Each key press is its own undo transaction named after the selection. It
                        // is committed even when the move was refused and nothing changed.
                        using (Transaction transact = VisualInstance.ItemInstance.ActionManager.CreateTransaction(String.Format(Resources.ArrangeService_VisualElementKeyDown_Перемещение__0_, ActionManager.GetElementsString(service.CurrentSelection)))) {

                            // Passed as NullPoints. CalcMoveRestriction replaces the rectangle
                            // position with the x and y it is given, so these entries only set how
                            // many times its check runs.
                            var initX = service.CurrentSelection.Select(v =>
                                    new Point(v.GetPropertyValue<double>("Designer.Layout.X"), 0)).ToList();

                            // First pass: if moving any selected item would cross a panel edge,
                            // res becomes false and the whole selection stays put, so a group
                            // never changes shape against the edge.
                            bool res = true;
                            foreach (ItemInstance v in service.CurrentSelection) {
                                double oldItemX = v.GetPropertyValue<double>("Designer.Layout.X");
                                Point oldItemPosDiff = CalcMoveRestriction(oldItemX, 0, -SnapSize, 0, initX, v, null, SnapSize != 1, out res);
                                if (!res) break;
                            }

                            // The second pass runs only when every item passed, so the correction
                            // returned here is zero and each item moves by exactly one step. With
                            // a step of 10, X=30 becomes 20, while X=5 is refused in the first
                            // pass (correction 5) and nothing changes.
                            if (res)
                                foreach (ItemInstance v in service.CurrentSelection) {
                                    double oldItemX = v.GetPropertyValue<double>("Designer.Layout.X");
                                    Point oldItemPosDiff = CalcMoveRestriction(oldItemX, 0, -SnapSize, 0, initX, v, null, SnapSize != 1, out res);
                                    double wid = GetActualWidth(v);
                                    double newX = oldItemX - SnapSize + oldItemPosDiff.X;
                                    // Shift+Left shrinks the width by one step (newWid = wid −
                                    // step), never below 10. CalcMoveRestriction skips its
                                    // left-edge check while Shift is down, so this is not refused
                                    // at X=0.
                                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) {
                                        double newWid = newX - oldItemX + wid;
                                        if (newWid < 10)
                                            newWid = 10;
                                        SetWidth(v, newWid);
                                    }
                                    else {
                                        if (newX < 0)
                                            newX = 0;
                                        SetX(v, newX);
                                    }
                                }
                            transact.Commit();
                        }
                        break;
                    // Right arrow: the same two passes. Once they pass, the key-down editor width
                    // is read once and every item moves one step right.
                    case Key.Right:
                        using (Transaction transact = VisualInstance.ItemInstance.ActionManager.CreateTransaction(String.Format(Resources.ArrangeService_VisualElementKeyDown_Перемещение__0_, ActionManager.GetElementsString(service.CurrentSelection)))) {

                            var initX = service.CurrentSelection.Select(v =>
                                    new Point(v.GetPropertyValue<double>("Designer.Layout.X"), 0)).ToList();

                            bool res = true;
                            foreach (ItemInstance v in service.CurrentSelection) {
                                double oldItemX = v.GetPropertyValue<double>("Designer.Layout.X");
                                Point oldItemPosDiff = CalcMoveRestriction(oldItemX, 0, SnapSize, 0, initX, v, null, SnapSize != 1, out res);
                                if (!res) break;
                            }

                            if (res) {
                                double eWid = GetEditorWidth();
                                foreach (ItemInstance v in service.CurrentSelection) {
                                    double oldItemX = v.GetPropertyValue<double>("Designer.Layout.X");
                                    double newX = oldItemX + SnapSize;
                                    double wid = GetActualWidth(v);
                                    // Shift+Right grows the width by one step with no upper cap.
                                    // Otherwise X is also capped at the editor width minus the
                                    // item width.
                                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) {
                                        double newWid = newX - oldItemX + wid;
                                        SetWidth(v, newWid);
                                    }
                                    else {
                                        if (newX + wid > eWid) newX = eWid - wid;
                                        SetX(v, newX);
                                    }
                                }
                            }
                            transact.Commit();
                        }
                        break;
                    // Up and Down mirror Left and Right on Y and height. Shift+Up shrinks the
                    // height by a step (minimum 10), Shift+Down grows it, and plain moves are kept
                    // between 0 and the editor height minus the item height.
                    case Key.Up:
                        using (Transaction transact = VisualInstance.ItemInstance.ActionManager.CreateTransaction(String.Format(Resources.ArrangeService_VisualElementKeyDown_Перемещение__0_, ActionManager.GetElementsString(service.CurrentSelection)))) {

                            var initX = service.CurrentSelection.Select(v =>
                                    new Point(0, v.GetPropertyValue<double>("Designer.Layout.Y"))).ToList();

                            bool res = true;

                            foreach (ItemInstance v in service.CurrentSelection) {
                                double oldItemY = v.GetPropertyValue<double>("Designer.Layout.Y");
                                Point oldItemPosDiff = CalcMoveRestriction(0, oldItemY, 0, -SnapSize, initX, v, null, SnapSize != 1, out res);
                                if (!res) break;
                            }

                            if (res)
                                foreach (ItemInstance v in service.CurrentSelection) {
                                    double oldItemY = v.GetPropertyValue<double>("Designer.Layout.Y");
                                    Point oldItemPosDiff = CalcMoveRestriction(0, oldItemY, 0, -SnapSize, initX, v, null, SnapSize != 1, out res);
                                    double newY = oldItemY - SnapSize + oldItemPosDiff.Y;
                                    double hei = GetActualHeight(v);
                                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) {
                                        double newHei = newY - oldItemY + hei;
                                        if (newHei < 10)
                                            newHei = 10;
                                        SetHeight(v, newHei);
                                    }
                                    else {
                                        if (newY < 0)
                                            newY = 0;
                                        SetY(v, newY);
                                    }
                                }
                            transact.Commit();
                        }
                        break;
                    case Key.Down:
                        using (Transaction transact = VisualInstance.ItemInstance.ActionManager.CreateTransaction(String.Format(Resources.ArrangeService_VisualElementKeyDown_Перемещение__0_, ActionManager.GetElementsString(service.CurrentSelection)))) {

                            var initX = service.CurrentSelection.Select(v =>
                                    new Point(0, v.GetPropertyValue<double>("Designer.Layout.Y"))).ToList();

                            bool res = true;
                            foreach (ItemInstance v in service.CurrentSelection) {
                                double oldItemY = v.GetPropertyValue<double>("Designer.Layout.Y");
                                Point oldItemPosDiff = CalcMoveRestriction(0, oldItemY, 0, SnapSize, initX, v, null, SnapSize != 1, out res);
                                if (!res) break;
                            }

                            if (res) {
                                // Editor height is read once per key press and used as the lower
                                // limit for every item.
                                double eHei = GetEditorHeight();
                                foreach (ItemInstance v in service.CurrentSelection) {
                                    double oldItemY = v.GetPropertyValue<double>("Designer.Layout.Y");
                                    double newY = oldItemY + SnapSize;
                                    double hei = GetActualHeight(v);
                                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) {
                                        double newHei = newY - oldItemY + hei;
                                        SetHeight(v, newHei);
                                    }
                                    else {
                                        if (newY + hei > eHei) newY = eHei - hei;
                                        SetY(v, newY);
                                    }
                                }
                            }
                            transact.Commit();
                        }
                        break;
                }



            }
        }

        /// <summary>
        /// Handles property changes of the children of ElementsInstance. X or Y changes for which
        /// IsRecordedActionInScope is false are pulled back to non-negative values, and the derived
        /// hook runs for every change either way.
        /// </summary>
        private void ElementsInstance_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e) {
            if (!e.IsRecordedActionInScope(sender)) {
                if (e.PropertyType != null) {
                    if (e.PropertyType.TypeName == "Designer.Layout.X" || e.PropertyType.TypeName == "Designer.Layout.Y")
                        if (ElementsInstance != null) {
                            CorrectElementBounds(e);
                        }
                }
            }
            
            OnChildItemPropertyChanged(sender, e);
        }

        /// <summary>
        /// With RestrictBounds on, negative X or Y values become 0. When the event carries a
        /// property type, only that property is checked, using the event's new value; without one,
        /// both current values are read from the item.
        /// </summary>
        private void CorrectElementBounds(NotifyItemPropertyChangedEventEventArgs e) {
            if (RestrictBounds) {
                if (e.PropertyType == null) {
                    double x = e.Item.GetPropertyValue<double>("Designer.Layout.X");
                    if (x < 0)
                        e.Item.SetProperty("Designer.Layout.X", (double)0);
                    double y = e.Item.GetPropertyValue<double>("Designer.Layout.Y");
                    if (y < 0)
                        e.Item.SetProperty("Designer.Layout.Y", (double)0);
                }
                else {
                    if (e.PropertyType.TypeName == "Designer.Layout.X" && e.NewValue != null && (double)e.NewValue < 0)
                        e.Item.SetProperty("Designer.Layout.X", (double)0);
                    if (e.PropertyType.TypeName == "Designer.Layout.Y" && e.NewValue != null && (double)e.NewValue < 0)
                        e.Item.SetProperty("Designer.Layout.Y", (double)0);
                }
            }
        }

        #endregion

        #region Обработка событий.
        /// <summary>
        /// Extension point called after bounds correction for every child property change; empty
        /// here.
        /// </summary>
        protected virtual void OnChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e) {

        }

        /// <summary>
        /// Extension point called from OnInstanceAttached after the child-change subscription and
        /// before the key handler is attached.
        /// </summary>
        protected virtual void OnItemInstanceAttached() {

        }

        /// <summary>
        /// Entry point of a mouse transform. It does nothing when the service is disabled or the
        /// instance is read-only. Old adorners are removed, and a transform still open anywhere
        /// (StartedObject is static) is ended with a canceled event. Then the object and its parent
        /// are recorded, and the preview or intermediate path starts.
        /// </summary>
        public void StartTransform(ItemInstance obj, TransformEvents e, VisualInstance visInst = null, List<ItemInstance> list = null) {
            if (Config.Disable)
                return;
            if (VisualInstance.CheckReadonly(this.VisualInstance))
                return;
            if (AdornerLayer != null) {
                foreach (var a in OverlayElement) {
                    AdornerLayer.Remove(a.Value);
                }
            }
            if (StartedObject != null) {
                // The cancel event carries the same operation with zero changes, so end handlers
                // can tell it apart from a normal end.
                var _e = new TransformEvents(e.Operation, 0, 0) { Canceled = true };
                EndTransform(StartedObject, _e);
            }

            // Reset so the new transform reports no processing until ProcessTransform runs.
            TransformProcessed = false;
            StartedParent = obj.Parent;
            StartedObject = obj;
            if (!TransformPreview) {
                StartIntermediateTransform(obj, e, visInst);
            } else {
                StartTransformPreview(obj, e, visInst, list);
            }
        }

        /// <summary>
        /// Called on each mouse move of a transform. It sets e.Panel to the editor panel so later
        /// bounds checks and mouse positions share one coordinate space, then dispatches to the
        /// path chosen by TransformPreview.
        /// </summary>
        public void ProcessTransform(ItemInstance obj, TransformEvents e) {
            if (VisualInstance.CheckReadonly(this.VisualInstance))
                return;
            TransformProcessed = true;
            e.Panel = (IInputElement)this.GetPanel();
            if (!TransformPreview) {
                ProcessIntermediateTransform(obj, e);
            } else {
                ProcessTransformPreview(obj, e);
            }
        }

        /// <summary>
        /// Finishes the transform through the chosen path and clears the static StartedObject, so
        /// the next StartTransform has nothing to cancel. On a read-only instance it returns before
        /// clearing.
        /// </summary>
        public void EndTransform(ItemInstance obj, TransformEvents e) {
            if (VisualInstance.CheckReadonly(this.VisualInstance))
                return;
            if (!TransformPreview) {
                EndIntermediateTransform(obj, e);
            } else {
                EndTransformPreview(obj, e);
            }
            StartedObject = null;
        }
        #endregion

        #region Вспомогательные методы.
        /// <summary>
        /// Extension point for placing an element at a point; empty here.
        /// </summary>
        protected virtual void ArrangeAt(ItemInstance el, Point coord) {

        }

        /// <summary>
        /// Finds where a context menu was last opened by walking up the parent chain from the given
        /// instance and taking ContextMenuOpenCoords from the first ContextMenuService that has
        /// them. During a paste with the left button down, a missing point is replaced by the mouse
        /// position over the panel, and a point with a negative coordinate becomes null.
        /// </summary>
        public static Point? GetContextMenuCoords(VisualInstance visualInstance, bool translateToActiveLayer) {
            var visinst = visualInstance;

            Point? point = null;

            while (true) {
                var service = visinst.GetService<ContextMenuService>();
                if (service != null) {
                    if (service.ContextMenuOpenCoords != null) {
                        point = service.ContextMenuOpenCoords;
                        break;
                    }
                }
                if (visinst.Parent == null) {
                    break;
                }
                else {
                    visinst = visinst.Parent;
                }
            }

            if (EditorCommandsPresenterService.Pasting) {
                // While pasting without the left button pressed, the point found by the walk is
                // returned unchanged.
                if (Mouse.LeftButton != MouseButtonState.Pressed) return point;

                // The panel comes from the instance passed in, not from this service, so the mouse
                // position is in that editor's coordinates.
                if (point == null) point = Mouse.GetPosition(GetPanel<ViewportScrollViewer>(visualInstance));
                if (point.Value.X < 0 || point.Value.Y < 0) point = null;
            }
            return point;
        }


        /// <summary>
        /// Hooks of the intermediate path, used when TransformPreview is false; they and the two
        /// below are empty here.
        /// </summary>
        protected virtual void StartIntermediateTransform(ItemInstance obj, TransformEvents e, VisualInstance visInst = null) {
        }

        protected virtual void ProcessIntermediateTransform(ItemInstance obj, TransformEvents e) {
        }

        protected virtual void EndIntermediateTransform(ItemInstance obj, TransformEvents e) {
        }


        /// <summary>
        /// Visual element for an item. It comes from the visual instance passed in; otherwise it is
        /// this service's own element when the item is this service's item; otherwise it is the
        /// element registered for the item in VisualContainer. It is null when none is found.
        /// </summary>
        private FrameworkElement GetVisualElement(VisualInstance visinst, ItemInstance itemInstance) {
            if (visinst != null) {
                return visinst?.VisualCreator.VisualElement as FrameworkElement;
            } 
            if (itemInstance == VisualInstance.ItemInstance) {
                return VisualInstance.VisualCreator.VisualElement as FrameworkElement;
            }
            VisualInstance inst = VisualInstance.VisualContainer[itemInstance];
            if (inst != null) {
                return inst.VisualCreator.VisualElement as FrameworkElement;
            }
            return null;
        }

        /// <summary>
        /// Returns false for a missing visual or a tab-control panel, and callers then abandon the
        /// whole key action or transform.
        /// </summary>
        private bool CheckPanelTabPanel(VisualInstance visinst) {
            if (visinst == null) {
                return false;
            }
            if(visinst.VisualType.TypeName == "SelbeLia.View.Editor.PanelElement.TabControl") {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts the adorner preview. For each item with a visual element it records the start
        /// size and pivot, and places a DragAdorner on the adorner layer showing a 0.7-opacity
        /// VisualBrush copy of the element at the item's X/Y and angle. The transaction is opened
        /// only at the end, so any early return leaves none open.
        /// </summary>
        protected virtual void StartTransformPreview(ItemInstance obj, TransformEvents e, VisualInstance visinst = null, List<ItemInstance> list = null) {
            var el = VisualInstance.VisualCreator.VisualElement as FrameworkElement;
            if (el == null)
                return;

            if (list == null) {
                if (SelectionService == null)
                    return;
                List<ItemInstance> items = new List<ItemInstance>();
                items.AddRange(SelectionService.CurrentSelection);
                ItemInstances = new List<ItemInstance>();

                // The parent of ElementsInstance is never transformed; if nothing else is
                // selected, the preview does not start.
                foreach (var item in items) {
                    if (item != ElementsInstance.Parent)
                        ItemInstances.Add(item);
                }
                if (ItemInstances.Count == 0)
                    return;
            }
            else
                ItemInstances = list;


            // State from a previous transform is cleared here, because Dictionary.Add below throws
            // on a key already present.
            OverlayElement.Clear();
            StartWid.Clear();
            StartHei.Clear();
            CenterX.Clear();
            CenterY.Clear();

            // Without an adorner layer, no adorners or start sizes are recorded, but the
            // transaction below is still opened.
            AdornerLayer = AdornerLayer.GetAdornerLayer(el);
            if (AdornerLayer != null) {
                var scaleSrv = VisualInstance.FindService<ScaleService>(true);
                if (ItemInstances != null) {
                    foreach (var v in ItemInstances) {

                        // An item that is not in the visual selection gets null here, and the
                        // tab-panel check below then ends the method.
                        visinst = SelectionService.CurrentVisualSelection.FirstOrDefault(c => (c.ItemInstance == v));

                        var elem = GetVisualElement(visinst, v); 

                        if (elem != null) {
                            if (!CheckPanelTabPanel(visinst)) {
                                return;
                            }
                            var originalX = v.GetPropertyValue<double>("Designer.Layout.X");
                            var originalY = v.GetPropertyValue<double>("Designer.Layout.Y");
                            var originalWid = elem.ActualWidth;
                            var originalHei = elem.ActualHeight;
                            var angle = v.GetPropertyValue<double>("Designer.Transform.Angle");
                            var vis = new VisualBrush(elem) {
                                Viewbox = new Rect(0, 0, originalWid, originalHei),
                                Opacity = 0.7
                            };

                            // Panel and start point are set inside the loop, so they are set only
                            // when at least one item has a visual element; every iteration reads
                            // the same mouse position.
                            e.Panel = (IInputElement)this.GetPanel();
                            StartPoint = Mouse.GetPosition(e.Panel);

                            IsDragging = true;
                            StartWid.Add(v, originalWid);
                            StartHei.Add(v, originalHei);

                            // The adorner rectangle has the rendered element's size. OriginalProp
                            // is width divided by height (200×100 gives 2), the ratio that
                            // ConstrainProportion keeps, and Multi is set when more than one item
                            // takes part.
                            Size dim = new Size(originalWid, originalHei);
                            var u = new Rect(dim);
                            DragAdorner v2 = new DragAdorner(elem, vis, u, Config.Margin) {
                                NullPoint = new Point(originalX, originalY),
                                NullAngle = angle,
                                ShowAngle = Config.ShowAngle,
                                ShowPosition = Config.ShowPosition,
                                ShowSize = Config.ShowSize,
                                OriginalProp = originalWid / originalHei,
                                Scale = scaleSrv.Scale,
                                Multi = ItemInstances.Count > 1
                            };
                            OverlayElement.Add(v, v2);
                            AdornerLayer.Add(v2);

                            double cx = v.GetPropertyValue<double>("Designer.Transform.CenterX");
                            double cy = v.GetPropertyValue<double>("Designer.Transform.CenterY");

                            // Pivot from the top-left corner: for width 100 and
                            // Designer.Transform.CenterX 10, it is 60.
                            CenterX.Add(v, originalWid / 2 + cx);
                            CenterY.Add(v, originalHei / 2 + cy);
                        }
                    }
                }
            }
            StartTransformTransaction(e.Operation);
            return;
        }

        /// <summary>
        /// Snaps a delta or an edge position inside the preview and restriction math. It returns
        /// the point unchanged here, so in this class move and resize offsets are the raw mouse
        /// changes; a derived class can override it to snap.
        /// </summary>
        protected virtual Point SnapPosition(Point pos, bool snapToMore) {
            return pos;
        }

        /// <summary>
        /// Grid snap for a point, applied only when the hosting grid has snapping on. With
        /// snapToMore null, each coordinate rounds to the nearest multiple (grid 10: 23 → 20, 27 →
        /// 30). Otherwise it truncates toward zero (23 → 20, −23 → −20) and adds one step when
        /// snapToMore is true (23 → 30).
        /// </summary>
        public static Point SnapPosition(VisualInstance visualInstance, Point pos, bool? snapToMore = null) {
            bool res1 = IsSnaped(visualInstance);
            if (res1) {
                var gridSize = GridSize(visualInstance);
                int snapask = 0;
                if (snapToMore != null) {
                    if (snapToMore.Value) snapask = 1;
                    pos.X = (Math.Truncate(pos.X / gridSize) + snapask) * gridSize;
                    pos.Y = (Math.Truncate(pos.Y / gridSize) + snapask) * gridSize;
                } else {
                    pos.X = (Math.Round(pos.X / gridSize)) * gridSize;
                    pos.Y = (Math.Round(pos.Y / gridSize)) * gridSize;
                }
            }

            return pos;
        }

        /// <summary>
        /// Grid size from the outermost visual in the parent chain that has a SnapToGridService;
        /// the loop runs to the root and keeps the last match. With no such service, the starting
        /// instance's own grid-size property is read, and NaN is returned only when visualInstance
        /// is null.
        /// </summary>
        public static double GridSize(VisualInstance visualInstance) {
            var visinst = visualInstance;
            VisualInstance topService = visinst;
            while (visinst != null) {
                var service = visinst.GetService<SnapToGridService>();
                if (service != null) {
                    topService = visinst;
                }

                visinst = visinst.Parent;
            }

            if (topService == null) {
                return double.NaN;
            }

            return topService.ItemInstance.GetPropertyValue<double>(DesignerProperties.GridSize);
        }

        /// <summary>
        /// Snapping flag read from the same outermost SnapToGridService host as GridSize. It is
        /// false when there is no such host or the host has no item.
        /// </summary>
        public static bool IsSnaped(VisualInstance visualInstance) {
            var visinst = visualInstance;
            VisualInstance topService = null;
            while (visinst != null) {
                var service = visinst.GetService<SnapToGridService>();
                if (service != null) {
                    topService = visinst;
                }

                visinst = visinst.Parent;
            }


            if (topService == null || topService.ItemInstance == null) {
                return false;
            }

            return topService.ItemInstance.GetPropertyValue<bool>(DesignerProperties.SnapToGrid);
        }

        /// <summary>
        /// Bounds check for moving inst by the given change from position (x, y). It returns a
        /// correction to add to the change so the item stays inside the editor panel, and sets res
        /// to false when a correction was needed. It returns zero with res true for a rotated item
        /// or when RestrictBounds is off. The left and top checks are skipped while Shift is held,
        /// and the right and bottom checks apply only on an axis that is actually moving.
        /// </summary>
        public Point CalcMoveRestriction(double x, double y, double horizontalChange, double verticalChange, List<Point> NullPoints, ItemInstance inst, TransformEvents e, bool useSnap, out bool res) {
            res = true;
            double res_horizontalChange = 0;
            double res_verticalChange = 0;
            if (inst == VisualInstance.ItemInstance) return new Point(res_horizontalChange, res_verticalChange); // устранение рекурсивного
            if (RestrictBounds) {
                // Rotated items are not checked at all. With angle 0, the transform below leaves
                // the rectangle's size at width × height.
                rotateTransform.Angle = inst.GetPropertyValue<double>("Designer.Transform.Angle");
                if (rotateTransform.Angle!=0) return new Point(res_horizontalChange, res_verticalChange);
                double width = GetActualWidth(inst);
                double height = GetActualHeight(inst);

                foreach (Point point in NullPoints) {
                    rotateTransform.CenterX = width / 2;
                    rotateTransform.CenterY = height / 2;
                    // The rectangle supplies only the width and height; its position is replaced
                    // with x and y, so each entry of NullPoints repeats the same check.
                    Rect r = rotateTransform.TransformBounds(new Rect(point.X, point.Y, width, height));
                    r.X = x;
                    r.Y = y;
                Point snapped;
                // The change goes through the virtual SnapPosition, which returns it unchanged in
                // this class.
                if (useSnap) snapped = SnapPosition(new Point(horizontalChange, verticalChange), false); else snapped = new Point(horizontalChange, verticalChange);

                double horzChangeSnap = snapped.X;
                double vertChangeSnap = snapped.Y;

                if (!(Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))) {
                    // Left edge: x = 5 with a change of −10 would land at −5, so the correction is
                    // 5 and the item ends at 0. Math.Max keeps the larger correction across the
                    // repeated checks.
                    if (horzChangeSnap + r.X < 0) {
                        res_horizontalChange = Math.Max(res_horizontalChange, -horzChangeSnap - r.X);
                        res = false;
                    }
                    if (vertChangeSnap + r.Y < 0) {
                        res_verticalChange = Math.Max(res_verticalChange, -vertChangeSnap - r.Y);
                        res = false;
                    }
                }
                // Right edge: with editor width 800, x = 700, width 100 and a change of +10, the
                // item would end past 800. The correction is 800 − 10 − 700 − 100 = −10, so the
                // net move is 0. The panel comes from the event when it has one, otherwise from
                // GetPanel.
                var editorWidth = ((FrameworkElement)(e?.Panel ?? this.GetPanel())).ActualWidth;
                if (editorWidth != -1 && (horzChangeSnap + r.X > editorWidth - r.Width) && horizontalChange != 0) {
                    res_horizontalChange = editorWidth - horzChangeSnap - r.X - r.Width;
                    res = false;
                }
                var editorHeight = ((FrameworkElement)(e?.Panel ?? this.GetPanel())).ActualHeight;
                if (editorHeight != -1 && (vertChangeSnap + r.Y > editorHeight - r.Height) && verticalChange != 0) {
                    res_verticalChange = editorHeight - vertChangeSnap - r.Y - r.Height;
                    res = false;
                }
                }
            }
            return new Point(res_horizontalChange, res_verticalChange);
        }

        /// <summary>
        /// While Ctrl is held, keeps the adorner's start aspect ratio. A horizontal drag sets the
        /// height from the width, otherwise the width is set from the height; with OriginalProp 2,
        /// a width of 120 gives a height of 60.
        /// </summary>
        private void ConstrainProportion(DragAdorner v, TransformEvents e) {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) {
                if (e.HorizontalChange != 0) {
                    v.Height = v.Width / v.OriginalProp;
                }
                else {
                    v.Width = v.Height * v.OriginalProp;
                }
            }
        }

        /// <summary>
        /// Вычисление перемещения или изменения размера объекта в редакторе.
        /// </summary>
        protected virtual void ProcessTransformPreview(ItemInstance obj, TransformEvents e) {
            // Operation flags can be combined, so several of the blocks below may run for one
            // event. A canceled event or a missing visual element changes nothing. Only adorners
            // are updated here, except the pivot move, which writes item properties directly.
            if (e.Canceled)
                return;

            var el = VisualInstance.VisualCreator.VisualElement as FrameworkElement;
            if (el == null)
                return;

            // Current mouse position in panel coordinates, compared with StartPoint by the
            // rotation, pivot and edge drags.
            Point Pos = Mouse.GetPosition(e.Panel);

            #region Перетаскивание по редактору.
            if ((e.Operation & TransformOperations.Move) == TransformOperations.Move) {
                // Same two-pass scheme as the arrow keys, where the first pass stops at the first
                // item that would leave the panel. With several adorners, any refusal freezes the
                // group at its last offsets; a single adorner is always updated, with the
                // correction that holds it at the edge.
                List<Point> orig = OverlayElement.Select(v => v.Value.NullPoint).ToList();
                bool res = true;
                foreach (var item in OverlayElement) {
                    CalcMoveRestriction(item.Value.NullPoint.X, item.Value.NullPoint.Y, e.HorizontalChange, e.VerticalChange, orig, item.Key, e, true, out res);
                    if (!res)
                        break;
                }
                if (OverlayElement.Count == 1 | res)
                    foreach (var item in OverlayElement) {
                        Point resPoint = CalcMoveRestriction(item.Value.NullPoint.X, item.Value.NullPoint.Y, e.HorizontalChange, e.VerticalChange, orig, item.Key, e, true, out res);
                        Point snaped = SnapPosition(new Point(e.HorizontalChange, e.VerticalChange), false);
                        double LeftOffset = snaped.X;
                        double TopOffset = snaped.Y;
                        // Adorner offset = change (through the virtual SnapPosition) + bounds
                        // correction, measured from the adorner's NullPoint, which is the start
                        // position.
                        item.Value.LeftOffset = LeftOffset + resPoint.X;
                        item.Value.TopOffset = TopOffset + resPoint.Y;
                    }
            }
            #endregion
            #region Центральная точка.
            // Moving the pivot: the new offset from the item's center is the start pivot + mouse
            // delta − half the size. A pivot of 60 on a 100-wide item with the mouse moved 15
            // gives 60 + 15 − 50 = 25.
            if ((e.Operation & TransformOperations.MoveRotateCenter) == TransformOperations.MoveRotateCenter) {
                if (ItemInstances == null)
                    return;
                foreach (ItemInstance v in ItemInstances) {
                    var width = GetActualWidth(v);
                    var height = GetActualHeight(v);
                    double x = Pos.X - StartPoint.X + CenterX[v] - width / 2;
                    double y = Pos.Y - StartPoint.Y + CenterY[v] - height / 2;
                    v.SetProperty("Designer.Transform.CenterX", x);
                    v.SetProperty("Designer.Transform.CenterY", y);
                }
            }

            #endregion
            #region Вращение объекта относительно центра.
            // Rotation by the change in direction from the pivot (item X/Y plus the stored pivot)
            // to the mouse. The start direction uses StartPoint and the current one uses Pos, and
            // each angle is the arctangent of the slope, between −90 and 90 degrees. The
            // difference is applied only to the adorner's DesiredTransform around the stored
            // pivot.
            if ((e.Operation & TransformOperations.Rotate) == TransformOperations.Rotate) {
                if (ItemInstances == null)
                    return;

                foreach (ItemInstance v in ItemInstances) {
                    if (OverlayElement.ContainsKey(v)) {
                        DragAdorner v2 = OverlayElement[v];

                        double va_cx = CenterX[v];
                        double va_cy = CenterY[v];
                        double vax = v.GetPropertyValue<double>("Designer.Layout.X");
                        double vay = v.GetPropertyValue<double>("Designer.Layout.Y");
                        double vx1_s = (va_cx + vax) - StartPoint.X;
                        double vy1_s = (va_cy + vay) - StartPoint.Y;
                        double StAngle;
                        if (vy1_s == 0) StAngle = 90 * Math.Sign(vy1_s);
                        else StAngle = (Math.Atan(vy1_s / vx1_s) * 180) / (Math.PI);

                        double vx1_m = (va_cx + vax) - Pos.X;
                        double vy1_m = (va_cy + vay) - Pos.Y;
                        double angle;
                        if (vy1_m == 0) angle = 180 * Math.Sign(vy1_m);
                        else angle = (Math.Atan(vy1_m / vx1_m) * 180) / (Math.PI);


                        double w1 = ((angle) - (StAngle));
                        // With grid snapping on, the angle is cut toward zero to a multiple of 5
                        // degrees: 23.7 → 20, −7 → −5.
                        if (IsSnaped(VisualInstance)) {
                            w1 = (int)(w1 / 5) * 5;
                        }

                        v2.DesiredTransform = new RotateTransform() {
                            Angle = w1, CenterX = (va_cx), CenterY = (va_cy)
                        };
                    }
                }

            }

            #endregion

            #region Перетаскивание за левую границу.
            // Dragging the left edge. The new left edge is the item's X plus the mouse delta,
            // passed through the virtual SnapPosition; it is applied only while it stays left of
            // the right edge (X + width), floored at 0, and the adorner is shifted by it. The
            // width is StartWid − HorizontalChange with any snap remainder folded in, so the right
            // edge stays put; StartWid 100 with a drag of −23 gives offset −23 and width 123.
            if ((e.Operation & TransformOperations.ResizeLeft) == TransformOperations.ResizeLeft) {
                if (ItemInstances == null)
                    return;

                foreach (ItemInstance v in ItemInstances) {
                    if (OverlayElement.ContainsKey(v)) {
                        DragAdorner v2 = OverlayElement[v];

                        // Angle 0, so the cosine is 1 and fx is the plain horizontal mouse delta.
                        int nAngle = 0;
                        double w = e.HorizontalChange;

                        double newWid = StartWid[v] - w;
                        if (newWid < 0)
                            newWid = 0;
                        double x = v.GetPropertyValue<double>("Designer.Layout.X");
                        var wid = GetActualWidth(v);
                        // An item that reports no width falls back to the width of this service's
                        // visual element.
                        if (wid == 0) wid = el.ActualWidth;
                        double fx = (Pos.X - StartPoint.X) * Math.Cos(nAngle * Math.PI / 180);
                        var snaped = SnapPosition(new Point(fx + x, 0), false);
                        if (snaped.X < (wid + x)) { //не ходить дальше левой границы
                            if (snaped.X < 0) snaped.X = 0;
                            v2.LeftOffset = snaped.X - x;
                            newWid = newWid + fx - (snaped.X - x); //снаповый кусок экономим для следующей ходки 
                            if (newWid < 0)
                                newWid = 0;
                            //отключил контейнера от принудительного размера - потенциально вредит редактированию.
                            if (ItemInstances != null && v != ElementsInstance && v != ElementsInstance.Parent) {
                                // The editor-width cap is skipped for ElementsInstance and its
                                // parent.
                                double editorWidth = GetEditorWidth();
                                if (editorWidth != -1 && newWid > editorWidth) {
                                    newWid = editorWidth;
                                }
                            }
                            v2.Width = newWid;
                            // The Ctrl aspect lock applies only to a pure left-edge drag, not to a
                            // corner that combines flags.
                            if (e.Operation == TransformOperations.ResizeLeft) {
                                ConstrainProportion(v2, e);
                            }
                        }

                    }
                }
            }
            #endregion
            #region Перетаскивание за правую границу.
            // Dragging the right edge. The right edge X + StartWid + HorizontalChange goes through
            // the virtual SnapPosition with snapToMore, and the width is taken back from it. The
            // width stays non-negative and is capped so the right edge does not pass the editor
            // width (editor 800, X 750, width 80 → 50).
            if ((e.Operation & TransformOperations.ResizeRight) == TransformOperations.ResizeRight) {
                if (ItemInstances == null)
                    return;

                foreach (ItemInstance v in ItemInstances) {
                    if (OverlayElement.ContainsKey(v)) {
                        DragAdorner v2 = OverlayElement[v];
                        double w = e.HorizontalChange;
                        double newWid = StartWid[v] + w;
                        if (newWid < 0)
                            newWid = 0;
                        double x = v.GetPropertyValue<double>("Designer.Layout.X");
                        Point snaped = SnapPosition(new Point(x + newWid, 0), true);
                        newWid = snaped.X - x;

                        if (newWid < 0)
                            newWid = 0;
                        //отключил контейнера от принудительного размера - потенциально вредит редактированию.

                        if (ItemInstances != null && v != ElementsInstance && v != ElementsInstance.Parent) {
                            double editorWidth = GetEditorWidth();
                            if (editorWidth != -1 && newWid + x > editorWidth) {
                                newWid = editorWidth - x;
                            }
                        }
                        v2.Width = newWid;
                        if (e.Operation == TransformOperations.ResizeRight) {
                            ConstrainProportion(v2, e);
                        }
                    }
                }
            }
            #endregion
            #region Перетаскивание за верхнюю границу.
            // The top edge mirrors the left edge on Y. nAngle −π/2 makes −sin equal 1, so fy is
            // the vertical mouse delta; the new top is applied only while above the bottom edge (Y
            // + height) and floored at 0. No aspect lock applies here.
            if ((e.Operation & TransformOperations.ResizeTop) == TransformOperations.ResizeTop) {
                if (ItemInstances == null)
                    return;

                foreach (ItemInstance v in ItemInstances) {
                    if (OverlayElement.ContainsKey(v)) {
                        DragAdorner v2 = OverlayElement[v];

                        double nAngle = -(Math.PI / 2);

                        double wH = e.VerticalChange;
                        double newHei = StartHei[v] - wH;
                        if (newHei < 0)
                            newHei = 0;
                        var hei = GetActualHeight(v);
                        if (hei == 0) hei = el.ActualHeight;

                        double y = v.GetPropertyValue<double>("Designer.Layout.Y");
                        double fy = -(Pos.Y - StartPoint.Y) * Math.Sin(nAngle);
                        var snaped = SnapPosition(new Point(0, fy + y), false);
                        if (snaped.Y < (hei + y)) { //не ходить за нижнюю границу
                            if (snaped.Y < 0) snaped.Y = 0;
                            v2.TopOffset = snaped.Y - y;
                            newHei = newHei + fy - (snaped.Y - y);
                            if (newHei < 0)
                                newHei = 0;
                            if (ItemInstances != null && v != ElementsInstance && v != ElementsInstance.Parent) {
                                double editorHeight = GetEditorHeight();
                                if (editorHeight != -1 && newHei > editorHeight) {
                                    newHei = editorHeight;
                                }
                            }
                            v2.Height = newHei;
                        }
                    }
                }
            }
            #endregion

            #region Перетаскивание за нижнюю границу.
            // The bottom edge mirrors the right edge: bottom = Y + StartHei + VerticalChange,
            // through the virtual SnapPosition, with the height capped so that Y + height stays
            // within the editor height.
            if ((e.Operation & TransformOperations.ResizeBottom) == TransformOperations.ResizeBottom) {
                if (ItemInstances == null)
                    return;

                foreach (ItemInstance v in ItemInstances) {
                    if (OverlayElement.ContainsKey(v)) {
                        DragAdorner v2 = OverlayElement[v];
                        double newHei = e.VerticalChange;
                        double height = StartHei[v] + newHei;
                        if (height < 0)
                            height = 0;
                        double y = v.GetPropertyValue<double>("Designer.Layout.Y");
                        height = this.SnapPosition(new Point(0, y + height), true).Y - y;
                        if (height < 0)
                            height = 0;

                        if (ItemInstances != null && v != ElementsInstance && v != ElementsInstance.Parent) {
                            double editorHeight = GetEditorHeight();
                            if (editorHeight != -1 && height + y > editorHeight) {
                                height = editorHeight - y;
                            }
                        }
                        v2.Height = height;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// End of the preview path; empty here.
        /// </summary>
        protected virtual void EndTransformPreview(ItemInstance obj, TransformEvents e) {
        }
        #endregion

        /// <summary>
        /// Project-wide selection service, looked up on each access. StartTransformPreview returns
        /// when it is missing.
        /// </summary>
        protected AlvaVio.Framework.Core.Services.Project.SelectionService SelectionService {
            get {
                return VisualInstance.ProjectInstance.GetService<AlvaVio.Framework.Core.Services.Project.SelectionService>();
            }
        }

        /// <summary>
        /// Opens one undo transaction for a mouse transform. Its name combines the resource text of
        /// each set operation flag (a trailing ArrangeService_StartTransformTransaction_и_ text is
        /// cut off) with the items: a count plus element word for several, or FullName for one. A
        /// transaction still open is rolled back first with a traced warning, and nothing opens
        /// when ItemInstances or ElementsInstance is null.
        /// </summary>
        protected void StartTransformTransaction(TransformOperations operation) {
            string opstid = "";
            if ((operation & TransformOperations.Move) == TransformOperations.Move)
                opstid += " " + Resources.ArrangeService_StartTransformTransaction_Перемещение_и_;
            if ((operation & TransformOperations.ResizeBottom) == TransformOperations.ResizeBottom)
                opstid += " " + Resources.ArrangeService_StartTransformTransaction_Изменение_размера_нижней_границы_и_;
            if ((operation & TransformOperations.ResizeLeft) == TransformOperations.ResizeLeft)
                opstid += " " + Resources.ArrangeService_StartTransformTransaction_Изменение_размера_левой_границы_и_;
            if ((operation & TransformOperations.ResizeRight) == TransformOperations.ResizeRight)
                opstid += " " + Resources.ArrangeService_StartTransformTransaction_Изменение_размера_правой_границы_и_;
            if ((operation & TransformOperations.ResizeTop) == TransformOperations.ResizeTop)
                opstid += " " + Resources.ArrangeService_StartTransformTransaction_Изменение_размера_верхней_границы_и_;
            if ((operation & TransformOperations.FitToHeight) == TransformOperations.FitToHeight)
                opstid += " " + Resources.ArrangeService_StartTransformTransaction_Подгонка_по_ширине_и_;
            if ((operation & TransformOperations.FitToWidth) == TransformOperations.FitToWidth)
                opstid += " " + Resources.ArrangeService_StartTransformTransaction_Подгонка_по_высоте_и_;

            if (opstid.Length >= 2 && opstid.Substring(opstid.Length - 2, 2) == Resources.ArrangeService_StartTransformTransaction_и_) {
                opstid = opstid.Substring(0, opstid.Length - 2);
            }
            if (ItemInstances != null) {
                string s;
                if (ItemInstances.Count > 1) {
                    s = string.Format("{0} {1}", ItemInstances.Count, SelectionService.GetElementText(ItemInstances.Count));
                }
                else {
                    s = ItemInstances.First().FullName;
                }
                if (TransformTransaction != null) {
                    //причины которые мешают начать трансформацию
                    TimedTrace.WriteTimedWithStackAndShow("TransformTransaction != null : " + TransformTransaction.Name);
                    EndTransformTransaction(false);
                }
                if (ElementsInstance != null) {
                    // CombineLast is passed to the action manager together with the built name.
                    TransformTransaction = ElementsInstance.ActionManager.CreateTransaction(opstid + ": " + ActionManager.GetElementsString(ItemInstances), TransactionOptions.CombineLast);
                }
            }
        }


        /// <summary>
        /// Закоммитить или откатить трансакцию.
        /// </summary>
        /// <param name="commit">Коммитить или откатить.</param>
        protected void EndTransformTransaction(bool commit = true) {
            // The field is cleared in every case, so a second call does nothing.
            if (TransformTransaction != null) {
                if (commit) {
                    TransformTransaction.Commit();
                }
                else {
                    TransformTransaction.Rollback();
                }
            }
            TransformTransaction = null;
        }


        /// <summary>
        /// Writes X through the property type from TypesManager. The value is cast to int, which
        /// drops the fraction toward zero (12.7 → 12, −0.5 → 0); SetY, SetWidth and SetHeight below
        /// do the same for their properties.
        /// </summary>
        public void SetX(ItemInstance inst, double val) {
            inst.SetProperty(TypesManager.Instance.GetPropertyType("Designer.Layout.X"), (int)val, true, false, true);
        }

        public void SetY(ItemInstance inst, double val) {
            inst.SetProperty(TypesManager.Instance.GetPropertyType("Designer.Layout.Y"), (int)val, true, false, true);
        }

        public void SetWidth(ItemInstance inst, double val) {
            inst.SetProperty(TypesManager.Instance.GetPropertyType("Designer.Layout.Width"), (int)val, true, false, true);
        }

        public void SetHeight(ItemInstance inst, double val) {
            inst.SetProperty(TypesManager.Instance.GetPropertyType("Designer.Layout.Height"), (int)val, true, false, true);
        }


        /// <summary>
        /// Editor panel of this service's visual instance, used for the editor size and for mouse
        /// coordinates.
        /// </summary>
        protected IInputElement GetPanel() {
            return GetPanel<ViewportScrollViewer>(VisualInstance);
        }

        /// <summary>
        /// Resolves the panel in this order: the visual element itself when it is an
        /// IDesignerPanel, otherwise the content of the ItemSelectionService's scroll viewer,
        /// otherwise the visual element when it is an IInputElement, and null if none of these
        /// applies.
        /// </summary>
        private static IInputElement GetPanel<T>(VisualInstance VisualInstance) where T : ScrollViewer {

            var panel1 = VisualInstance.VisualCreator.VisualElement as IDesignerPanel;
            if (panel1 != null) {
                return panel1 as IInputElement;
            }

            var service = VisualInstance.GetService<ItemSelectionService>();
            if (service != null && service.Scroll != null) {
                return service.Scroll.Content as IInputElement;
            }

            return VisualInstance.VisualCreator.VisualElement as IInputElement;
        }

        /// <summary>
        /// Removes the subscriptions made in OnInstanceAttached and
        /// VisualCreatorVisualElementCreated.
        /// </summary>
        public virtual void Dispose() {
            if (ElementsInstance != null) {
                ElementsInstance.ChildItemPropertyChanged -= this.ElementsInstance_ChildItemPropertyChanged;
            }
            VisualInstance.VisualCreator.VisualElementCreated -= this.VisualCreatorVisualElementCreated;
            if (VisualElement != null) {
                VisualElement.PreviewKeyDown -= this.VisualElementKeyDown;
            }
        }
    }
}
