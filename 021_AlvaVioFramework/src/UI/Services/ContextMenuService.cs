/*
 * Builds and shows the WPF context menu for the visual element of the attached instance,
 * collecting entries from the commands of the selection, the active layers, the edited instance
 * and the project services. Once attached, the service follows ContextMenuOpening on the current
 * visual element and moves that subscription whenever the element is recreated. On opening, either
 * GetContextMenuPreview subscribers supply the menus or GetContextMenu builds four lists and folds
 * them together through successive MergeMenu calls that share one grouping dictionary.
 * CreateItemMenu turns each Command into an item bound to EditorCommands.ExecSelectedCommand,
 * recursing into sub-commands. A single lazily created ContextMenu is reused, and its items are
 * disposed and cleared before each opening and after closing; a selection containing virtual items
 * switches to a separate add menu whose clicks run inside a transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Library.CustomControls.AutomateMenuItem;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Designer.UI.Services;
using AlvaVio.Framework.UI.Commands;
using AlvaVio.Framework.UI.Services.Visual;

using Ribbon.Controls;
using Binding = System.Windows.Data.Binding;
using Button = System.Windows.Controls.Button;
using Control = System.Windows.Controls.Control;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using ICommand = System.Windows.Input.ICommand;
using ListBox = System.Windows.Controls.ListBox;
using TextBox = System.Windows.Controls.TextBox;
using System.Diagnostics.CodeAnalysis;
using AlvaVio.Framework.UI.Windows;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Сервис контекстного меню
    /// </summary>
    [DisplayName(@"Сервис контекстного меню")]
    [Description(@"Формирует контекстное меню из команд элемента")]
    [ServiceDefinition(typeof(ContextMenuServiceConfig))]
    public class ContextMenuService : SingletonVisualService<ContextMenuService>, IDisposable
    {

        #region Поля

        // отключить для следующего вызова
        public bool OneTimeDisable;


        /// <summary>
        /// Holds the controls built by the latest Editor_ContextMenuOpening, from either the
        /// preview event or GetContextMenu; they are copied into ContextMenu.Items right after
        /// being built.
        /// </summary>
        private  ControlsCollection Menus;
        /// <summary>
        /// Backing field for the ContextMenu property; it stays null until first access, so Dispose
        /// checks it before unhooking.
        /// </summary>
        private ContextMenu _contextMenu;

        #endregion

        #region Свойства





        /// <summary>
        /// Координаты относительно элемента, в которых отобразилось контекстное меню
        /// </summary>
        public Point? ContextMenuOpenCoords { get; set; }
        /// <summary>
        /// Координаты относительно экрана, в которых отобразилось контекстное меню
        /// </summary>
        public Point? AbsContextMenuOpenCoords { get; set; }

        /// <summary>
        /// Конфигурации сервиса
        /// </summary>
        public ContextMenuServiceConfig Config
        {
            get { return (ContextMenuServiceConfig)ServiceConfig; }
        }

        /// <summary>
        /// Текущее положение сервиса в инстансе
        /// </summary>
        public MenuSource MenuSource
        {
            // Used by GetContextMenu for the selection and layer menus, while EditorMenuSource
            // below drives the editor menu.
            get { return Config.MenuSource; }
        }

        /// <summary>
        /// Положение сервиса в инстансе для контекстного меню
        /// </summary>
        public MenuSource EditorMenuSource
        {
            get { return Config.EditorMenuSource; }
        }
        #endregion

        #region Переопределение методов

        /// <summary>
        /// An element that already exists is hooked at once, by calling the handler with null
        /// arguments, and the subscription then catches every later recreation; without the direct
        /// call an element created before attachment would never open the menu.
        /// </summary>
        protected override void OnInstanceAttached()
        {
            if (VisualInstance.VisualCreator.IsElementCreated)
            {
                // Null arguments route into the handler's first branch, which attaches to whatever
                // VisualElement is current.
                VisualCreator_VisualElementCreated(null,null);
            }
            VisualInstance.VisualCreator.VisualElementCreated += VisualCreator_VisualElementCreated;
        }


        /// <summary>
        /// Moves the ContextMenuOpening subscription from the replaced element to the new one, so
        /// only the live element opens this service's menu and the old one no longer calls back
        /// into it.
        /// </summary>
        void VisualCreator_VisualElementCreated(object sender, VisualEventArgs e)
        {
            if (e == null)
            {
                if (VisualElement != null)
                {
                    VisualElement.ContextMenuOpening += Editor_ContextMenuOpening;
                }
                return;
            }
            if (e.OldValue is FrameworkElement)
            {
                ((FrameworkElement)e.OldValue).ContextMenuOpening -= Editor_ContextMenuOpening;
            }
            if (e.NewValue is FrameworkElement)
            {
                ((FrameworkElement)e.NewValue).ContextMenuOpening += Editor_ContextMenuOpening;
            }
        }


        #endregion

        #region Добавление меню из команд

        /// <summary>
        /// Меню из выделения (всегда группирует в подменю)
        /// </summary>
        /// <param name="editorInstance"></param>
        /// <param name="menusource"></param>
        /// <returns></returns>
        public virtual ControlsCollection GetSelectionMenu(VisualInstance editorInstance, MenuSource menusource)
        {
            // None short-circuits before any service lookup and yields an empty list; later exits
            // return the same fresh collection, possibly still empty.
            if (menusource == MenuSource.None)
            {
                return new ControlsCollection();
            }
            ControlsCollection controls = new ControlsCollection();
            var selectionService = editorInstance.ProjectInstance.GetService<SelectionService>();
            if (selectionService == null)
            {
                return controls;
            }
            // The selection is copied into a new list, so removing layer items below changes only
            // this local list and not CurrentSelection.
            List<ItemInstance> sel = selectionService.CurrentSelection.ToArray().ToList();
            if (editorInstance.ItemInstance != null)
            {
                var service = editorInstance.GetService<LayerService>();
                if (service != null)
                {
                    // Items of active layers are dropped here because GetLayersMenu gives each
                    // active layer its own submenu.
                    foreach (VisualInstance layerInstance in service.ActiveLayers)
                    {
                        sel.Remove(layerInstance.ItemInstance);
                    }
                }
            }
            // When the only remaining selected item is the edited item itself, its commands
            // already come through GetEditorAndGroupMenu, so nothing is added unless
            // ShowEditorSelectionMenu allows it.
            if (sel.Count == 1 && sel.Contains(editorInstance.ItemInstance) && !Config.ShowEditorSelectionMenu)
            {
                return controls;
            }
            // With MenuSource.Visual nothing is added and the result stays empty; any other source
            // except None builds items from both the item selection and the visual selection.
            if (menusource != MenuSource.Visual)
            {
                List<VisualInstance> visualSelection = selectionService.CurrentVisualSelection.ToArray().ToList();
                // Passing false leaves executor resolution to CreateItemMenu, which falls back to
                // each command's own Executor.
                ControlsCollection m = CreateMenuFromSelection(
                    sel,
                    visualSelection, 
                    editorInstance.VisualCreator.VisualElement as IInputElement, false);
                if (m != null)
                {
                    foreach (Control c in m)
                    {
                        controls.Add(c);
                    }
                }
            }
            return controls;
        }

        /// <summary>
        /// Меню по редактиролваловаемой группе слоев
        /// </summary>
        /// <param name="editorInstance"></param>
        /// <param name="menusource"> </param>
        /// <returns></returns>
        ControlsCollection GetLayersMenu(VisualInstance editorInstance, MenuSource menusource)
        {
            // Produces one submenu per active layer, headed by the layer's display name and filled
            // with that layer's selection commands; a layer whose submenu ends up without children
            // is left out.
            ControlsCollection controls = new ControlsCollection();
            var service = editorInstance.GetService<LayerService>();
            if (service != null)
            {
                var selectionService = editorInstance.ProjectInstance.GetService<SelectionService>();

                // Unlike the other exits this returns null; MergeMenu accepts a null first list
                // and then just skips the merging of same-named submenus.
                if (selectionService == null)
                    return null;

                var selection = selectionService.CurrentSelection;

                // Layer menus are built only for a single selected item; none or several give an
                // empty list.
                if (selection.Count != 1)
                {
                    return controls;
                }

                var sel = selection.First();
                // The menu is skipped when the editor has an item, that item is not the selection
                // and the selected item is not a child of the layers instance; so it appears when
                // the edited item or one of the layer children is selected.
                if (editorInstance.ItemInstance != null && !selection.Contains(editorInstance.ItemInstance) && !service.LayersInstance.OrderedChilds.Contains(sel))
                {
                    return controls;
                }


                foreach (VisualInstance layerInstance in service.ActiveLayers)
                {
                    // The visual selection passed on is just this layer, so only its visual
                    // commands are collected.
                    var sel2 = new List<VisualInstance>() {layerInstance};

                    MenuItem menu = new MenuItem
                    {
                        Header = GetHeader(layerInstance.ItemInstance.DisplayName, "")
                    };

                    var menuItems = new MenuItemCollection();

                    // setExecutor true makes each command's executor come from
                    // ItemCommandsPresenterService.GetExecutor for the layer's item instead of the
                    // command's own Executor.
                    var innerControls = CreateMenuFromSelection(new ItemInstance[] {layerInstance.ItemInstance},
                        sel2, layerInstance.VisualCreator.VisualElement as IInputElement, true);
                    if (innerControls != null && innerControls.Count > 0)
                    {
                        foreach (Control c in innerControls)
                        {
                            var itemsInGroup = c as MenuItem;
                            // A group holding exactly one child is flattened: the child is lifted
                            // into the layer submenu and takes a header joined from both header
                            // Tags, which GetHeader fills with its text; for example a group whose
                            // Tag is Export with a child PNG becomes a single item Export PNG.
                            if (itemsInGroup != null && itemsInGroup.ItemsSource != null && ((IList)itemsInGroup.ItemsSource).Count == 1)
                            {
                                var item = ((IList)itemsInGroup.ItemsSource)[0] as MenuItem;
                                menuItems.Add(item);
                                item.Header = GetHeader(((FrameworkElement)itemsInGroup.Header).Tag + " " + ((FrameworkElement)item.Header).Tag, "");
                            }
                            else
                            {
                                menuItems.Add(c as MenuItem);
                            }

                        }
                        menu.ItemsSource = menuItems;
                    }
                    // Only non-empty layer submenus are added, so a layer with no usable commands
                    // adds nothing.
                    if (menuItems.Count != 0)
                    {
                        controls.Add(menu);
                    }
                }
            }
            return controls;
        }

        #endregion

        #region Методы слияния

        /// <summary>
        /// Получить инстанс для которого редактируется
        /// </summary>
        /// <returns></returns>
        VisualInstance GetEditorInstance()
        {
            // The editor is simply the instance this service is attached to.
            return VisualInstance;
           
        }
         
        /// <summary>
        /// Меню из панели свойств и группового выделения
        /// </summary>
        /// <param name="editorInstance"></param>
        /// <param name="menuSource"> </param>
        /// <returns></returns>
        public static ControlsCollection GetEditorAndGroupMenu(VisualInstance editorInstance, MenuSource menuSource)
        {
            // A missing or disposed editor and MenuSource.None all yield an empty list rather than
            // null.
            if (menuSource == MenuSource.None ||
                editorInstance == null ||
                editorInstance.Disposed)
            {
                return new ControlsCollection();
            }

            // Without a project SelectionService the result is null; MergeMenu replaces a null
            // second list with an empty one.
            var вpService = editorInstance.ProjectInstance.GetService<SelectionService>();
            if (вpService == null)
            {
                return null;
            }

            
            bool onlyEditor = false;

            // The item selection service, when present, reports whether only the editor itself is
            // selected; without it the flag stays false.
            var selectionService = editorInstance.GetService<ItemSelectionService>();
            if (selectionService != null)
            {
                onlyEditor = selectionService.IsOnlyEditorSelected();
            }
            
            var selection = вpService.CurrentSelection;
            

            /*
             * Если редактируется картинка, то не нужно показывать сервисные команды целевого 
             * инстанса, а только команды выделенные
             */
            if (onlyEditor)
            {
                // In only-editor mode the instance menu is built only for exactly one
                // project-selected item; any other count gives an empty list.
                if (selection.Count == 1)
                {
                    return CreateMenuForInstance(editorInstance, editorInstance.VisualCreator.VisualElement as IInputElement, menuSource, false);
                }
                return new ControlsCollection();
            }

            /*
             * Если выделения нет, то показываем свойства активного инстанса
             */
            if (selection.Count == 0)
            {
                // Here and in the only-editor case, GroupForSelection false filters out commands
                // of type Group; the final call with an existing selection passes true and keeps
                // them.
                return CreateMenuForInstance(editorInstance, editorInstance.VisualCreator.VisualElement as IInputElement, menuSource, false);
            }
            /*
             * Команды визуального выделения и действия над активным инстансом (обычно - свойства)
             */
            return CreateMenuForInstance(editorInstance, editorInstance.VisualCreator.VisualElement as IInputElement, menuSource, true);
        }

        #endregion

        #region Генерация контектсного меню

        /// <summary>
        /// The menu is created once and reused for every opening; both handlers are attached only
        /// at creation, so they are never subscribed twice.
        /// </summary>
        public ContextMenu ContextMenu
        {
            get
            {
                if (_contextMenu == null)
                {
                    _contextMenu = new ContextMenu();
                    _contextMenu.IsVisibleChanged += _contextMenu_IsVisibleChanged;
                    _contextMenu.Closed += _contextMenu_Closed;

                }
                return _contextMenu;
            }
        }

        /// <summary>
        /// Closing resets both open coordinates to null and disposes the items, so nothing from the
        /// last opening stays attached to the reused menu.
        /// </summary>
        void _contextMenu_Closed(object sender, RoutedEventArgs e)
        {
            ContextMenuOpenCoords = null;
            AbsContextMenuOpenCoords = null;
            DisposeMenu();
        }

        /// <summary>
        /// Only top-level items are visited: each one implementing IDisposable, such as a
        /// DisposableMenuItem from CreateItemMenu, is disposed before the collection is emptied.
        /// </summary>
        void DisposeMenu()
        {
            foreach (object o in ContextMenu.Items)
            {
                if (o is IDisposable)
                {
                    ((IDisposable)o).Dispose();
                }
            }
            ContextMenu.Items.Clear();
        }

        /// <summary>
        /// The handler removes itself on its first call, so it runs once for the lifetime of the
        /// menu and turns off the animation of the popup hosting the menu.
        /// </summary>
        void _contextMenu_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _contextMenu.IsVisibleChanged -= _contextMenu_IsVisibleChanged;
            var layoutRoot = ContextMenu.Parent as Popup;
            if (layoutRoot != null)
            {
                layoutRoot.PopupAnimation = PopupAnimation.None;
            }
        }


        /// <summary>
        /// Для установки сторонних соответствий источника контекстного меню с элементом интерфейса инстанса
        /// </summary>
        public event MenuHandler GetContextMenuPreview;

        /// <summary>
        /// Setting Handled in the two early exits stops WPF from showing any other context menu for
        /// the element; OneTimeDisable is cleared here, so it suppresses just one opening.
        /// </summary>
        void Editor_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (Config.Disable)
            {
                e.Handled = true;
                return;
            }
            if (OneTimeDisable)
            {
                OneTimeDisable = false;
                e.Handled = true;
                return;
            }
            try
            {
                // Items left from a previous opening are disposed before the new ones are added,
                // so the reused menu never holds two generations at once.
                DisposeMenu();
                // Если вызвано с клавиатуры
                if (e.CursorLeft == -1 || e.CursorTop == -1)
                {
                    // A keyboard request reports -1 cursor coordinates; the menu is then placed to
                    // the right of the first selected item's element, provided the container has a
                    // child for that item, otherwise Placement and PlacementTarget keep their
                    // values from the previous opening.
                    var selectionService = VisualInstance.ProjectInstance.GetService<SelectionService>();
                    var firstSelectedItem = selectionService.CurrentSelection.FirstOrDefault();
                    if (firstSelectedItem != null && VisualInstance.VisualContainer.Childs.ContainsKey(VisualContainerService.GetKey(firstSelectedItem)))
                    {
                        ContextMenu.PlacementTarget = (UIElement)(VisualInstance.VisualContainer[firstSelectedItem].VisualCreator.VisualElement as FrameworkElement);
                        ContextMenu.Placement = PlacementMode.Right;
                    }
                }
                else
                {
                    // For a mouse request the cursor position is stored and also turned into
                    // screen coordinates through the original source visual; both stay set until
                    // the Closed handler clears them.
                    ContextMenuOpenCoords = new Point(e.CursorLeft, e.CursorTop);
                    AbsContextMenuOpenCoords = (e.OriginalSource as System.Windows.Media.Visual).PointToScreen(ContextMenuOpenCoords.Value);
                    ContextMenu.PlacementTarget = (UIElement)VisualElement;
                    ContextMenu.Placement = PlacementMode.MousePoint;
                }


                // When any handler is subscribed, GetContextMenu is not called at all: the
                // handlers share one MenuArgs and whatever they leave in args.Menus becomes the
                // menu.
                if (GetContextMenuPreview != null)
                {
                    var args = new MenuArgs {Menus = new ControlsCollection(), MenuSource = MenuSource, EditorMenuSource = EditorMenuSource};
                    GetContextMenuPreview(args);
                    Menus = args.Menus;
                }
                else
                {
                    Menus = GetContextMenu(VisualInstance, MenuSource, EditorMenuSource);
                }
                foreach (Control menu in Menus)
                {
                    ContextMenu.Items.Add(menu);
                }
                // An empty menu returns without setting Handled, so the event is left unhandled
                // and the menu stays closed.
                if (ContextMenu.Items.Count == 0)
                {
                    return;
                }
                ContextMenu.LayoutTransform = AboutWindow.GetTransform();
                // Handled is set only after the menu is open, which keeps WPF from opening a
                // second context menu.
                ContextMenu.IsOpen = true;
                e.Handled = true;
            }
            catch (Exception ex)
            {
                // Any exception is traced and swallowed, so a failing command provider leaves the
                // event unhandled instead of crashing the UI.
                TimedTrace.WriteException(ex);
            }
        }


        /// <summary>
        /// Меню выделения и инстанса
        /// Команды выделения не группируются а оставляются как обычные команды
        /// </summary>
        /// <param name="VisualInstance"> </param>
        /// <param name="MenuSource"></param>
        /// <returns></returns>
        public ControlsCollection GetSelectionAndGroupMenu(VisualInstance VisualInstance, MenuSource MenuSource)
        {
            // Grouping state is fresh for each call, so groups from an earlier menu are never
            // reused.
            Dictionary<MenuItem, List<MenuItem>> groupedMenu = new Dictionary<MenuItem, List<MenuItem>>();
            ControlsCollection selectionMenu = GetSelectionMenu(VisualInstance, MenuSource);
            ControlsCollection editorMenu = GetEditorAndGroupMenu(VisualInstance, MenuSource);
            return MergeMenu(selectionMenu, editorMenu, groupedMenu );

        }

        /// <summary>
        /// Объединяет два списка меню
        /// </summary>
        public static ControlsCollection MergeMenu(ControlsCollection menu1, ControlsCollection menu2, Dictionary<MenuItem, List<MenuItem>> groupedMenu)
        {
            // Folds menu1 into menu2 and returns a new ordered collection; when texts clash
            // menu2's items win, and groupedMenu collects items by CommandGroup across calls.
            try
            {
                // Step one: for each submenu in menu2 with children, the first submenu in menu1
                // with the same header text and children is merged into it and removed from menu1;
                // headers that are not StackPanels all read as an empty string and so match each
                // other.
                if (menu1 != null && menu2 != null)
                {
                    foreach (var item2 in menu2.OfType<MenuItem>().ToArray())
                    {
                        if (item2 != null)
                        {
                            string txt = GetMenuItemText(item2);
                            var item1 =
                                menu1.OfType<MenuItem>().Where(
                                    c => GetMenuItemText(c) == txt && c.Items.Count != 0 && item2.Items.Count != 0).
                                    FirstOrDefault();
                            // The merged children are menu2's items followed by menu1's children
                            // whose text is not already present; for example View holding Zoom
                            // merged with View holding Zoom and Grid gives View holding Zoom and
                            // Grid.
                            if (item1 != null)
                            {
                                ArrayList col1 = new ArrayList();
                                col1.AddRange(item2.Items);
                                foreach (var item in item1.Items.OfType<MenuItem>().ToArray())
                                {
                                    string txt1 = GetMenuItemText(item);
                                    var item3 =
                                        col1.OfType<MenuItem>().Where(c => GetMenuItemText(c) == txt1).FirstOrDefault();
                                    if (item3 == null)
                                    {
                                        col1.Add(item);
                                    }
                                }
                                item2.ItemsSource = col1;
                                menu1.Remove(item1);
                            }
                        }
                    }
                }

                // A null second list is replaced so the remaining steps can work on it; a null
                // first list just skips the steps that use it.
                if (menu2 == null)
                {
                    menu2 = new ControlsCollection();
                }
                // Step two: menu1 items whose text is absent from menu2 move across, same-text
                // items are dropped, and controls that are not MenuItems, such as separators, are
                // lost when menu1 is cleared.
                if (menu1 != null && menu1.Count != 0)
                {
                    foreach (var item1 in menu1.OfType<MenuItem>().ToArray())
                    {
                        string txt = GetMenuItemText(item1);
                        var item2 = menu2.OfType<MenuItem>().Where(c => GetMenuItemText(c) == txt).FirstOrDefault();
                        if (item2 == null)
                        {
                            menu2.Add(item1);
                            continue;
                        }
                    }
                    menu1.Clear();
                }

                // Step three works on a snapshot of menu2 and keys items by the DisplayName of the
                // Command in their Tag; items without a Command Tag are skipped by this step.
                var itemHash = new Dictionary<string, MenuItem>();
                foreach (MenuItem item in menu2.ToArray().OfType<MenuItem>())
                {
                    Command cd = item.Tag as Command;
                    if (cd != null)
                    {
                        // A later item with an already seen DisplayName is removed; when it has
                        // children they are first appended to the ItemsSource of the first item
                        // with that name.
                        if (itemHash.ContainsKey(cd.DisplayName))
                        {
                            if (item.HasItems)
                            {
                                var targetItem = itemHash[cd.DisplayName];
                                var items = new List<Object>();
                                if (targetItem.ItemsSource != null)
                                {
                                    foreach (var o in targetItem.ItemsSource)
                                    {
                                        items.Add(o);
                                    }
                                }
                                
                                foreach (var i in item.ItemsSource)
                                {
                                    items.Add(i);
                                }

                                targetItem.ItemsSource = items;
                            }
                            menu2.Remove(item);
                        }
                        else
                        {
                            itemHash.Add(cd.DisplayName, item);
                        }


                        // A command with a CommandGroup moves under a parent whose header text
                        // equals the group name, looked up among existing group parents, then
                        // among menu2's items, and created new as a DisposableMenuItem only when
                        // neither has one.
                        if (!String.IsNullOrEmpty(cd.CommandGroup))
                        {
                            var parentItem = groupedMenu.Keys.FirstOrDefault(c => GetMenuItemText(c) == cd.CommandGroup) ??
                                             menu2.OfType<MenuItem>().FirstOrDefault(c => GetMenuItemText(c) == cd.CommandGroup);


                            if (parentItem == null)
                            {
                                parentItem = new DisposableMenuItem { Header = GetHeader(cd.CommandGroup, "") };
                            }
                            MenuItem miParent = parentItem;


                            // A parent joins the map only once, bringing its current MenuItem
                            // children with it, so later calls in GetContextMenu keep adding to
                            // the same group.
                            if (!groupedMenu.ContainsKey(miParent))
                            {
                                groupedMenu.Add(miParent, new List<MenuItem>());
                                // The parent's current children are copied into its list once, when
                                // it joins the map, before ItemsSource is replaced below; otherwise
                                // they would be lost.
                                if (miParent.Items != null)
                                {
                                    groupedMenu[miParent].AddRange((miParent).Items.OfType<MenuItem>());
                                }
                            }
                            
                            menu2.Remove(item);
                            groupedMenu[miParent].Add(item);
                        }



                    }
                }


                // Output order: submenus that already have children come first, then group
                // parents, then leaf items sorted by Command.Order; controls that are not
                // MenuItems are not carried over.
                ControlsCollection col = new ControlsCollection();
                foreach (MenuItem c in menu2.OfType<MenuItem>().Where(c => c.Items.Count > 0))
                {
                    col.Add(c);
                }

                foreach (KeyValuePair<MenuItem, List<MenuItem>> item in groupedMenu)
                {
                    // Children are sorted by Command.Order, counting a missing Command as 0;
                    // ItemsSource is assigned here, before the leaf pass runs, so a former leaf
                    // that has just become a group parent is listed once and not again as a leaf.
                    item.Key.ItemsSource = item.Value.OrderBy(d => ((((Command)d.Tag) != null) ? ((Command)d.Tag).Order : 0));
                    // A parent that already has a place in the result is not added twice.
                    var parentItem = col.FirstOrDefault(c => Equals(c, item.Key));
                    if (parentItem == null)
                    {
                        col.Add(item.Key);
                    }
                }
                foreach (MenuItem c in menu2.OfType<MenuItem>().Where(c => c.Items.Count == 0).OrderBy(d => ((Command)d.Tag) != null ? ((Command)d.Tag).Order : 0))
                {
                    col.Add(c);
                }
                return col;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                // On failure the exception is traced and menu1 is returned as it stands at that
                // moment.
                return menu1;
            }
        }

        /// <summary>
        /// Pairs a child definition with the virtual instance it belongs to; it is stored in the
        /// Tag of each add item so MiOnClick knows what to insert and where.
        /// </summary>
        class VirtualMenuStruct
        {
            public ChildItemDef Def;
            public VirtualItemInstance Instance;

            public VirtualMenuStruct(ChildItemDef def, VirtualItemInstance inst)
            {
                Def = def; Instance = inst;
            }
        }

        /// <summary>
        /// A selection containing any virtual item gets only the virtual add menu; otherwise the
        /// editor, project, selection and layer menus are built separately.
        /// </summary>
        public ControlsCollection GetContextMenu(VisualInstance VisualInstance, MenuSource MenuSource, MenuSource EditorMenuSource)
        {
            var selectionService = VisualInstance.ProjectInstance.GetService<SelectionService>();
            if (selectionService != null)
            {
                var selection = selectionService.CurrentSelection.ToArray().ToList();
                if (selection.Any(c => c is VirtualItemInstance))
                {
                    return GetVirtualMenu(selection);
                }
            }

            ControlsCollection result = new ControlsCollection();

            var menuEditor = GetEditorAndGroupMenu(VisualInstance, EditorMenuSource);
            ControlsCollection menuProject = GetProjectMenuForSelection(VisualInstance);
            ControlsCollection menuSelection = GetSelectionMenu(VisualInstance, MenuSource);
            ControlsCollection menuLayer = GetLayersMenu(VisualInstance, MenuSource);

            // The lists are merged in a fixed order: layers into editor, then the result into
            // project, then into selection, and since MergeMenu favours its second argument on
            // equal texts, later lists win on duplicates.
            Dictionary<MenuItem, List<MenuItem>> groupedMenu = new Dictionary<MenuItem, List<MenuItem>>();
            result = MergeMenu(menuLayer, menuEditor, groupedMenu);
            result = MergeMenu(result, menuProject, groupedMenu);
            result = MergeMenu(result, menuSelection, groupedMenu);



            // Finds the first MenuItem whose ItemsSource is neither a MenuItemCollection nor the
            // sorted sequence MergeMenu assigns, or is one of those but empty; it marks where
            // plain commands begin after the submenus.
            var ind = -1;
            foreach (Control c1 in result)
            {
                if (c1 is MenuItem)
                {
                    var col = ((MenuItem)c1).ItemsSource as MenuItemCollection;
                    var col1 = ((MenuItem)c1).ItemsSource as IOrderedEnumerable<MenuItem>;
                    // A submenu whose ItemsSource is some other list, such as the ArrayList or
                    // List built in MergeMenu, also counts as a plain item here.
                    if ((col == null && col1 == null) || (col != null && col.Count == 0) || (col1 != null && !col1.Any()))
                    {
                        ind = result.IndexOf(c1);
                        break;
                    }
                }
            }

            // The separator is placed just before that item, but not when it is first or last; for
            // example View, Edit, Copy, Paste with Copy first plain becomes View, Edit, separator,
            // Copy, Paste.
            if (ind != -1 && ind != 0 && ind != result.Count - 1)
            {
                result.Insert(ind, new Separator());
            }

            return result;
        }

        /// <summary>
        /// Only the first virtual item in the selection is used, giving one Add submenu with an
        /// entry for each definition in its AddMenuSource; an empty source still produces the Add
        /// submenu, just without entries.
        /// </summary>
        public ControlsCollection GetVirtualMenu(List<ItemInstance> selection)
        {
            ControlsCollection controls = new ControlsCollection();
            var virtualInstance = selection.FirstOrDefault(c => c is VirtualItemInstance) as VirtualItemInstance;

            if (virtualInstance != null)
            {
                var menu = new MenuItem { Header = Properties.Resources.ContextMenuService_GetVirtualMenu_Добавить };
                var list = new List<MenuItem>();
                foreach (var def in virtualInstance.AddMenuSource)
                {
                    var sb = new MenuItem { Header = def.DisplayNameOrTypeName, Tag = new VirtualMenuStruct(def, virtualInstance) };
                    sb.Click += MiOnClick;
                    list.Add(sb);
                }
                menu.ItemsSource = list;
                controls.Add((Control)menu);
            }
            return controls;
        }

        /// <summary>
        /// Each add entry works once: the handler unsubscribes itself from the clicked item before
        /// running.
        /// </summary>
        void MiOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            var item = sender as MenuItem;
            if (item != null)
            {
                item.Click -= MiOnClick;
            }
            var v = item.Tag as VirtualMenuStruct;
            if (v != null && v.Instance.Origin != null)
            {

                // All changes run in one transaction, committed only after a child has been added,
                // so they form a single action for the action manager.
                using (Transaction t = v.Instance.ActionManager.CreateTransaction(Properties.Resources.ContextMenuService_MiOnClick_Добавить_действие))
                {
                    // A definition among the parent's available child definitions whose
                    // DisplayName equals the origin's is preferred and added through the AddItem
                    // command.
                    var childItemDefs = v.Instance.Parent.ManagementService.GetAvailableChildDefs(true, true);
                    var selectedDef = childItemDefs.FirstOrDefault(c => c.DisplayName == v.Instance.Origin.DisplayName);
                    ItemInstance added;
                    if (selectedDef != null)
                    {
                        added =
                            v.Instance.Parent.ManagementService.ExecuteCommand("AddItem",
                                selectedDef) as ItemInstance;
                    }
                    else
                    {
                        // Without a matching definition the child is inserted directly from the
                        // origin's item type and RefName.
                        added = v.Instance.Parent.ManagementService.InsertChild(v.Instance.Origin.ItemType, null, v.Instance.Origin.RefName);
                    }
                    if (added != null)
                    {
                        // The definition picked in the menu is inserted under the newly added
                        // item, and its FullName becomes part of the commit text.
                        var child = added.ManagementService.InsertChildDef(v.Def);
                        // костыль для выделения компонента в окне структуры
                        var s = VisualInstance.ProjectInstance.GetService<SelectionService>();
                        if (s != null)
                        {
                            s.SetSelectedComponents(new[] { v.Instance.Parent.Parent });
                        }
                        t.Commit(Core.Properties.Resources.ItemsManagementService_InsertChild_Добавить_ + child.FullName);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an item for each project service command that CanExecuteCommand accepts, created
        /// with the service as executor and CommandExecuteType.Project; the config switch and a
        /// missing or disposed instance or item yield an empty list.
        /// </summary>
        public ControlsCollection GetProjectMenuForSelection(VisualInstance VisualInstance)
        {
            

            var controls = new ControlsCollection();
            if(Config != null && Config.DisableProjectForSelection)
            {
                return controls;
            }
            if (VisualInstance == null || VisualInstance.Disposed || VisualInstance.ItemInstance == null || VisualInstance.ItemInstance.Disposed)
            {
                return controls;
            }
            ProjectInstance p;
            if (VisualInstance.ItemInstance != null)
            {
                p = VisualInstance.ProjectInstance;
            }
            else
            {
                p = VisualInstance.Parent.ProjectInstance;
            }


            // Only services deriving from ServiceBase are asked for commands.
            foreach (ServiceBase service in p.Services.OfType<ServiceBase>())
            {
                foreach (Command command in service.Commands)
                {
                    if (service.CanExecuteCommand(command.CommandName, null))
                    {
                        Control control = CreateItemMenu(service, 
                            command,
                            VisualInstance.VisualCreator.VisualElement as IInputElement,
                            CommandExecuteType.Project,false,VisualInstance);
                        if (control != null)
                        {
                            controls.Add(control);
                        }
                    }
                }
            }
            return controls;
        }

        #endregion
        #region Создание непосредственно менюхи для стандартного контекстного
        /// <summary>
        /// Меню для инстанса (ссылка на объект)
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="target"></param>
        /// <param name="MenuSource"></param>
        /// <param name="GroupForSelection"></param>
        /// <returns></returns>
        public static ControlsCollection CreateMenuForInstance(VisualInstance instance, IInputElement target, MenuSource MenuSource, bool GroupForSelection)
        {
            // Item commands come from the presenter service of the ItemInstance unless the source
            // is Visual, and visual commands from the presenter service of the visual instance
            // unless the source is Data; both lists are run through ProcessMenu before items are
            // made.
            ControlsCollection controls = new ControlsCollection();
            if (instance == null)
            {
                return controls;
            }
            List<Command> itemcommand = null;
            if (MenuSource != MenuSource.Visual && instance.ItemInstance != null)
            {
                ItemCommandsPresenterService itemCommandPresenters =
                    instance.ItemInstance.GetService<ItemCommandsPresenterService>();
              
                if (itemCommandPresenters != null)
                {
                    if (GroupForSelection)
                    {
                        itemcommand = itemCommandPresenters.MergedCommands.ToList();
                    }
                    else
                    {
                        itemcommand = itemCommandPresenters.MergedCommands.Where(c => c.CommandType != CommandType.Group).ToList();
                    }
                    // The same list is passed as both arguments, so ProcessMenu rebuilds the item
                    // command list in place.
                    ProcessMenu(itemcommand, itemcommand, GroupForSelection);
                }
            }
            List<Command> visualcommand = null;
            if (MenuSource != MenuSource.Data)
            {
                ItemCommandsPresenterService visualCommandPresenters = instance.GetService<ItemCommandsPresenterService>();
                if (visualCommandPresenters == null)
                {
                    // Without a visual presenter service the method returns the still empty
                    // collection, even when item commands were already collected.
                    return controls;
                }
                if (GroupForSelection)
                {
                    visualcommand = visualCommandPresenters.MergedCommands.ToList(); 
                }
                else
                {
                    visualcommand = visualCommandPresenters.MergedCommands.Where(c => c.CommandType != CommandType.Group).ToList();
                }

                // itemcommand is null when the source is Visual; ProcessCommand checks for that
                // before touching it.
                ProcessMenu(itemcommand, visualcommand, GroupForSelection);
            }



            // Item command controls are added first and visual command controls after them, each
            // in list order.
            if (itemcommand != null)
            {
                foreach (Command command in itemcommand)
                {
                    Control control = CreateItemMenu(null, 
                        command, 
                        target,
                        CommandExecuteType.Editor, false,
                        instance);
                    if (control != null)
                    {
                        controls.Add(control);
                    }
                }
            }
            if (visualcommand != null && visualcommand.Count != 0)
            {
                ControlsCollection secondControls = new ControlsCollection();
                foreach (Command command in visualcommand)
                {
                    Control control = CreateItemMenu(null,
                        command,
                        target,
                        CommandExecuteType.Editor, false,
                        instance);
                    if (control != null)
                    {
                        secondControls.Add(control);
                    }
                }
                foreach (Control control in secondControls)
                {
                    controls.Add(control);
                }

            }
           
            return controls;
        }

        /// <summary>
        /// Процессит меню для группировки секций
        /// </summary>
        static void ProcessMenu(List<Command> itemcommand, List<Command> visualcommand, bool GroupForSelection)
        {
            // Three snapshots are taken before the list is cleared: sections, which are every
            // command when not grouping and only Group commands when grouping; drop-down menus
            // with sub-commands, requiring a Group sub-command when grouping; and commands that
            // have a CommandGroup.
            Command[] secntions = visualcommand.Where(c => !GroupForSelection || c.CommandType == CommandType.Group).ToArray();
            Command[] dropDowns = visualcommand.Where(c => c.CommandType == CommandType.Menu).
                                                                Where(
                                                                    d =>
                                                                    d.SubCommands != null &&
                                                                    d.SubCommands.Where(
                                                                        e => !GroupForSelection || e.CommandType == CommandType.Group).
                                                                        FirstOrDefault() != null
                                                                ).ToArray();
            Command[] groups = visualcommand.Where(c => !string.IsNullOrEmpty(c.CommandGroup)).ToArray();
            // The list is then refilled from the snapshots in that order; a command present in
            // several snapshots goes through ProcessCommand each time, but ProcessCommand skips
            // any name already in the list.
            visualcommand.Clear();
            foreach (Command section in secntions)
            {
                ProcessCommand(itemcommand, visualcommand, section);
            }
            foreach (Command dd in dropDowns)
            {
                ProcessCommand(itemcommand, visualcommand, dd);
            }
            foreach (Command group in groups)
            {
                ProcessCommand(itemcommand, visualcommand, group);
            }
        }

        /// <summary>
        /// Takes the item command with the same DisplayName out of itemcommand, so it is not shown
        /// twice, and adds the given command to visualcommand unless a command with that name is
        /// already there.
        /// </summary>
        static void ProcessCommand(List<Command> itemcommand, List<Command> visualcommand, Command command)
        {
            Command commanditem = null;
            if (itemcommand != null)
            {
                commanditem = itemcommand.Where(c => c.DisplayName == command.DisplayName).FirstOrDefault();
                if (commanditem != null)
                {
                    itemcommand.Remove(commanditem);
                }
            }
            Command vcommand = visualcommand.Where(c => c.DisplayName == command.DisplayName).FirstOrDefault();
            if (vcommand == null)
            {
                if (command.CommandType == CommandType.Menu)
                {
                    // A menu command without sub-commands is replaced by the same-named item
                    // command, or left out when there is none; for example a visual Props menu
                    // with no sub-commands turns into the item command Props.
                    if (command.SubCommands == null || command.SubCommands.Length == 0)
                    {
                        if (commanditem != null)
                        {
                            visualcommand.Add(commanditem);
                        }
                        return;
                    }
                }
                visualcommand.Add(command);
            }
        }/// <summary>
        /// Создаёт меню на основании выделения
        /// </summary>
        /// <param name="selection">Выделехние объектов</param>
        /// <param name="visualselection"> </param>
        /// <param name="target"> </param>
        /// <param name="setExecutor"> </param>
        /// <returns></returns>
        public static ControlsCollection CreateMenuFromSelection(IList selection, IList visualselection, IInputElement target, bool setExecutor )
        {
            // Item selection commands are added first and then visual selection commands; when
            // setExecutor is set, each executor comes from GetExecutor for the first InstanceBase
            // in the selection.
            ControlsCollection result = new ControlsCollection();
            // Commands returned here by OverrideMergedCommands are used only to filter the visual
            // pass below.
            List<Command> overriden = ItemCommandsPresenterService.OverrideMergedCommands(selection, visualselection);


            List<Command> cmd = ItemCommandsPresenterService.GetMergedCommands(selection);
            foreach (Command command in cmd  )
            {
                Command tmp = command;
                ServiceBase executor = null;
                if (setExecutor)
                {
                    executor = ItemCommandsPresenterService.GetExecutor(selection.OfType<InstanceBase>().FirstOrDefault(), command);
                }

                Control control = CreateItemMenu(executor,
                    tmp,
                    target,
                    CommandExecuteType.Selection, true, selection.OfType<InstanceBase>().FirstOrDefault());

                if (control != null)
                {
                    result.Add(control);
                }
            }
             

             // A visual command whose CommandName appears among the override list is skipped, so
             // only the version from the first pass remains.
             cmd = ItemCommandsPresenterService.GetMergedCommands(visualselection);
            foreach (Command command in cmd )
            {
                var hasViewCommand = false;
                // если команда в списке переопределённых то скипаем
                foreach (var c in overriden)
                {
                    if (command.CommandName == c.CommandName)
                    {
                        hasViewCommand = true;
                        break;
                    }
                }
                if (hasViewCommand)
                {
                        continue;
                }
                ServiceBase executor = null;
                if (setExecutor)
                {
                    executor = ItemCommandsPresenterService.GetExecutor(selection.OfType<InstanceBase>().FirstOrDefault(), command);
                }

                Control control = CreateItemMenu(executor, 
                    command,
                    target,
                    CommandExecuteType.Selection, true, selection.OfType<InstanceBase>().FirstOrDefault());
                if (control != null)
                {
                    result.Add(control);
                }
            }
            return result;
        }

        /// <summary>
        /// Объеденяет эквивалентные пункты
        /// </summary>
        /// <param name="menu1"></param>
        /// <param name="menu2"></param>
        /// <returns></returns>
        public static DisposableMenuItem MergeEqualItem(DisposableMenuItem menu1, DisposableMenuItem menu2)
        {
            // Puts two equivalent items under one group: if either is already a GroupMenuItem the
            // other joins it, otherwise a new group takes menu2's header; every item that joins
            // gets its Tag as header.
            if (menu1 is GroupMenuItem)
            {
                menu2.Header = menu2.Tag;
                ((GroupMenuItem)menu1).Items.Add(menu2);
                return menu1;
            }
            if (menu2 is GroupMenuItem)
            {
                menu1.Header = menu1.Tag;
                ((GroupMenuItem)menu2).Items.Add(menu1);
                return menu2;
            }
            GroupMenuItem groupMenu = new GroupMenuItem { Header = menu2.Header };
            menu1.Header = menu1.Tag;
            groupMenu.Items.Add(menu1);
            menu2.Header = menu2.Tag;
            groupMenu.Items.Add(menu2);
            return groupMenu;
        }

        /// <summary>
        /// заголовок для группированной команды
        /// </summary>
        /// <param name="MainName"></param>
        /// <param name="SecondName"></param>
        /// <returns></returns>
        static object GetHeader(string MainName, string SecondName)
        {
            // Builds a header from the main text plus an italic second text; the Tag joins both
            // without a space, while GetMenuItemText reads only the main text, so GetHeader of
            // Delete and Shapes has Tag DeleteShapes but compares as Delete.
            StackPanel stack = new StackPanel();
            stack.Orientation = Orientation.Horizontal;
            TextBlock tbMain = new TextBlock { Text = MainName };
            TextBlock tbSecond = new TextBlock
            {
                Text = SecondName,
                FontStyle = FontStyles.Italic,
                Margin = new Thickness(5, 0, 0, 0)
            };
            stack.Children.Add(tbMain);
            stack.Children.Add(tbSecond);
            stack.Tag = MainName + SecondName;
            return stack;
        }

        /// <summary>
        /// Headers that are not StackPanels, such as the string headers in GetVirtualMenu, read as
        /// an empty string, so MergeMenu treats them all as having the same text.
        /// </summary>
        static string GetMenuItemText(MenuItem item)
        {
            var header = item.Header as StackPanel;
            if (header != null)
            {
                var tb = header.Children[0] as TextBlock;
                if (tb != null)
                    return tb.Text;
            }
            return "";
        }

        /// <summary>
        /// Создает меню для команды
        /// </summary>
        /// <param name="command">Комманда</param>
        /// <param name="executor">Инстанс, для которого создается меню</param>
        /// <param name="target"> </param>
        /// <param name="commandExecuteType"> </param>
        /// <param name="checkCanExecute"> </param>
        /// <param name="inst"></param>
        /// <returns></returns>
        public static Control CreateItemMenu(ServiceBase executor, Command command, IInputElement target, CommandExecuteType commandExecuteType, bool checkCanExecute, InstanceBase inst)
        {
            // Returns null for commands that are not Browsable and a Separator for separator
            // commands, and the callers skip null results.
            DisposableMenuItem menu;

            if (!command.Browsable)
            {
                return null;
            }

            if (command.CommandType == CommandType.Separator)
            {
                return new Separator();
            }
            // A null executor falls back to the command's own Executor; sub-commands below pass
            // their own Executor first and this one only when theirs is null.
            if (executor == null)
            {
                executor = command.Executor;
            }

            // The wrap carries everything ExecSelectedCommand needs: executor, command, parameter
            // and execute type, plus a snapshot of the current selection when a SelectionService
            // can be found from inst.
            ItemCommandWrap param = new ItemCommandWrap(executor, command, command.CommandParameter, commandExecuteType);

            SelectionService selection = null;
            if (inst != null)
            {
                 selection = inst.FindService<SelectionService>(true);
                if (selection != null)
                {
                    param.Selection = selection.CurrentSelection.ToArray();
                }
            }

            
            string displayName = command.DisplayName;
            string selectionExt = "";
            // The selection name is shown beside the command only when the target is a
            // FrameworkElement whose DataContext is a VisualInstance and a SelectionService was
            // found.
            if (command.SelectionExtension)
            {
                var t = target as FrameworkElement;
                
                if (t != null)
                {
                    var instance = t.DataContext as VisualInstance;

                    if (instance != null)
                    {
                        if (selection != null)
                        {
                            selectionExt = selection.SelectionName;
                        }
                    }
                }
                

            }

            if (command.Automate)
            {
                menu = new AutomateMenuItem
                {
                    Header = GetHeader(displayName, selectionExt),
                    Command = EditorCommands.ExecSelectedCommand,
                    CommandParameter = param,
                    CommandTarget = target,
                    AutomateParameter = 1
                };
                // The parameter starts as the integer 1, replacing the command's own parameter,
                // and becomes the string form of AutomateParameter on every PropertyChanged of the
                // item.
                param.CommandParameter = 1;
                ((AutomateMenuItem)menu).PropertyChanged +=
                    (o, e) => param.CommandParameter = ((AutomateMenuItem)menu).AutomateParameter.ToString();
            }
            else
            {
                menu = new DisposableMenuItem
                {
                    Header = GetHeader(displayName, selectionExt),
                    Command = EditorCommands.ExecSelectedCommand,
                    CommandParameter = param,
                    CommandTarget = target
                };
            }

            if (command.IsDefault)
            {
                menu.FontWeight = FontWeights.Bold;
            }
            // A menu command becomes a submenu of its created sub-items, made recursively with the
            // same target and execute type; with no sub-commands the whole item is dropped as
            // null.
            if (command.CommandType == CommandType.Menu)
            {

                var subCommands = command.SubCommands;
                if (subCommands == null || subCommands.Length == 0)
                {
                    return null;
                }


                MenuItemCollection menuItemCol = new MenuItemCollection();
                foreach (Command subCommand in subCommands)
                {
                    Control control = CreateItemMenu(subCommand.Executor ?? executor, subCommand, target, commandExecuteType, checkCanExecute, inst);
                    if (control != null)
                    {
                        menuItemCol.Add(control);
                    }
                }
                menu.ItemsSource = menuItemCol;
            }

            // The Command goes into Tag, where MergeMenu reads DisplayName, CommandGroup and
            // Order, and GetContextMenu's later steps depend on it.
            menu.Tag = command;
            menu.InputGestureText = command.InputGestureText;
            return menu;
        }
        #endregion

        #region Освобождение ресурсов
        /// <summary>
        /// Removes every subscription made by this service: element creation, ContextMenuOpening on
        /// the current element, and both handlers on the menu if it was ever created.
        /// </summary>
        public void Dispose()
        {
            VisualInstance.VisualCreator.VisualElementCreated -= VisualCreator_VisualElementCreated;
            if (VisualElement != null)
            {
                VisualElement.ContextMenuOpening -= Editor_ContextMenuOpening;

            }
            if (_contextMenu != null)
            {
                _contextMenu.IsVisibleChanged -= _contextMenu_IsVisibleChanged;
                _contextMenu.Closed -= _contextMenu_Closed;
            }

        }
         
        #endregion
    }
}
