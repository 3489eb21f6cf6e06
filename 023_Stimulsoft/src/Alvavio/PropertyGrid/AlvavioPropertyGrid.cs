using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Alvavio.PropertyGrid.Props;

namespace Alvavio.PropertyGrid
{
    /// <summary>
    /// The framework's property grid: shows the properties (or the events) of the selected objects
    /// by category; a new selection is merged into the shown entries so that their state stays.
    /// </summary>
    public class AlvavioPropertyGrid : Control
    {
        #region Filter
        private string _filterText;
        private bool _onlyConnected;

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                _filterText = value;
                UpdateVisibility();
            }
        }

        public bool OnlyConnected
        {
            get { return _onlyConnected; }
            set
            {
                _onlyConnected = value;
                UpdateVisibility();
            }
        }

        private void UpdateVisibility()
        {
            if (Properties == null) return;
            foreach (var item in Properties)
                item.UpdateVisibility();
        }
        #endregion

        #region Dependency properties
        public static readonly DependencyProperty PropertiesProperty = DependencyProperty.Register("Properties",
            typeof(ObservableCollection<AlvavioPropertyGridItem>), typeof(AlvavioPropertyGrid), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty SelectedObjectsProperty = DependencyProperty.Register("SelectedObjects",
            typeof(object[]), typeof(AlvavioPropertyGrid), new FrameworkPropertyMetadata(null, OnSelectedObjectsChanged));

        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register("SelectedObject",
            typeof(object), typeof(AlvavioPropertyGrid), new FrameworkPropertyMetadata(null, OnSelectedObjectChanged));

        public static readonly DependencyProperty IsPropertiesProperty = DependencyProperty.Register("IsProperties",
            typeof(bool), typeof(AlvavioPropertyGrid), new FrameworkPropertyMetadata(true,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnViewChanged));

        public static readonly DependencyProperty IsEventsProperty = DependencyProperty.Register("IsEvents",
            typeof(bool), typeof(AlvavioPropertyGrid), new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnViewChanged));

        public ObservableCollection<AlvavioPropertyGridItem> Properties
        {
            get { return (ObservableCollection<AlvavioPropertyGridItem>)GetValue(PropertiesProperty); }
            set { SetValue(PropertiesProperty, value); }
        }

        public object[] SelectedObjects
        {
            get { return (object[])GetValue(SelectedObjectsProperty); }
            set { SetValue(SelectedObjectsProperty, value); }
        }

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        /// <summary>
        /// The properties view; it and the events view exclude each other.
        /// </summary>
        public bool IsProperties
        {
            get { return (bool)GetValue(IsPropertiesProperty); }
            set { SetValue(IsPropertiesProperty, value); }
        }

        public bool IsEvents
        {
            get { return (bool)GetValue(IsEventsProperty); }
            set { SetValue(IsEventsProperty, value); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Null, empty and a single null object clear the list; otherwise the entries of the new
        /// objects are merged into the shown ones.
        /// </summary>
        private static void OnSelectedObjectsChanged(DependencyObject dependency, DependencyPropertyChangedEventArgs e)
        {
            var grid = (AlvavioPropertyGrid)dependency;
            if (grid.Properties == null) return;
            var objects = e.NewValue as object[];
            if (objects == null || objects.Length == 0 || objects.All(o => o == null))
            {
                grid.Properties.Clear();
                return;
            }
            var collection = new AlvavioPropertyGridPropertyCollection(objects.Where(o => o != null).ToArray(), !grid.IsProperties, grid);
            MergeProperties(grid.Properties, collection.Items);
        }

        private static void OnSelectedObjectChanged(DependencyObject dependency, DependencyPropertyChangedEventArgs e)
        {
            var grid = (AlvavioPropertyGrid)dependency;
            grid.SelectedObjects = new[] { grid.SelectedObject };
        }

        private bool locked;

        private static void OnViewChanged(DependencyObject dependency, DependencyPropertyChangedEventArgs e)
        {
            var grid = (AlvavioPropertyGrid)dependency;
            if (grid.locked) return;
            grid.locked = true;
            if (e.Property == IsPropertiesProperty)
                grid.IsEvents = !grid.IsProperties;
            else
                grid.IsProperties = !grid.IsEvents;
            grid.locked = false;
            // The shown entries belong to the other view: they are dropped and built again.
            if (grid.Properties != null) grid.Properties.Clear();
            grid.RefreshPropertyGrid();
        }

        /// <summary>
        /// Builds the entries again from the same objects.
        /// </summary>
        public void RefreshPropertyGrid()
        {
            object[] temp = SelectedObjects;
            SelectedObjects = null;
            SelectedObjects = temp;
        }

        /// <summary>
        /// Merges newProps into oldProps in place: an entry still present keeps its state and takes
        /// the new one's content, one no longer present is hidden, a new one is added; then the
        /// entries are sorted.
        /// </summary>
        public static void MergeProperties(ObservableCollection<AlvavioPropertyGridItem> oldProps, ObservableCollection<AlvavioPropertyGridItem> newProps)
        {
            foreach (var item in oldProps)
                item.Visible = false;

            foreach (var prop in newProps.ToList())
            {
                var oldProp = oldProps.FirstOrDefault(c => c.Equals(prop));
                if (oldProp != null)
                {
                    oldProp.MergeWith(prop);
                    oldProp.Visible = true;
                }
                else
                {
                    prop.Visible = true;
                    oldProps.Add(prop);
                }
            }

            // Selection sort by Move, so a bound view gets moves and no reset.
            for (int i = 0; i < oldProps.Count - 1; i++)
            {
                int min = i;
                for (int j = i + 1; j < oldProps.Count; j++)
                    if (oldProps[j].CompareTo(oldProps[min]) < 0)
                        min = j;
                if (min != i)
                    oldProps.Move(min, i);
            }

            foreach (var item in oldProps)
                item.NotifyPropertyChanged("Visible");
        }
        #endregion

        public AlvavioPropertyGrid()
        {
            Properties = new ObservableCollection<AlvavioPropertyGridItem>();
        }
    }
}
