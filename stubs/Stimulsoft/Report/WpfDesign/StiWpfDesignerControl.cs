// Stand-in for Stimulsoft's WPF report designer (Stimulsoft.Report.WpfDesign), not served: a control with
// the dictionary panel (a tree of the report's data sources with their columns and parameters, each node's
// Tag the object, its header an icon and a text) and the properties panel (the property grid of the
// project's own extension, Stimulsoft.Report.WpfDesign.StiPropertyGrid in AlvaVio.PropertyGrid, created by
// name as this assembly can't reference it); undo points are snapshots of the report. No pages are drawn.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Stimulsoft.Report.Design;

namespace Stimulsoft.Report.WpfDesign
{
    public class StiWpfDesignerControl : UserControl, IStiDesigner
    {
        private const string PropertyGridTypeName = "Stimulsoft.Report.WpfDesign.StiPropertyGrid, AlvaVio.PropertyGrid";

        public StiWpfDesignerControl(StiReport report)
        {
            Report = report;
            report.Designer = this;
            UndoRedo = new StiUndoRedo(report);
            Services = new StiDesignerServices();

            DictionaryPanel = new StiWpfDictionaryPanelService { DictionaryControl = new StiWpfDictionaryControl() };
            var propertiesGrid = new Grid();
            var gridType = Type.GetType(PropertyGridTypeName, false);
            if (gridType != null)
                propertiesGrid.Children.Add((UIElement)Activator.CreateInstance(gridType));
            PropertiesPanel = new StiWpfPropertiesPanelService { DockingItem = new ContentControl { Content = propertiesGrid } };

            var layout = new Grid();
            layout.ColumnDefinitions.Add(new ColumnDefinition());
            layout.ColumnDefinitions.Add(new ColumnDefinition());
            layout.Children.Add(DictionaryPanel.DictionaryControl);
            Grid.SetColumn(PropertiesPanel.DockingItem, 1);
            layout.Children.Add(PropertiesPanel.DockingItem);
            Content = layout;
            InvokeRefreshDictionary();
        }

        public StiReport Report { get; private set; }

        public bool UseAliases { get; set; } = true;

        public bool ShowMainMenu { get; set; } = true;

        public StiDesignerServices Services { get; }

        public StiUndoRedo UndoRedo { get; }

        internal StiWpfDictionaryPanelService DictionaryPanel { get; }

        internal StiWpfPropertiesPanelService PropertiesPanel { get; }

        public void UndoRedoSave(string name)
        {
            UndoRedo.Save(name);
        }

        /// <summary>
        /// Fills the dictionary tree again from the report: one root node, a node per data source, below it a
        /// node per column and parameter.
        /// </summary>
        public void InvokeRefreshDictionary()
        {
            var tree = DictionaryPanel.DictionaryControl.TreeView;
            tree.Items.Clear();
            var root = CreateNode("Data Sources", Report.Dictionary);
            foreach (var source in Report.Dictionary.DataSources)
            {
                var sourceNode = CreateNode(UseAliases ? source.Alias : source.Name, source);
                foreach (var column in source.Columns)
                    sourceNode.Items.Add(CreateNode(UseAliases ? column.Alias : column.Name, column));
                foreach (var parameter in source.Parameters)
                    sourceNode.Items.Add(CreateNode(parameter.Name, parameter));
                root.Items.Add(sourceNode);
            }
            tree.Items.Add(root);
        }

        public void InvokeRefreshDesigner()
        {
        }

        public void DisposeDesigner()
        {
            if (Report != null && Report.Designer == this)
                Report.Designer = null;
            Content = null;
            Report = null;
        }

        private static TreeViewItem CreateNode(string text, object tag)
        {
            var header = new StackPanel { Orientation = Orientation.Horizontal };
            header.Children.Add(new Image());
            header.Children.Add(new TextBlock { Text = text });
            return new TreeViewItem { Header = header, Tag = tag };
        }
    }

    public class StiDesignerServices
    {
        private readonly StiDesignerConfigService configService = new StiDesignerConfigService();

        public object GetService(Type type)
        {
            return type == typeof(StiDesignerConfigService) ? configService : null;
        }
    }

    /// <summary>
    /// Undo points: the report as it was before each named change.
    /// </summary>
    public class StiUndoRedo
    {
        private readonly StiReport report;
        private readonly List<Tuple<string, string>> points = new List<Tuple<string, string>>();

        public StiUndoRedo(StiReport report)
        {
            this.report = report;
        }

        public int Count
        {
            get { return points.Count; }
        }

        public void Save(string name)
        {
            points.Add(Tuple.Create(name, report.SaveToString()));
        }

        public void Clear()
        {
            points.Clear();
        }
    }

    public class StiWpfPanelService
    {
        public ContentControl DockingItem { get; set; }
    }

    public class StiWpfPropertiesPanelService : StiWpfPanelService
    {
        public static StiWpfPropertiesPanelService GetService(StiWpfDesignerControl designer)
        {
            return designer.PropertiesPanel;
        }
    }

    public class StiWpfDictionaryPanelService
    {
        public StiWpfDictionaryControl DictionaryControl { get; set; }

        public static StiWpfDictionaryPanelService GetService(StiWpfDesignerControl designer)
        {
            return designer.DictionaryPanel;
        }
    }

    /// <summary>
    /// The dictionary panel's control: a grid holding the tree of the report's data.
    /// </summary>
    public class StiWpfDictionaryControl : ContentControl
    {
        public StiWpfDictionaryControl()
        {
            TreeView = new TreeView { AllowDrop = true };
            var grid = new Grid();
            grid.Children.Add(TreeView);
            Content = grid;
            AllowDrop = true;
        }

        internal TreeView TreeView { get; }
    }
}
