/*
 * Shows an SVG document in a WPF window and lets the user map SVG elements and their attributes to
 * a list of parameter definitions. Hovering dims matching shapes in the preview. Clicking a shape,
 * picking a grid row or choosing a combo entry all go through ShowElement. ShowElement resolves
 * gradients and stops to the elements that reference them, then hands each element to
 * ProcessElement. ProcessElement fills the attribute grid, re-renders the preview and writes the
 * element's id or path into the selected definition. When the window closes, each definition gets
 * its ParamType and a type name derived from its element and attribute path.
 */
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Library;
using AlvaVio.Library.Windows;
using Microsoft.Win32;
using SelbeLia.Scheme.UI.Resources;
using SelbeLia.View.Model.DataModel;
using SelbeLia.View.UI.Properties;
using SharpVectors.Dom.Css;
using SharpVectors.Dom.Svg;
using SharpVectors.Renderer.Xaml;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Xml;
using XamlTune;
using AlvaVio.Framework.SelbeLia;

namespace SelbeLia.View.UI.Windows
{
    /// <summary>
    /// Логика взаимодействия для SVGDynamization.xaml
    /// </summary>
    public partial class SVGDynamization : CustomWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Document, also read directly by the lookup, hover and closing code.
        /// </summary>
        private SharpVectors.Dom.Svg.SvgDocument doc;
        public SharpVectors.Dom.Svg.SvgDocument Document
        {
            get { return doc; }
            set { doc = value;  NotifyPropertyChanged("Document"); }
        }

        const string atrName = "style";
        const string atrValue = "stroke:red;stroke-width:1;opacity:0.9;visibility:true;fill-opacity:1.0;stroke-opacity:1.0";

        public List<string> AtrsList { get; set; }

        public List<string> ElementsList
        {
            get {
                // Lists every id known to the document. The cast means Document must be a
                // CssXmlDocument and must be set before this is read.
                return ((CssXmlDocument)Document).ElementsById.Keys.ToList();
            }
        }

        /// <summary>
        /// Backing field for CreateCommonAvary; its setter raises PropertyChanged so bindings
        /// refresh.
        /// </summary>
        bool createCommonAvary;
        public bool CreateCommonAvary
        {
            get { return createCommonAvary; }
            set { createCommonAvary = value; NotifyPropertyChanged("CreateCommonAvary"); }
        }

        private ObservableCollection<ParameterDef> _parameterDefs;
        public ObservableCollection<ParameterDef> ParameterDefs
        {
            // Created lazily without raising PropertyChanged, so bindings see the same collection
            // that Button_Click later adds to.
            get
            {
                if (_parameterDefs == null)
                {
                    _parameterDefs = new ObservableCollection<ParameterDef>();
                }

                return _parameterDefs;
            }
            set { _parameterDefs = value; NotifyPropertyChanged("ParameterDefs"); }
        }

        private void v_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Becomes true only through the Save command, so a caller can tell saving apart from other
        /// ways of closing.
        /// </summary>
        public bool Result = false;
        public UIElement SVGControl
        {
            // Each read builds a new render tree from the current document, so raising
            // PropertyChanged("SVGControl") makes bound views redraw.
            get
            {
                var svgRender = new XamlRenderer();
                var canvas = svgRender.Render(Document);
                return canvas;
            }
        }

        /// <summary>
        /// Every element passed to ProcessElement is appended here. Both ShowElement overloads
        /// return this list as an array, so the result holds all elements shown since the window
        /// opened.
        /// </summary>
        List<XmlElement> oldElement = new List<XmlElement>();
        /// <summary>
        /// Parallel to oldElement: the style attribute value of each recorded element, added at the
        /// same index.
        /// </summary>
        List<string> oldFill = new List<string>();

        public SVGDynamization()
        {
            this.InitializeComponent();
            // Preview events tunnel, so shape clicks and moves are seen before child controls can
            // handle them.
            Preview.PreviewMouseDown += Preview_PreviewMouseDown;
            Preview.PreviewMouseMove += Preview_PreviewMouseMove;
            Closing += SVGDynamization_Closing;

            InitializeCommands();

            Title = Properties.Resources.Импорт_SVG_с_параметризацией;
            // Fixed attribute names offered to the user as choices for a parameter's path.
            AtrsList = new List<string> { "fill", "stroke", "content", "height", "width", "offset" };
        }

