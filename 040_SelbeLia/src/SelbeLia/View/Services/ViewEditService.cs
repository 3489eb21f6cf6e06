/*
 * Provides the editing commands for an item on a view canvas: z-order changes, mirroring,
 * rotation, grouping, ungrouping and moving an item into an existing group, along with the checks
 * that enable them. Grouping creates a "Panel.Canvas" item through the elements node's insert
 * command, sizes it to the rotated bounding box of the selection, moves the selected items inside
 * and rebases their X/Y to the panel; ungrouping adds the panel offset back and moves the items
 * one level out. A handler on child property changes watches layout parameters: it queues a
 * deferred ungroup when an item's X or Y leaves its panel, and pulls elements inward when a
 * BaseMnemoType item shrinks. The _suspendCheck flag is shared by all of these paths so that the
 * service's own layout writes do not re-trigger the handler.
 */
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Designer;
using AlvaVio.Framework.Designer.UI.Services;
using SelbeLia.Scheme.Common;
using SelbeLia.View.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ServiceBase = AlvaVio.Framework.Core.Services.Base.ServiceBase;

namespace SelbeLia.View.Services
{
    /// <summary>
    /// Service attached to a single item; commands act on ItemInstance, and the subscription made
    /// in OnInstanceAttached is removed in Dispose.
    /// </summary>
    [DisplayName("Сервис редактирования мнемосхемы")]
    [ServiceDefinition(typeof(ViewEditServiceConfig))]
    public class ViewEditService : ItemService, IDisposable
    {
        /// <summary>
        /// Items with this subtype get a half-border-thickness correction in GetAngleX and
        /// CorrectLineThicknessInGroup, and rotate and mirror commands are disabled for them.
        /// </summary>
        private const string LineSubTypeName = "Line";
        /// <summary>
        /// Set while this service writes layout properties itself, so that
        /// ItemInstance_ChildItemPropertyChanged ignores the events raised by those writes instead
        /// of reacting to them again.
        /// </summary>
        private bool _suspendCheck = false;

        /// <summary>
        /// Looked up from the project on every access; it can be null, and CanGroup and Group both
        /// check for that.
        /// </summary>
        private SelectionService SelectionService
        {
            get { return ItemInstance.ProjectInstance.GetService<SelectionService>(); }
        }

        /// <summary>
        /// UI service taken from the system-wide services; used here only for LazyInvoke.
        /// </summary>
        private IUIService Serv => AlvaVio.Framework.Core.Services.System.SystemServices.Instance.GetService<IUIService>();

        /// <summary>
        /// Paired with the unsubscribe in Dispose; the handler stays active for as long as the
        /// instance is attached.
        /// </summary>
        protected override void OnInstanceAttached()
        {
            ItemInstance.ChildItemPropertyChanged += ItemInstance_ChildItemPropertyChanged;
        }

