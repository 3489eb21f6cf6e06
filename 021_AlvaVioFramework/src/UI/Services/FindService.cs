/*
 * Searches the project's item tree for matches to a filter chosen by name or built from a query
 * string. A single-step search runs forward or backward from the current selection and wraps
 * around; "find all" gathers every match. Find wraps InternalFind: a single hit is returned and
 * scrolled into view after a short delay, while all hits are stored in Results and a results
 * window is opened. The service also opens a links window over the current selection when at least
 * two items are selected. The full item set is requested from the project once per service
 * instance, tracked by isAllLoaded.
 */
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Conditions;
using AlvaVio.Framework.Core.DataModel.Filters;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Windows;
using AlvaVio.Library.Gui;
using System;
using System.ComponentModel;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.UI.Services.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services
{
    [DisplayName("Сервис поиска")]
    [Description("Сервис поиска среди дочерних элементов")]
    [ServiceDefinition(typeof(FindServiceConfig))]
    [ServiceRegisterType(typeof(FindService))]
    public class FindService : Core.Services.Visual.VisualService, IDisposable
    {
        #region Fields
        /// <summary>
        /// Replaced on every Find and cleared by Dispose.
        /// </summary>
        private FindResult[] _results;
        #endregion

        #region Properties
        public FindResult[] Results
        {
            get
            {
                return _results;
            }
        }
        #endregion

        #region Override methods

        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            // The find commands need a parameter whose text is not empty. ShowLinks needs a
            // selection service holding at least two items. Every other command is decided by the
            // base class.
            switch (command)
            {
                case "Find":
                case "FindReverse":
                case "FindAll":
                    if (commandParameter == null) return false;
                    if (commandParameter.ToString() == "") return false;
                    break;
                case "ShowLinks":
                    var service = VisualInstance.ProjectInstance.GetService<SelectionService>();
                    if (service == null) return false;
                    var items = service.CurrentSelection;
                    if (items.Count < 2) return false;

                    break;
                default:
                    return base.CanExecuteCommand(command, commandParameter);
            }
            return true;
        }

        public override object ExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                // The find commands return the found item, or null, without consulting the base
                // class.
                case "Find":
                    return Find(false, commandParameter, false);
                case "FindReverse":
                    return Find(false, commandParameter, true);
                case "FindAll":
                    return Find(true, commandParameter, false);
                case "ShowLinks":
                    var service = VisualInstance.ProjectInstance.GetService<SelectionService>();
                    if (service == null) return false;
                    var items = service.CurrentSelection;
                    if (items.Count < 2) return false;
                    var window = new LinksWindow
                    {
                        Elements = items.ToArray(),
                        Owner = ProjectHelper.GetOwnerWindow(VisualInstance.VisualCreator.VisualElement as System.Windows.FrameworkElement)
                    };
                    IUIService uiService = SystemServices.Instance.GetService<IUIService>();
                    uiService?.OpenWindow(window, false);
                    // After opening the window, ShowLinks falls through, so its return value comes
                    // from the base class.
                    break;

            }
           return base.ExecuteCommand(command, commandParameter);
        }
        #endregion

        #region Search methods
        /// <summary>
        /// Функция просмотра всего дерева. Переверенутый результат запихивает в переменную result
        /// </summary>
        /// <param name="root">Корень поддерева поиска</param>
        /// <param name="reverse">Истина-поиск обратный</param>
        /// <param name="result">Найденный результат</param>
        /// <param name="isRoot">Истина-корень</param>
        public static void GetFullTree(ItemInstance root, bool reverse, List<ItemInstance> result, bool isRoot = true)
        {
            // The starting root is never added, so the result holds only descendants in pre-order.
            // Reverse flips the child order at every level but still puts each parent before its
            // children. Example: root with children A (A1, A2) and B gives A, A1, A2, B forward
            // and B, A, A2, A1 in reverse.
            if (!isRoot)
                result.Add(root);
            var childs = root.OrderedChilds;
            if (reverse)
            {
                foreach (var child in childs.AsEnumerable().Reverse())
                {
                    GetFullTree(child, true, result, false);
                }
            }
            else
            {
                foreach (var child in childs)
                {

                    GetFullTree(child, false, result, false);
                }
            }
        }
        #endregion

        #region Supported methods
        public static Filter GetFilterByString(string value)
        {
            if (value != null)
            {
                // A null input returns null. An empty or all-space input returns a filter with no
                // conditions.
                var conditions = new Filter { IsTemporary = true };
                var text = value;
                var word = "";
                var words = new List<string>();
                var isText = false;
                var checkLogic = false;
                // Spaces split words only outside quotes, and the quote characters themselves are
                // dropped. An unclosed quote keeps everything after it, spaces included, in the
                // last word. Example: foo "bar baz" gives the words foo and bar baz.
                foreach (var t in text)
                {
                    if (t == '\"')
                    {
                        isText = !isText;
                        // Any quote anywhere switches every condition to Equal, not only those
                        // for the quoted words.
                        checkLogic = true;
                    }
                    else if (t != ' ' || (t == ' ' && isText))
                    {
                        word += t;
                    }
                    else
                    {
                        // Consecutive spaces add no empty words.
                        if (word != "") words.Add(word);
                        word = "";
                    }
                }
                if (word != "") words.Add(word);
                // Each word gets one condition per search condition type, so 2 words and 3 types
                // add 6 conditions.
                foreach (var t in words)
                {
                    foreach (ConditionType condition in ConditionList.SearchConditions)
                    {
                        var res = condition.CreateObject();
                        if (checkLogic) res.CompareLogic = CompareLogic.Equal;
                        res.Value = t;
                        conditions.Conditions.Add(res);
                    }
                }
                return conditions;
            }
            return null;

        }

        public FindResult[] InternalFind(bool all, object value, bool reverse)
        {
            // Loads every item before the tree walk so the search does not miss items that have
            // not been loaded yet.
            if (!isAllLoaded)
            {
                VisualInstance.ProjectInstance.RequestAllItems();
                isAllLoaded = true;
            }

            if (!isAllLoaded)
            {
                VisualInstance.ProjectInstance.RequestAllItems();
                isAllLoaded = true;
            }

            var items = new List<ItemInstance>();
            // The flattened list is already in search order, so both directions below simply walk
            // it by increasing index.
            GetFullTree(VisualInstance.ProjectInstance.RootItem, reverse, items);
            var selectionService = VisualInstance.ProjectInstance.GetService<SelectionService>();
            if (selectionService == null) return null;
            Filter conditions = null;
            var presenter = VisualInstance.GetService<PresenterService>();
            if (presenter != null)
            {
                // A presenter filter whose name equals the query text takes precedence over
                // parsing the text as words.
                conditions = presenter.Filters.FirstOrDefault(c => c.Name == value.ToString());
            }
            if (conditions == null && value != null)
            {
                conditions = GetFilterByString(value.ToString());
            }
            var splash = new List<FindResult>();
            // Forward search continues after the last selected item; reverse search continues
            // after the first selected item, which in the reversed list is the earliest one to
            // move past.
            var selecteditem = !reverse ? selectionService.CurrentSelection.LastOrDefault() : selectionService.CurrentSelection.FirstOrDefault();
            // With no selection, IndexOf gives -1, so the first loop starts at 0 and the second
            // does nothing; listing all starts there too.
            var count = all ? -1 : items.IndexOf(items.FirstOrDefault(c => c == selecteditem));

            // The search wraps around. With 5 items and the selection at index 2, indexes 3 and 4
            // are checked first, then 0 and 1. The selected item itself is skipped unless listing
            // all.
            for (var i = count + 1; i < items.Count; i++)
            {
                var o = items[i];
                // A null filter gives a null result, so every item is skipped and nothing is
                // found.
                var res = conditions?.CheckInTree(o);
                if (!(res.HasValue && res.Value)) continue;
                // LastMatches is read right after CheckInTree, so it describes this item's match.
                splash.Add(new FindResult(o, conditions.LastMatches));
                if (all) continue;
                // The hit is kept in a field because Show runs later through LazyInvoke, after a
                // 200 delay, and reads it at that time.
                _foundResult = o;
                var service = VisualInstance.ProjectInstance.GetService<Core.Services.Project.IUIService>();
                service.LazyInvoke(Show, 200, false);
                return splash.ToArray();
            }
            for (var i = 0; i < count; i++)
            {
                var o = items[i];
                var res = conditions?.CheckInTree(o);
                if (!(res.HasValue && res.Value)) continue;
                splash.Add(new FindResult(o, conditions.LastMatches));
                if (all) continue;
                _foundResult = o;
                Core.Services.Project.IUIService service = VisualInstance.ProjectInstance.GetService<Core.Services.Project.IUIService>();
                service.LazyInvoke(Show, 200, false);
                return splash.ToArray();
            }
            return splash.ToArray();
        }

        /// <summary>
        /// Written by InternalFind and read by Show. A newer search replaces it before a pending
        /// scroll runs.
        /// </summary>
        ItemInstance _foundResult;

        public ItemInstance Find(bool all, object value, bool reverse)
        {
            // CursorChanger changes the cursor for the duration of the search; disposing it at the
            // end of the using block restores the cursor, even on an exception.
            using (new CursorChanger())
            {
                _results = InternalFind(all, value, reverse);
                // An item is returned only for a single-step search that found exactly one match.
                // No match, or any find-all run, returns null.
                if (_results.Length == 1 && !all)
                {
                    return _results[0].Instance;
                }
                if (all)
                {
                    // The results window gets the visual instance as its DataContext and is titled
                    // with the query text.
                    var window =
                        new FindWindow(
                            ProjectHelper.GetOwnerWindow(VisualInstance.VisualCreator.VisualElement as
                                System.Windows.FrameworkElement))
                        { DataContext = VisualInstance, Title = string.Format("Поиск '{0}'", value) };
                    var uiService = SystemServices.Instance.GetService<IUIService>();

                    uiService?.OpenWindow(window, false);
                }
            }
            return null;
        }

        void Show()
        {
            EditorHelper.ScrollTo(VisualInstance, _foundResult, true, true);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Set once and never reset, so RequestAllItems runs at most once for this service
        /// instance.
        /// </summary>
        bool isAllLoaded = false;

        public void Dispose()
        {
            // Drops only the stored results; the found item and the load flag are kept.
            _results = null;
        }

        #endregion
    }

    /// <summary>
    /// Persisted as XML and adds no settings beyond the item service base.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistFindServiceConfig))]
    public class FindServiceConfig : ItemServiceConfig
    {
    }
}