        private static void SaveCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            (sender as SVGDynamization)?.SaveCommand();
        }

        private void SaveCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void SaveCommand()
        {
            // Result is set before Close so it is already true when the Closing handler runs.
            Result = true;
            Close();
        }

        private static void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ((SVGDynamization)sender).Close();
        }

        /// <summary>
        /// Закрыть.
        /// </summary>
        public void Close()
        {
            // Closes only when the hosting window is this dialog type; otherwise nothing happens.
            var window = Window.GetWindow(this);

            if (window is SVGDynamization)
            {
                window.Close();
            }
        }

        public void InitializeCommands()
        {
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Save, SaveCommand_Executed, SaveCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, CloseCommand_Executed));
        }

        void SVGDynamization_Closing(object sender, CancelEventArgs e)
        {
            // Checks the field rather than the property, so a collection that was never created is
            // not built just to be iterated.
            if (_parameterDefs != null)
            {
                foreach (var item in _parameterDefs)
                {
                    try
                    {
                        // Value is the default; it changes to Style only if the element or one of
                        // its ancestors is a style element.
                        item.ParamType = ParamType.Value;
                        // Walks from the element found by ItemId up through parent elements and
                        // stops at the document node, which is not an XmlElement. A null lookup
                        // leaves ParamType as Value.
                        for (var elem = ConvertUtility.FindElementByID(doc, item.ItemId); elem != null; elem = elem.ParentNode as XmlElement)
                        {
                            if (elem.Name.ToUpper() == "STYLE")
                            {
                                item.ParamType = ParamType.Style;
                                break;
                            }
                        }

                        if (item.Path != null)
                        {
                            // The type name depends only on the attribute path, compared without
                            // case. For example, "Fill" gives HMI.SolidColorType and an unlisted
                            // path such as "width" gives STRING. A null Path leaves Type
                            // unchanged.
                            switch (item.Path.ToUpper())
                            {
                                case "OFFSET":
                                    item.Type = "LREAL";
                                    break;
                                case "CLASS":
                                    item.Type = "STRING"; break;
                                case "FILL":
                                case "STROKE":
                                case "BACKGROUND":
                                    item.Type = "HMI.SolidColorType";
                                    break;
                                case "STOP-COLOR":
                                    item.Type = "HMI.SolidColorType";
                                    break;
                                case "VALUES":
                                    item.Type = "HMI.MatrixColorType";
                                    break;
                                default:
                                    item.Type = "STRING";
                                    break;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        TimedTrace.WriteException(exception);
                        // The exception is logged and then rethrown, so it propagates out of the
                        // Closing handler.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Last preview element dimmed by the hover logic, kept together with its opacity from
        /// before the dimming.
        /// </summary>
        FrameworkElement oldHover;
        double oldOpacity;

        private void Preview_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var sourceElement = e.OriginalSource as FrameworkElement;
            if (oldHover != sourceElement)
            {
                if (oldHover != null)
                {
                    // Restores the previously dimmed shape before another one is considered.
                    oldHover.Opacity = oldOpacity;
                }
                var elem = ConvertUtility.FindElementByID(doc, sourceElement.Name);
                // Only rendered elements whose Name matches an SVG id are dimmed. Otherwise
                // oldHover keeps its old reference, even though that element's opacity has already
                // been restored.
                if (elem != null)
                {
                    oldHover = sourceElement;
                    oldOpacity = sourceElement.Opacity;
                    sourceElement.Opacity = 0.9;
                }
            }
        }

        private void Preview_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var sourceElement = e.OriginalSource as FrameworkElement;
            // Uses the XmlElement the renderer stored in the shape's Tag. Shapes without one are
            // ignored and the event keeps routing.
            var elem = sourceElement.Tag as XmlElement;
            if (elem != null)
            {
                ShowElement(new[] { elem }, true);
                // Marking the event handled stops the click from reaching controls below the
                // preview.
                e.Handled = true;
            }
        }

        private void SVGDynamization_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var dataP = this.FindResource("xmlDataProvider") as XmlDataProvider;

            // Shares the SVG with the XmlDataProvider resource, so XML-bound views show the same
            // document. Document must be assigned before the template is applied.
            dataP.Document = Document;
            // Starts with the root element selected, which fills the attribute grid.
            ShowElement(new[] { Document.RootElement as XmlElement }, true);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String s)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(s));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Adds an empty definition; it gets its ItemId once the user shows an element while it
            // is selected.
            ParameterDefs.Add(new ParameterDef { DisplayName = "Новый параметр" });
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

        }

        private void tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

        }

        /// <summary>
        /// Takes ids, looks each one up and dispatches it the same way as the XmlElement overload
        /// below. Empty names are skipped.
        /// </summary>
        private XmlElement[] ShowElement(string[] names, bool clearPath = true)
        {
            foreach (var item in names)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    var element = ConvertUtility.FindElementByID(doc, item);

                    // A linear gradient is passed to ShowRefs and then, not being a stop, also to
                    // ProcessElement.
                    if (element is SvgLinearGradientElement)
                    {
                        ShowRefs(element, element, clearPath);
                    }

                    // A stop is resolved through its parent gradient. The stop itself stays as
                    // originalElement, so its attributes fill the grid.
                    if (element is SvgStopElement)
                    {
                        ShowRefs(element.ParentNode, element, clearPath);

                    }
                    else
                    {
                        ProcessElement(element, element, clearPath);
                    }
                }
            }

            return oldElement.ToArray();
        }

        /// <summary>
        /// Same dispatch as the string overload, for elements already in hand; null entries are
        /// skipped.
        /// </summary>
        private XmlElement[] ShowElement(XmlElement[] els, bool clearPath = true)
        {
            foreach (var item in els)
            {
                if (item != null)
                {
                    if (item is SvgLinearGradientElement)
                    {
                        ShowRefs(item, item, clearPath);
                    }

                    if (item is SvgStopElement)
                    {
                        ShowRefs(item.ParentNode, item, clearPath);

                    }
                    else
                    {
                        ProcessElement(item, item, clearPath);
                    }
                }
            }
            return oldElement.ToArray();
        }

        private void ShowRefs(XmlNode brush, XmlElement originalElement, bool clearPath)
        {
            // A brush without an id attribute cannot be referenced, so nothing is shown for it.
            var atr = brush.Attributes["id"];
            if (atr != null)
            {
                foreach (var element in ((CssXmlDocument)Document).ElementsById)
                {
                    if (element.Value != brush)
                    {
                        var attributes = element.Value.Attributes.OfType<XmlAttribute>().ToList();
                        foreach (var item in attributes)
                        {
                            // Matching is by substring of any attribute value, so "fill:url(#g1)"
                            // matches id "g1". An element is processed once for each matching
                            // attribute.
                            if (item.Value.Contains(atr.Value))
                            {
                                ProcessElement(element.Value, originalElement, clearPath);
                            }
                        }
                    }
                }
            }
        }

        private void ProcessElement(XmlElement elem, XmlElement originalElement, bool clearPath)
        {
            if (elem != null)
            {
                // The grid shows the attributes of originalElement, which for a stop or gradient
                // differ from elem, the referencing element that is recorded and assigned.
                var atrs = originalElement.Attributes.OfType<XmlAttribute>().ToArray();
                oldElement.Add(elem);
                oldFill.Add(elem.GetAttribute(atrName));
                NotifyPropertyChanged("SVGControl");

                (Props).ItemsSource = atrs;

                // Only a selected definition is updated, and it is skipped when its ItemId equals
                // elem.Name, the tag name.
                if ((Params.SelectedItem as ParameterDef) is ParameterDef item && item.ItemId != elem.Name)
                {
                    string fullnode = null;
                    var id = elem.Attributes["id"];
                    if (id is XmlAttribute)
                    {
                        // An element with an id is referenced by that id alone.
                        fullnode = id.Value;
                    }
                    else
                    {
                        const string finput = "plc~";
                        // Without an id, a path is built from this element up to the root, with
                        // each segment prepended. An index is added only when the element is not
                        // the first among same-named siblings. For example, a second id-less rect
                        // in the root g gives "/plc~svg/plc~g/plc~rect[2]".
                        for (var current = elem; current != null; current = current.ParentNode as XmlElement)
                        {
                            var i = 1;
                            if (current.ParentNode != null)
                            {
                                List<XmlElement> sl = current.ParentNode.ChildNodes.OfType<XmlElement>()
                                    .Where(c => c.Name == current.Name)
                                    .ToList();

                                i = sl.IndexOf(current) + 1;
                            }
                            string str = $"/{finput}{current.Name}";
                            if (i != 1) str = str + "[" + i + "]";
                            fullnode = str + fullnode;
                        }
                    }
                    if (item.ItemId != fullnode)
                    {
                        item.ItemId = fullnode;
                        // clearPath is false for combo selections, so choosing another element
                        // there keeps the attribute chosen earlier.
                        if (clearPath)
                        {
                            item.Path = "";
                        }
                    }
                }
            }
        }

        private void AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            var displayName = GetPropertyDisplayName(e.PropertyDescriptor);

            // The column has no Header. We should use a custom DisplayName.
            if (!string.IsNullOrEmpty(displayName))
            {
                e.Column.Header = displayName;
            }
        }

        /// <summary>
        /// Returns the display name of the property that
        /// corresponds to the given PropertyDescriptor.
        /// </summary>
        public static string GetPropertyDisplayName(object descriptor)
        {
            PropertyDescriptor pd = descriptor as PropertyDescriptor;

            if (pd != null)
            {
                // Check for DisplayName attribute and set the column header accordingly
                DisplayNameAttribute displayName = pd.Attributes[typeof(DisplayNameAttribute)] as DisplayNameAttribute;

                if (displayName != null && displayName != DisplayNameAttribute.Default)
                {
                    return displayName.DisplayName;
                }
            }
            else
            {
                PropertyInfo pi = descriptor as PropertyInfo;

                if (pi != null)
                {
                    // Find the attribute and set the column header accordingly
                    foreach (Attribute a in pi.GetCustomAttributes(typeof(DisplayNameAttribute), true))
                    {
                        DisplayNameAttribute displayName = a as DisplayNameAttribute;

                        if (displayName != null && displayName != DisplayNameAttribute.Default)
                        {
                            return displayName.DisplayName;
                        }
                    }
                }
            }
            return null;
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((Params.SelectedItem as ParameterDef) is ParameterDef item)
            {
                // Showing the definition's element refills Props, which the loop below then
                // searches.
                ShowElement(new[] { item.ItemId });

                foreach (XmlAttribute att in Props.Items)
                {
                    // Selects the grid row whose attribute name equals the definition's Path. No
                    // row is selected when none matches.
                    if (att.Name == item.Path)
                    {
                        Props.SelectedItem = att;
                        break;
                    }
                }
            }
        }

        private void Props_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((Params.SelectedItem as ParameterDef) is ParameterDef item)
            {
                // Shows the newly chosen ids while keeping the definition's Path, since clearPath
                // is false.
                ShowElement(e.AddedItems.OfType<string>().ToArray(), false);
            }
        }

        void UpdateEl()
        {
            // Redisplays the selected definition's element only when its ItemId is a known id.
            // Path-style ItemIds built by ProcessElement are not found here.
            if ((Params.SelectedItem as ParameterDef) is ParameterDef par && par.ItemId != null &&
                ((CssXmlDocument)Document).ElementsById.TryGetValue(par.ItemId.ToString(), out XmlElement item))
            {
                ShowElement(new XmlElement[] { item });
            }
        }

        private void Props_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction == DataGridEditAction.Commit)
            {
                // The UI service comes from the project of the ItemInstance in DataContext;
                // without one, nothing is refreshed.
                if ((DataContext as ItemInstance) is ItemInstance item)
                {
                    var UI = (item.ProjectInstance as ProjectInstance).GetService<IUIService>();
                    // The refresh is deferred through LazyInvoke because the edited value is not
                    // yet written back when CellEditEnding fires.
                    UI.LazyInvoke(UpdateEl, 300, false);
                }
            }
        }
    }

}