        /// <summary>
        /// Reacts only when every condition holds: the property is InitialValue, the changed item's
        /// ungrouped parent is the ViewService parameters node, e.IsRecordedActionInScope is false
        /// for the item, and no check is already running. The parameter's RefName selects which
        /// layout value changed.
        /// </summary>
        private void ItemInstance_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            var viewService = ItemInstance.FindService<ViewService>();
            var parameters = viewService?.ParametersNode;
            if (e.PropertyType == SchemeProperties.InitialValue && e.Item.UngroupedParent == parameters)
            {
                if (!e.IsRecordedActionInScope(e.Item))
                {
                    if (!_suspendCheck)
                    {
                        // Raised before any branch runs, so SetProperty calls in the Width/Height
                        // branches do not feed back into this handler.
                        _suspendCheck = true;
                        if (e.Item.RefName == "Designer.Layout.X")
                        {
                            // par is the nearest ViewPanelUsage above this item's parent, that is,
                            // the group panel holding the item; when there is none, X changes are
                            // not checked.
                            var par = ItemInstance.Parent?.FindParent(ViewTypes.ViewPanelUsage);
                            if (par != null)
                            {
                                // The bound is the panel's rotated width. For example, with a
                                // width of 100, X = 120 or X = -5 queues an ungroup, while X = 60
                                // does not.
                                var width = GetAngleWidth(par);
                                if (e.NewValue != null)
                                {
                                    // double.Parse throws on text that is not a number, so this
                                    // branch expects a numeric value.
                                    var newvalue = double.Parse(e.NewValue.ToString());
                                    if (newvalue < 0 || newvalue > width)
                                    {
                                        // LazyInvoke defers this call until the current
                                        // property change has finished.
                                        Serv.LazyInvoke(UngroupMove);
                                    }
                                }
                            }
                        }
                        else if (e.Item.RefName == "Designer.Layout.Y")
                        {
                            var par = ItemInstance.Parent?.FindParent(ViewTypes.ViewPanelUsage);
                            if (par != null)
                            {
                                // Same rule as for X, checked against the panel's rotated height.
                                var height = GetAngleHeight(par);
                                if (e.NewValue != null)
                                {
                                    var newvalue = double.Parse(e.NewValue.ToString());
                                    if (newvalue < 0 || newvalue > height)
                                    {
                                        Serv.LazyInvoke(UngroupMove);
                                    }
                                }
                            }
                        }
                        else if (e.Item.RefName == "Designer.Layout.Width")
                        {
                            // Only a BaseMnemoType item adjusts its elements when resized; for
                            // other items a Width change does nothing here.
                            if (ItemInstance.ItemType.Is(ViewTypes.BaseMnemoType))
                            {
                                if (viewService != null)
                                {
                                    // Each element whose right edge now lies past the new width is
                                    // shifted left so that its right edge meets the new width.
                                    foreach (var el in viewService.ElementsNode.OrderedChilds)
                                    {
                                        var x = GetPropValue<double>(el, "Designer.Layout.X");
                                        var width = GetPropValue<double>(el, "Designer.Layout.Width");
                                        // Example: x = 80, width = 40 gives right = 120; with
                                        // newWidth = 100, x1 = 80 + (100 - 120) = 60 and the width
                                        // stays 40.
                                        var right = x + width;
                                        double newWidth;
                                        if (e.NewValue != null && double.TryParse(e.NewValue.ToString(), out newWidth) &&
                                            right > newWidth)
                                        {
                                            var x1 = x + (newWidth - right);
                                            var width1 = width;
                                            // When the shift pushes the element past the left
                                            // edge, the overflow is cut from its width instead.
                                            // Example: x = 0, width = 150, newWidth = 100 gives x1
                                            // = -50, so width1 = 100 and x1 = 0.
                                            if (x1 < 0)
                                            {
                                                width1 += x1;
                                                x1 = 0;
                                            }

                                            el.SetProperty("Designer.Layout.X", x1);
                                            el.SetProperty("Designer.Layout.Width", width1);
                                        }
                                    }
                                }
                            }
                        }
                        else if (e.Item.RefName == "Designer.Layout.Height")
                        {
                            if (ItemInstance.ItemType.Is(ViewTypes.BaseMnemoType))
                            {
                                if (viewService != null)
                                {
                                    // Vertical counterpart of the width branch: elements extending
                                    // below the new height are moved up.
                                    foreach (var el in viewService.ElementsNode.OrderedChilds)
                                    {
                                        var y = GetPropValue<double>(el, "Designer.Layout.Y");
                                        var height = GetPropValue<double>(el, "Designer.Layout.Height");
                                        var bottom = y + height;
                                        double newheight;
                                        if (e.NewValue != null && double.TryParse(e.NewValue.ToString(), out newheight) &&
                                            bottom > newheight)
                                        {
                                            // Example: y = 10, height = 50, newheight = 40 gives
                                            // bottom = 60 and y1 = -10, which clamps to y1 = 0
                                            // with height1 = 40.
                                            var y1 = y + (newheight - bottom);
                                            var height1 = height;
                                            if (y1 < 0)
                                            {
                                                height1 += y1;
                                                y1 = 0;
                                            }

                                            el.SetProperty("Designer.Layout.Y", y1);
                                            el.SetProperty("Designer.Layout.Height", height1);
                                        }
                                    }
                                }
                            }
                        }

                        // Cleared only after all branches have run, so later external edits are
                        // checked again.
                        _suspendCheck = false;
                    }
                }
            }
        }

