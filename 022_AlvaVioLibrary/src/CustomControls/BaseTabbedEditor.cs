/*
 * Implements a tabbed editor control in which each tab hosts a newly constructed control of type
 * T. Four routed commands (add, close, close all others, add by copy) are created once per closed
 * generic type in the static constructor and bound at class level. Their static handlers cast the
 * sender back to the editor and call the matching virtual method. Tabs and CurrentTab are
 * dependency properties whose changes are re-raised through PropertyChanged. Closing a tab unhooks
 * its close handler, removes it from Tabs and disposes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlvaVio.Library.CustomControls
{
    public class BaseTabbedEditor<T>: BaseTabbedEditor, IDisposable where T: Control, new()
    {
        //Команда добавления закладки
        private static RoutedCommand _addNewTab;
        public static RoutedCommand AddNewTab
        {
            get { return _addNewTab; }
        }

        /// <summary>
        /// Because the binding is registered at class level, sender is the element handling the
        /// command; the as-cast ignores any sender that is not this editor type.
        /// </summary>
        private static void OnAddNewTabCommand(object sender, ExecutedRoutedEventArgs e)
        {
            BaseTabbedEditor<T> context = sender as BaseTabbedEditor<T>;

            if (context != null)
                context.OnAddNewTab(context.GenerateName());
        }

        //событие при добавлении новой закладки
        public virtual DesignerTab<T> OnAddNewTab(string tabname)
        {
            var editor = new T();
            DesignerTab<T> newTab = new DesignerTab<T>() { Editor = editor};
            newTab.CloseTab += tab_CloseTab;
            Tabs.Add(newTab);
            newTab.ContextMenu = TabsMenu;
            CurrentTab = newTab;
            return newTab;
        }

        //событие нажатия кнопки закрытия закладки
        private void tab_CloseTab(object sender, RoutedEventArgs e)
        {
            var tab = ((DesignerTab<T>)sender);
            CloseThisTab(tab);
        }

        //название новой закладки
        protected virtual string GenerateName()
        {
            return GenerateName("Закладка");
        }

        //имя создаваемой закладки
        protected string GenerateName(string bas)
        {
            int i = 1;
            bool res;
            var name = bas + 
                " " + i;
            if (Tabs != null && Tabs.Count > 0)
            {
                do
                {
                    res = false;
                    foreach (DesignerTab<T> tab in Tabs)
                    {
                        if (GetTabName(tab) == name)
                        {
                            i++;
                            name = bas + " " + i;
                            res = true;
                            break;
                        }
                    }
                } while (res);
            }
            return name;
        }

        /// <summary>
        /// Header must be non-null here, because ToString is called on it directly.
        /// </summary>
        protected virtual string GetTabName(DesignerTab<T> tab)
        {
            return tab.Header.ToString();
        }

        //Command Close Tab
        private static RoutedCommand _closeTab;
        public static RoutedCommand CloseTab
        {
            get { return _closeTab; }
        }

        private static void OnCloseTabCommand(object sender, ExecutedRoutedEventArgs e)
        {
            BaseTabbedEditor<T> context = sender as BaseTabbedEditor<T>;

            if (context != null)
                context.OnCloseTab();
        }

        public void OnCloseTab()
        {
            CloseThisTab(CurrentTab);
        }

        //закрывает закладку
        public virtual void CloseThisTab(DesignerTab<T> tab)
        {
            if (tab == null)
                return;

            if (Tabs.Count < 2)
                return;

            tab.CloseTab -= tab_CloseTab;
            Tabs.Remove(tab);
            tab.Dispose();
        }


        //Command Close All Tabs But This
        private static RoutedCommand _closeAllTabsButThis;
        public static RoutedCommand CloseAllTabsButThis
        {
            get { return _closeAllTabsButThis; }
        }

        private static void OnCloseAllTabsButThisCommand(object sender, ExecutedRoutedEventArgs e)
        {
            BaseTabbedEditor<T> context = sender as BaseTabbedEditor<T>;

            if (context != null)
                context.OnCloseAllTabsButThis();
        }

        /// <summary>
        /// Iterates over a ToArray snapshot because CloseThisTab removes items from Tabs, which
        /// would break enumeration of the live collection. If CurrentTab is null or not in Tabs,
        /// tabs close in order until only one remains.
        /// </summary>
        public virtual void OnCloseAllTabsButThis()
        {
            var current_tab=CurrentTab;
            foreach (DesignerTab<T> tab in Tabs.ToArray())
            {
                if (tab != current_tab)
                {
                    CloseThisTab(tab);
                }
            }
        }

        //Command Add New Tab By Copy
        private static RoutedCommand _addNewTabByCopy;
        public static RoutedCommand AddNewTabByCopy
        {
            get { return _addNewTabByCopy; }
        }

        private static void OnAddNewTabByCopyCommand(object sender, ExecutedRoutedEventArgs e)
        {
            BaseTabbedEditor<T> context = sender as BaseTabbedEditor<T>;

            if (context != null)
                context.OnAddNewTabByCopy();
        }

        /// <summary>
        /// OnAddNewTab makes the new tab current before CopyTabContent runs, so inside that hook
        /// CurrentTab is already the copy, not the source tab.
        /// </summary>
        public virtual void OnAddNewTabByCopy()
        {
            if (CurrentTab == null)
                return;
            var tab = OnAddNewTab("Копия");
            CopyTabContent(tab);
        }

        /// <summary>
        /// Empty hook; overrides receive the newly added tab, which is already current.
        /// </summary>
        public virtual void CopyTabContent(DesignerTab<T> tab)
        {
            
        }

        /// <summary>
        /// Runs once per closed type T from the static constructor, so each
        /// BaseTabbedEditor&lt;X&gt; gets its own set of four RoutedCommand instances and class
        /// bindings.
        /// </summary>
        private static void InitializeCommands()
        {
            _addNewTab = new RoutedCommand("AddNewTabCommand", typeof(BaseTabbedEditor<T>));
             CommandManager.RegisterClassCommandBinding(typeof(BaseTabbedEditor<T>), new CommandBinding(_addNewTab, OnAddNewTabCommand));
             _closeTab = new RoutedCommand("CloseTabCommand", typeof(BaseTabbedEditor<T>));
             CommandManager.RegisterClassCommandBinding(typeof(BaseTabbedEditor<T>), new CommandBinding(_closeTab, OnCloseTabCommand));
             _closeAllTabsButThis = new RoutedCommand("CloseAllTabsButThisCommand", typeof(BaseTabbedEditor<T>));
             CommandManager.RegisterClassCommandBinding(typeof(BaseTabbedEditor<T>), new CommandBinding(_closeAllTabsButThis, OnCloseAllTabsButThisCommand));
             _addNewTabByCopy = new RoutedCommand("AddNewTabByCopyCommand", typeof(BaseTabbedEditor<T>));
             CommandManager.RegisterClassCommandBinding(typeof(BaseTabbedEditor<T>), new CommandBinding(_addNewTabByCopy, OnAddNewTabByCopyCommand));
        }
 
        public static DependencyProperty TabsProperty = DependencyProperty.Register(
            "Tabs", typeof(TabItemCollection<T>), typeof(BaseTabbedEditor<T>), new PropertyMetadata(OnPropertyChanged)
            );
        public TabItemCollection<T> Tabs
        {
            get { return (TabItemCollection<T>)GetValue(TabsProperty); }
            set { this.SetValue(TabsProperty, value); }
        }

        public static DependencyProperty CurrentTabProperty = DependencyProperty.Register(
            "CurrentTab", typeof(DesignerTab<T>), typeof(BaseTabbedEditor<T>), new PropertyMetadata(OnPropertyChanged)
            );
        public DesignerTab<T> CurrentTab
        {
            get { return (DesignerTab<T>)GetValue(CurrentTabProperty); }
            set { this.SetValue(CurrentTabProperty, value); }
        }

        /// <summary>
        /// Shared change callback for Tabs and CurrentTab. It re-raises the change as
        /// PropertyChanged under the dependency property's registered name.
        /// </summary>
        protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BaseTabbedEditor<T> ctrl = (BaseTabbedEditor<T>)d;
            
            ctrl.NotifyPropertyChanged(e.Property.Name);
        }

        private ContextMenu TabsMenu;

        /// <summary>
        /// Only when Tabs is non-empty does it select the first tab and look up the TabsMenu
        /// resource, assigning that menu to every existing tab. Focus is taken in either case.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if ((Tabs != null) && (Tabs.Count != 0))
            {
                DesignerTab<T> tab = Tabs[0];
                CurrentTab = tab;
                TabsMenu = this.TryFindResource("TabsMenu") as ContextMenu;
                if (TabsMenu != null)
                {
                    foreach (DesignerTab<T> Tab in Tabs)
                        Tab.ContextMenu = TabsMenu;
                }
            }
            this.Focus();
        }

        static BaseTabbedEditor()
        {
            InitializeCommands();
        }

        /// <summary>
        /// Each instance starts with its own empty tab collection. Application.Current must be
        /// non-null, and every construction appends another merged dictionary that points at the
        /// same styles URI.
        /// </summary>
        public BaseTabbedEditor()
        {
            Tabs = new TabItemCollection<T>();
            Application.Current.Resources.MergedDictionaries.Add(
                new ResourceDictionary() { Source = new Uri("/AlvaVio.Library;component/Themes/Microsoft/Styles.xaml", UriKind.RelativeOrAbsolute) }
            );
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string s)
        {
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(s));
        }

        /// <summary>
        /// Empty virtual hook for derived editors.
        /// </summary>
        public virtual void Dispose()
        {
        }

    }

    /// <summary>
    /// Non-generic UserControl base that the generic editor derives from; it adds nothing of its
    /// own.
    /// </summary>
    public class BaseTabbedEditor:UserControl
    {
        public BaseTabbedEditor()
            : base()
        {
        }
    }
}