        /// <summary>
        /// For MoveToGroup, each ViewPanelUsage found under the BaseMnemoType ancestor that does
        /// not have this item among its parents becomes one subcommand. This keeps a panel from
        /// being offered as a target inside itself or its own descendants. The chosen panel comes
        /// back as commandParameter in ExecuteCommand.
        /// </summary>
        public override Command[] GetSubcommands(Command command)
        {
            var commandName = command.CommandName;
            switch (commandName)
            {
                case "MoveToGroup":
                    var res = new List<Command>();
                    var mnem = ItemInstance.FindParent(ViewTypes.BaseMnemoType);
                    if (mnem != null)
                    {
                        // Searches by the ViewPanelUsage type through GetLinearChilds, so panels
                        // nested inside other panels are offered too.
                        foreach (var el in mnem.ManagementService.GetLinearChilds(true, ViewTypes.ViewPanelUsage, false))
                        {
                            if (!el.HasParent(ItemInstance, false))
                            {
                                res.Add(new Command()
                                    {CommandName = "MoveToGroup", CommandParameter = el, DisplayName = el.FullName});
                            }
                        }
                    }

                    return res.ToArray();
                default:
                    return base.GetSubcommands(command);
            }
        }

        /// <summary>
        /// Ungroup is allowed when the item is inside a ViewPanelUsage, or is one itself with no
        /// panel above it, and that panel has a BaseMnemoType ancestor. A root item with no parent
        /// is rejected at once.
        /// </summary>
        private bool CanUngroup()
        {
            if (ItemInstance.Parent == null)
                return false;
            var panelUsage = ItemInstance.Parent.FindParent(ViewTypes.ViewPanelUsage);
            if (panelUsage == null && ItemInstance.ItemType.Is(ViewTypes.ViewPanelUsage))
                panelUsage = ItemInstance;
            if (panelUsage == null)
                return false;
            var mnem = panelUsage.FindParent(ViewTypes.BaseMnemoType);
            if (mnem == null)
                return false;
            return true;
        }

        /// <summary>
        /// Requires a non-empty selection in which every item is a ViewUsage or a ViewPanelUsage.
        /// If there is no SelectionService at all, it returns true.
        /// </summary>
        private bool CanGroup()
        {
            var selInst = this.SelectionService;
            if (selInst != null)
            {
                var selection = selInst.CurrentSelection;
                if (selection.Count == 0)
                    return false;
                foreach (var el in selection)
                {
                    if (!el.ItemType.Is(ViewTypes.ViewUsage) && !el.ItemType.Is(ViewTypes.ViewPanelUsage))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Prefers the value held in the item's ViewService.Properties and falls back to the item's
        /// own property when there is no ViewService or the value is null. Convert.ChangeType
        /// converts, for example, an int 5 or the string "5" to 5.0 for T = double, and throws when
        /// the value cannot be converted.
        /// </summary>
        public static T GetPropValue<T>(ItemInstance inst, string name)
        {
            var serv = inst.GetService<ViewService>();
            if (serv == null)
            {
                return inst.GetPropertyValue<T>(name);
            }

            var val = serv.Properties.GetPropValue(name, out _);
            if (val == null)
            {
                return inst.GetPropertyValue<T>(name);
            }

            object val2 = Convert.ChangeType(val, typeof(T));
            return (T) val2;
        }

        /// <summary>
        /// With no arguments, this groups the current selection into a newly created panel.
        /// MoveToGroup passes both the items and an existing panel, which skips panel creation.
        /// </summary>
        private void Group(ItemInstance[] selection = null, ItemInstance pan = null)
        {
            try
            {
                selection = selection ?? this.SelectionService?.CurrentSelection.ToArray();
                // Both flags stay set for the whole operation and are reset in finally even if the
                // insert or a move throws.
                ArrangeCanvasService.DenyCorrectOnAddLink = true;
                _suspendCheck = true;
                var itemInstance = this.ItemInstance.FindParent(ViewTypes.BaseMnemoType);
                var view = itemInstance?.GetService<ViewService>();
                if (view != null)
                {
                    if (pan == null)
                    {
                        // Picks, from the project cache's "Linear" list of ViewType entries, the
                        // first one whose SubTypeName is "Panel.Canvas", and inserts it through
                        // the elements node's own insert command; the first item returned becomes
                        // the new panel.
                        var cache = ProjectInstance.GetService<ProjectCacheService>();
                        var canvasType = cache?["Linear", ViewTypes.ViewType.TypeName].FirstOrDefault(c =>
                            c.Instance?.GetPropertyValue<string>(CommonProperties.SubTypeName) == "Panel.Canvas")?.Instance;
                        if (canvasType != null)
                        {
                            var insertCommand = view.ElementsNode.ManagementService.GetInsertbyConditionCommand(canvasType)
                                .FirstOrDefault();
                            if (insertCommand != null)
                            {
                                insertCommand.Source = new[] {canvasType};
                                if ((view.ElementsNode.ManagementService.ExecuteCommand(insertCommand.Command.CommandName,
                                    insertCommand) as IEnumerable<ItemInstance>) is { } data)
                                {
                                    pan = data.FirstOrDefault();
                                }
                            }
                        }
                    }

                    // Nothing is moved unless a panel exists and the selection is non-empty. The
                    // panel is sized first because its new X/Y are the origin the children are
                    // rebased against.
                    if (pan != null && (selection?.Length ?? 0) > 0)
                    {
                        CorrectGroupPanelSize(selection, pan);
                        bool active = pan.GetPropertyValue<bool>("Designer.Layout.ActiveContent");
                        if (active)
                            pan.SetProperty("Designer.Layout.ActiveContent", false);
                        var groupView = pan.GetService<ViewService>();
                        if (groupView != null)
                        {
                            var element = groupView.ElementsNode;
                            // The panel offset is read once, after CorrectGroupPanelSize has set
                            // it.
                            var x = GetPropValue<double>(pan, "Designer.Layout.X");
                            var y = GetPropValue<double>(pan, "Designer.Layout.Y");
                            foreach (var el in selection)
                            {
                                // Each item is moved into the panel's elements node, with the
                                // current last child passed as the position, and its coordinates
                                // are made relative to the panel. Example: panel X = 50 and
                                // element X = 70 give 20; negative results are clamped to 0.
                                el.ManagementService.MoveTo(element, element.OrderedChilds.LastOrDefault());
                                var l = GetPropValue<double>(el, "Designer.Layout.X");
                                var t = GetPropValue<double>(el, "Designer.Layout.Y");
                                el.SetProperty("Designer.Layout.X", Math.Max(0, l - x));
                                el.SetProperty("Designer.Layout.Y", Math.Max(0, t - y));
                            }
                        }

                        // Runs after all items are inside, because it measures the panel's
                        // children; the panel is then raised to the top of the Z order.
                        CorrectLineThicknessInGroup(pan);
                        PasteHelper.BringToFront(pan, "Designer.Layout.Z");
                    }
                }
            }
            finally
            {
                // Restores the global insert flag and re-enables the change checks, including when
                // grouping fails.
                ArrangeCanvasService.DenyCorrectOnAddLink = false;
                _suspendCheck = false;
            }
        }

        /// <summary>
        /// Left edge of the item's rotated outline, measured around the item's centre: x + (w - w1)
        /// / 2. If the helper gives a rotated width of 20 for a 100-wide item at X = 10, the result
        /// is 10 + 40 = 50. For line items, half the border thickness is subtracted from X first.
        /// </summary>
        public static double GetAngleX(ItemInstance inst)
        {
            //получить левый верхний угол после поворота и вычислить его координаты в холсте
            double w = GetPropValue<double>(inst, "Designer.Layout.Width");
            double h = GetPropValue<double>(inst, "Designer.Layout.Height");
            double angle = GetPropValue<double>(inst, "Designer.Transform.Angle");
            double w1 = AlignHelper.GetAngleWidth(angle, w, h);
            var x = GetPropValue<double>(inst, "Designer.Layout.X");
            if (inst.SubTypeName == LineSubTypeName)
                x -= inst.GetPropertyValue<double>("Designer.Element.BorderThickness")/2;
            var result = (x + (w-w1) / 2);
            return result;
        }

        /// <summary>
        /// Same as GetAngleX for the vertical axis, without the line adjustment: y + (h - h1) / 2.
        /// </summary>
        public static double GetAngleY(ItemInstance inst)
        {
            //получить левый верхний угол после поворота и вычислить его координаты в холсте
            double w = GetPropValue<double>(inst, "Designer.Layout.Width");
            double h = GetPropValue<double>(inst, "Designer.Layout.Height");
            double angle = GetPropValue<double>(inst, "Designer.Transform.Angle");
            double h1 = AlignHelper.GetAngleHeight(angle, w, h);
            var y = GetPropValue<double>(inst, "Designer.Layout.Y");
            var result = (y + (h-h1)/2);
            return result;
        }

        /// <summary>
        /// Width of the rotated outline computed by AlignHelper from the item's angle, width and
        /// height; it is used as the panel bound and in all bounding-box calculations.
        /// </summary>
        public static double GetAngleWidth(ItemInstance inst)
        {
            //получить очертания элемента после поворота
            double w = GetPropValue<double>(inst, "Designer.Layout.Width");
            double h = GetPropValue<double>(inst, "Designer.Layout.Height");
            double angle = GetPropValue<double>(inst, "Designer.Transform.Angle");
            var result = AlignHelper.GetAngleWidth(angle, w, h);
            return result;
        }

        /// <summary>
        /// Height counterpart of GetAngleWidth.
        /// </summary>
        public static double GetAngleHeight(ItemInstance inst)
        {
            //получить очертания элемента после поворота
            double w = GetPropValue<double>(inst, "Designer.Layout.Width");
            double h = GetPropValue<double>(inst, "Designer.Layout.Height");
            double angle = GetPropValue<double>(inst, "Designer.Transform.Angle");
            var result = AlignHelper.GetAngleHeight(angle, w, h);
            return result;
        }

        /// <summary>
        /// Deferred target of LazyInvoke in the change handler. It passes false so that a panel
        /// emptied by moving an item out of bounds is kept.
        /// </summary>
        private void UngroupMove()
        {
            Ungroup(false);
        }

        /// <summary>
        /// For a panel, every child is ungrouped; otherwise only this item leaves its containing
        /// panel. The child list is copied with ToArray because UngroupChild removes children from
        /// it while the loop runs.
        /// </summary>
        private void Ungroup(bool deleteIfLast = true)
        {
            _suspendCheck = true;
            try
            {
                if (ItemInstance.ItemType.Is(ViewTypes.ViewPanelUsage))
                {
                    var view = ItemInstance.FindService<ViewService>();
                    if (view != null)
                        foreach (var el in view.ElementsNode.OrderedChilds.ToArray())
                        {
                            UngroupChild(el, deleteIfLast);
                        }
                }
                else
                {
                    UngroupChild(ItemInstance, deleteIfLast);
                }
            }
            finally
            {
                _suspendCheck = false;
            }
        }

        /// <summary>
        /// Moves one item out of its containing panel into the next level up, restoring absolute
        /// coordinates by adding the panel's X/Y. Example: panel X = 50 and child X = 20 give 70.
        /// If deleteIfLast is set and the panel is left without children, the panel is deleted.
        /// </summary>
        private void UngroupChild(ItemInstance itemInstance, bool deleteIfLast = true)
        {
            _suspendCheck = true;
            try
            {
                var panelUsage = itemInstance.Parent.FindParent(ViewTypes.ViewPanelUsage);
                // The destination is the panel enclosing the item's own panel if there is one, and
                // otherwise the item's BaseMnemoType ancestor. If neither has a ViewService,
                // nothing changes.
                panelUsage = panelUsage?.Parent.FindParent(ViewTypes.ViewPanelUsage) ?? itemInstance.FindParent(ViewTypes.BaseMnemoType);
                var mnemView = panelUsage?.GetService<ViewService>();
                if (mnemView != null)
                {
                    var pan = itemInstance.Parent.FindParent(ViewTypes.ViewPanelUsage);
                    if (pan != null)
                    {
                        var px = GetPropValue<double>(pan, "Designer.Layout.X");
                        var py = GetPropValue<double>(pan, "Designer.Layout.Y");
                        var lx = GetPropValue<double>(itemInstance, "Designer.Layout.X");
                        var ly = GetPropValue<double>(itemInstance, "Designer.Layout.Y");
                        itemInstance.SetProperty("Designer.Layout.X", lx + px);
                        itemInstance.SetProperty("Designer.Layout.Y", ly + py);
                        var element = mnemView.ElementsNode;
                        // Coordinates are rewritten before the move, using the old panel's offset
                        // read just above.
                        itemInstance.ManagementService.MoveTo(element, element.OrderedChilds.LastOrDefault());
                        if (deleteIfLast)
                        {
                            var pview = pan.GetService<ViewService>();
                            if (pview != null && pview.ElementsNode.OrderedChilds.Count == 0)
                                pan.ManagementService.Delete();
                        }
                    }
                }
            }
            finally
            {
                _suspendCheck = false;
            }
        }

        /// <summary>
        /// Finds which child sits at each extreme of the group's bounding box, using raw X/Y plus
        /// rotated sizes. Strict comparisons mean that, on ties, the earliest child in order is
        /// kept.
        /// </summary>
        private void CorrectLineThicknessInGroup(ItemInstance group)
        {
            var view = group.GetService<ViewService>();
            var first = view?.ElementsNode.OrderedChilds.FirstOrDefault();
            if (first != null)
            {
                var left = first.GetPropertyValue<double>("Designer.Layout.X");
                var candLeft = first;
                var top = first.GetPropertyValue<double>("Designer.Layout.Y");
                var candTop = first;
                var right = left + GetAngleWidth(first);
                var candRight = first;
                var bottom = top + GetAngleHeight(first);
                var candBottom = first;
                foreach (var el in view.ElementsNode.OrderedChilds)
                {
                    var elLeft = el.GetPropertyValue<double>("Designer.Layout.X");
                    var elTop = el.GetPropertyValue<double>("Designer.Layout.Y");
                    var elRight = elLeft + GetAngleWidth(el);
                    var elBottom = elTop + GetAngleHeight(el);
                    if (elLeft < left)
                    {
                        left = elLeft;
                        candLeft = el;
                    }

                    if (elTop < top)
                    {
                        top = elTop;
                        candTop = el;
                    }

                    if (elRight > right)
                    {
                        right = elRight;
                        candRight = el;
                    }

                    if (elBottom > bottom)
                    {
                        bottom = elBottom;
                        candBottom = el;
                    }
                }

                var shX = 0d;
                var shY = 0d;
                var shWid = 0d;
                var shHei = 0d;
                // A line at an extreme contributes half its border thickness, because its stroke
                // extends that far past its layout box.
                if (candLeft.SubTypeName == LineSubTypeName)
                {
                    shX = candLeft.GetPropertyValue<double>("Designer.Element.BorderThickness")/2;
                }

                if (candTop.SubTypeName == LineSubTypeName)
                {
                    shY = candTop.GetPropertyValue<double>("Designer.Element.BorderThickness")/2;
                }

                if (candRight.SubTypeName == LineSubTypeName)
                {
                    shWid = candRight.GetPropertyValue<double>("Designer.Element.BorderThickness")/2;
                }

                if (candBottom.SubTypeName == LineSubTypeName)
                {
                    shHei = candBottom.GetPropertyValue<double>("Designer.Element.BorderThickness")/2;
                }

                // Only the right-hand offset is applied: the group is widened by half the
                // rightmost line's thickness. For example, a thickness of 4 adds 2 to the width.
                if (shWid != 0)
                {
                    group.SetProperty("Designer.Layout.Width", GetPropValue<double>(group, "Designer.Layout.Width") + shWid);
                }
            }
        }

        /// <summary>
        /// Adds inst to an existing group by collecting the group's current children plus inst,
        /// ungrouping the group without deleting it, and regrouping all of them into the same
        /// panel, which resizes it to enclose them all. Nothing happens if the group has no
        /// ViewEditService.
        /// </summary>
        private void MoveToGroup(ItemInstance inst, ItemInstance group)
        {
            if (group == null)
                return;

            var groupServ = group.GetService<ViewEditService>();
            var list = new List<ItemInstance>();
            var view = group.FindService<ViewService>();
            if (view != null)
                list.AddRange(view.ElementsNode.OrderedChilds);
            list.Add(inst);
            if (groupServ != null)
            {
                groupServ.Ungroup(false);
                Group(list.ToArray(), group);
            }
        }

        /// <summary>
        /// Sets the panel to the union of the items' rotated outlines and raw layout boxes.
        /// Example: a single unrotated item at (10, 10) of size 100×20, with the helper returning
        /// the same sizes, gives a panel at (10, 10) of size 100×20.
        /// </summary>
        private void CorrectGroupPanelSize(ItemInstance[] selection, ItemInstance pan)
        {
            double left = selection.Min(c => GetAngleX(c));
            double minLeft = selection.Min(c => GetPropValue<double>(c, "Designer.Layout.X")); //точка вращения
            double top = selection.Min(c => GetAngleY(c));
            double minTop = selection.Min(c => GetPropValue<double>(c, "Designer.Layout.Y"));
            double minLeftAdd = Math.Min(left, minLeft);
            double minTopAdd = Math.Min(top, minTop);

            double right = selection.Max(c => GetAngleX(c) + GetAngleWidth(c));
            // The raw extent is measured from the smallest X plus the largest width, not per item,
            // so it can reach beyond any single item's right edge.
            double maxRight = minLeft + selection.Max(c => GetPropValue<double>(c, "Designer.Layout.Width"));
            double bottom = selection.Max(c => GetAngleY(c) + GetAngleHeight(c));
            double maxBottom = minTop + selection.Max(c => GetPropValue<double>(c, "Designer.Layout.Height"));
            double maxRightAdd = Math.Max(right, maxRight);
            double maxBottomAdd = Math.Max(bottom, maxBottom);
            var newwidth = maxRightAdd - minLeftAdd;
            var newheight = maxBottomAdd - minTopAdd;
            if (pan != null)
            {
                pan.SetProperty("Designer.Layout.X", minLeftAdd);
                pan.SetProperty("Designer.Layout.Y", minTopAdd);
                pan.SetProperty("Designer.Layout.Width", newwidth);
                pan.SetProperty("Designer.Layout.Height", newheight);
                // Makes the panel itself invisible: square corners, a fill of "#00FFFFFF" (alpha 0
                // in ARGB notation) and no border.
                pan.SetProperty("Designer.Element.CornerRadius", 0);
                pan.SetProperty("Designer.Element.Fill", "#00FFFFFF");
                pan.SetProperty("Designer.Element.BorderThickness", 0);
            }
        }

        /// <summary>
        /// Negates ScaleX inside one undo transaction named after this service's item, so applying
        /// it twice restores the original (1 → -1 → 1).
        /// </summary>
        private void MirrorHorizontal(ItemInstance item)
        {
            using (Transaction tran = item.ActionManager.CreateTransaction(
                string.Format(Properties.Resources.ViewService_MirrorHorizontal_Горизонтальное_отражение__0_,
                    ItemInstance.DisplayName), true))
            {
                var w = GetPropValue<double>(item, "Designer.Transform.ScaleX");
                item.SetProperty("Designer.Transform.ScaleX", -w);
                tran.Commit();
            }
        }

        /// <summary>
        /// Vertical counterpart of MirrorHorizontal, negating ScaleY.
        /// </summary>
        private void MirrorVertical(ItemInstance item)
        {
            using (Transaction tran = item.ActionManager.CreateTransaction(
                string.Format(Properties.Resources.ViewService_MirrorVertical_Вертикальное_отражение__0_,
                    ItemInstance.DisplayName), true))
            {
                var h = GetPropValue<double>(item, "Designer.Transform.ScaleY");
                item.SetProperty("Designer.Transform.ScaleY", -h);
                tran.Commit();
            }
        }

        /// <summary>
        /// Adds 90 degrees and wraps at 360 degrees: 270 becomes 0 and 315 becomes 45. Values below
        /// 0 are left as they are.
        /// </summary>
        private void Rotate90Clock(ItemInstance item)
        {
            using Transaction tran = item.ActionManager.CreateTransaction(string.Format(Properties.Resources.ViewService_Rotate90Clock_Поворот_по_часовой_стрелке_на_90_градусов__0_, ItemInstance.DisplayName), true);
            var h = GetPropValue<double>(item, "Designer.Transform.Angle");
            h += 90;
            if (h >= 360)
                h %= 360;
            item.SetProperty("Designer.Transform.Angle", h);
            tran.Commit();
        }

        /// <summary>
        /// Same as Rotate90Clock with a 45-degree step; 315 becomes 0.
        /// </summary>
        private void Rotate45Clock(ItemInstance item)
        {
            using Transaction tran = item.ActionManager.CreateTransaction(string.Format(Properties.Resources.ViewService_Rotate45Clock_Поворот_по_часовой_стрелке_на_45_градусов__0_, ItemInstance.DisplayName), true);
            var h = GetPropValue<double>(item, "Designer.Transform.Angle");
            h += 45;
            if (h >= 360)
                h %= 360;
            item.SetProperty("Designer.Transform.Angle", h);
            tran.Commit();
        }

        /// <summary>
        /// Line items cannot be rotated or mirrored, z-order commands are always enabled, and Group
        /// and MoveToGroup share the selection-based CanGroup check.
        /// </summary>
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                case "Rotate90Clock":
                case "Rotate45Clock":
                case "MirrorHorizontal":
                case "MirrorVertical":
                    if (this.ItemInstance.SubTypeName == LineSubTypeName)
                        return false;
                    return true;
                case "BringToFront":
                case "SendToBack":
                case "BringForward":
                case "SendBackward":
                case "OptimizeZOrder":
                    return true;
                case "Ungroup":
                    return CanUngroup();
                case "Group":
                case "MoveToGroup":
                    return CanGroup();
                default:
                    return base.CanExecuteCommand(command, commandParameter);
            }
        }

        /// <summary>
        /// Runs the matching action, then always calls the base implementation and returns its
        /// result, including for commands handled here.
        /// </summary>
        public override object ExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                case "BringToFront":
                    PasteHelper.BringToFront(this.ItemInstance, "Designer.Layout.Z");
                    break;
                case "SendToBack":
                    PasteHelper.SendToBack(this.ItemInstance, "Designer.Layout.Z");
                    break;
                case "BringForward":
                    PasteHelper.BringForward(this.ItemInstance, "Designer.Layout.Z");
                    break;
                case "SendBackward":
                    PasteHelper.SendBackward(this.ItemInstance, "Designer.Layout.Z");
                    break;
                case "OptimizeZOrder":
                    PasteHelper.OptimizeZOrder(this.ItemInstance, "Designer.Layout.Z", null);
                    break;
                case "MirrorHorizontal":
                    MirrorHorizontal(this.ItemInstance);
                    break;
                case "MirrorVertical":
                    MirrorVertical(this.ItemInstance);
                    break;
                case "Rotate90Clock":
                    Rotate90Clock(this.ItemInstance);
                    break;
                case "Rotate45Clock":
                    Rotate45Clock(this.ItemInstance);
                    break;
                case "Group":
                    Group();
                    break;
                case "Ungroup":
                    Ungroup();
                    break;
                case "MoveToGroup":
                    // commandParameter is the panel set by GetSubcommands; a value that is not an
                    // ItemInstance becomes null, and MoveToGroup then returns without acting.
                    MoveToGroup(this.ItemInstance, commandParameter as ItemInstance);
                    break;
            }

            return base.ExecuteCommand(command, commandParameter);
        }

        /// <summary>
        /// Marks the service disposed and detaches the change handler attached in
        /// OnInstanceAttached.
        /// </summary>
        public void Dispose()
        {
            Disposed = true;
            ItemInstance.ChildItemPropertyChanged -= ItemInstance_ChildItemPropertyChanged;
        }
    }
}
