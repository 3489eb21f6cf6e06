/*
 * Provides a dialog for binding parameters to elements and attributes of an SVG document. Picking
 * an element from the tree, the preview or a parameter's row highlights it by swapping its style
 * attribute; the old styles are kept in two parallel lists and restored before the next highlight.
 * When a parameter row is selected, the picked element's id or a computed path is written into
 * that parameter's ItemId, and the attribute picked in Props becomes its Path. Closing the window
 * derives each parameter's ParamType and Type from that element and Path. Result becomes true only
 * through the Save command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml;
using SelbeLia.View.Model.DataModel;
using SharpVectors.Dom.Css;
using SharpVectors.Dom.Svg;
using SharpVectors.Renderer.Xaml;
using XamlTune;
using System.Linq;

namespace AlvaVio.Framework.ProjectEditorStarter
{
    /// <summary>
    /// Логика взаимодействия для SVGDynamization.xaml
    /// </summary>
    public partial class SVGDynamization : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// The attribute that highlighting replaces and later restores; atrValue is the highlight
        /// style written into it.
        /// </summary>
        private const string atrName = "style";
        private const string atrValue = "fill:yellow;stroke:red;stroke-width:1;opacity:0.9;visibility:true;fill-opacity:1.0;stroke-opacity:1.0";
        private SvgDocument doc;
        private bool createCommonAvary;
        /// <summary>
        /// Created lazily by ParameterDefs, so Closing reads the field directly and skips the work
        /// when no list was ever requested.
        /// </summary>
        private ObservableCollection<ParameterDef> _parameterDefs;
        /// <summary>
        /// Set to true only by SaveCommand, so a caller can tell Save from any other way of
        /// closing.
        /// </summary>
        public bool Result;
        public SvgDocument Document
        {
            get { return doc; }
            set
            {
                doc = value;
                NotifyPropertyChanged("Document");
            }
        }

        public List<string> AtrsList { get; set; }

        /// <summary>
        /// Built fresh from the document's id map on each read, so it needs Document to be set.
        /// </summary>
        public List<string> ElementsList
        {
            get
            {
                return (from c in Document.ElementsById.Keys select c).ToList();
            }
        }


        public bool CreateCommonAvary
        {
            get { return createCommonAvary; }
            set
            {
                createCommonAvary = value;
                NotifyPropertyChanged("CreateCommonAvary");
            }
        }

        /// <summary>
        /// The getter creates an empty collection on first read; only the setter raises
        /// PropertyChanged.
        /// </summary>
        public ObservableCollection<ParameterDef> ParameterDefs
        {
            get
            {
                if (_parameterDefs == null)
                {
                    _parameterDefs = new ObservableCollection<ParameterDef>();
                }
                return _parameterDefs;
            }
            set
            {
                _parameterDefs = value;
                NotifyPropertyChanged("ParameterDefs");
            }
        }

        private void v_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Renders the whole Document to a new Canvas on every read, so each SVGControl
        /// notification makes a bound view show the current highlight styles.
        /// </summary>
        public UIElement SVGControl
        {
            get
            {
                XamlRenderer x = new XamlRenderer();
                Canvas uiElement = x.Render(Document);
                return uiElement;
            }
        }

        /// <summary>
        /// Parallel lists: oldFill[i] is the style value oldElement[i] had before it was
        /// highlighted, and the ShowElement overloads rely on matching indexes to restore it.
        /// </summary>
        List<XmlElement> oldElement = new List<XmlElement>();
        List<string> oldFill = new List<string>();

        /// <summary>
        /// Preview events are hooked before the command bindings are added; AtrsList holds the
        /// fixed attribute names offered for selection.
        /// </summary>
        public SVGDynamization()
        {
            InitializeComponent();
            Preview.PreviewMouseDown += new MouseButtonEventHandler(Preview_PreviewMouseDown);
            Preview.PreviewMouseMove += new MouseEventHandler(Preview_PreviewMouseMove);
            Closing += new CancelEventHandler(SVGDynamization_Closing);
            InitializeCommands();
            AtrsList = new List<string>() { "fill", "stroke", "content", "height","width","offset" };
        }

        static void SaveCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SVGDynamization document = sender as SVGDynamization;
            if (document != null)
                document.SaveCommand();
        }

        void SaveCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Marks the dialog as accepted before closing it through the hiding Close below.
        /// </summary>
        void SaveCommand()
        {
            Result = true;
            Close();
        }

        static void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var document = sender as SVGDynamization;
            document.Close();
        }
        /// <summary>
        /// Hides Window.Close; calling Close on the Window-typed result reaches the base method, so
        /// this does not recurse.
        /// </summary>
        public new void Close()
        {
            Window window = GetWindow(this);
            if (window is SVGDynamization)
                window.Close();
        }
        /// <summary>
        /// Save is always enabled; Close has no CanExecute handler and so stays enabled by default.
        /// </summary>
        public void InitializeCommands()
        {
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Save, SaveCommand_Executed, SaveCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, CloseCommand_Executed));
        }

        /// <summary>
        /// Runs when the window closes, so every parameter's ParamType and Type reflect its final
        /// ItemId and Path.
        /// </summary>
        private void SVGDynamization_Closing(object sender, CancelEventArgs e)
        {
            if (_parameterDefs != null)
            {
                foreach (ParameterDef item in _parameterDefs)
                {
                    item.ParamType = ParamType.Attribut;
                    // Walks from the referenced element up through its ancestors; a match on any
                    // level named style, in any case, makes it a Style parameter, otherwise it
                    // stays Attribut.
                    for(XmlElement c = ConvertUtility.FindElementByID(Document, item.ItemId); c != null; c = c.ParentNode as XmlElement)
                    {
                        if (c.Name.ToUpper() == "STYLE")
                        {
                            item.ParamType = ParamType.Style;
                            break;
                        }
                    }
                    
                    // Maps Path case-insensitively to a type name, e.g. "fill" becomes
                    // HMI.SolidColorType and "offset" becomes LREAL; any unlisted path falls back
                    // to STRING.
                    switch (item.Path.ToUpper())
                    {
                        case "OFFSET":
                            {
                                item.Type = "LREAL";
                                break;
                            }
                        case "CLASS":
                            {
                                item.Type = "STRING";
                                break;
                            }
                        case "FILL":
                        case "STROKE":
                        case "BACKGROUND":
                            {
                                item.Type = "HMI.SolidColorType";
                                break;
                            }
                        case "STOP-COLOR":
                            {
                                item.Type = "HMI.SolidColorType";
                                break;
                            }
                        case "VALUES":
                            {
                                item.Type = "HMI.MatrixColorType";
                                break;
                            }
                        default:
                            {
                                item.Type = "STRING";
                                break;
                            }
                    }
                }
            }
        }

        FrameworkElement oldHover;
        double oldOpacity;
        /// <summary>
        /// Lowers the opacity to 0.9 of the visual under the pointer when its Name is found as an
        /// element in Document, and restores the previous hovered visual's saved opacity.
        /// </summary>
        void Preview_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            
            FrameworkElement o=e.OriginalSource as FrameworkElement;
            if(oldHover!=o)
            {
                if(oldHover != null)
                  oldHover.Opacity = oldOpacity;
                // oldHover changes only when a matching element is found, so leaving onto an
                // unmatched visual restores the old opacity but keeps it as oldHover.
                XmlElement elem = ConvertUtility.FindElementByID(Document, o.Name);
                if (elem != null)
                {
                    oldHover = o;
                    oldOpacity = o.Opacity;
                    o.Opacity = 0.9;
                }
            }
        }

        /// <summary>
        /// Clicking a visual whose Tag holds an XmlElement highlights that element and marks the
        /// event handled.
        /// </summary>
        void Preview_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement o = e.OriginalSource as FrameworkElement;
            XmlElement elem = o.Tag as XmlElement;
            if (elem != null)
            {
                ShowElement(new XmlElement[]{elem});
                e.Handled = true;
            }
            
        }

        private void SVGDynamization_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Points the xmlDataProvider resource at Document, so Document must already be set when
        /// the template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            XmlDataProvider downLListXmlProvider = this.FindResource("xmlDataProvider") as XmlDataProvider;
            downLListXmlProvider.Document = Document;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string s)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(s));
        }

        /// <summary>
        /// Appends a parameter with only a display name; its ItemId and Path are filled in by later
        /// selections.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ParameterDefs.Add(new ParameterDef()
                {
                    DisplayName = "Новый параметр"
                });
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// A selected tree node that is not an XmlElement becomes a null entry, which ShowElement
        /// skips after restoring the old highlight.
        /// </summary>
        private void tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            XmlNode node = Tree.SelectedItem as XmlNode;
             ShowElement(new []{node as XmlElement});
        }

        /// <summary>
        /// Looks elements up by id; null or empty names are skipped, but an earlier highlight is
        /// still undone.
        /// </summary>
        private XmlElement[] ShowElement(string[] names, bool clearPath = true)
        {
            // Restores every saved style in the order it was saved, then empties both lists so
            // they stay in step.
            if (oldElement != null)
            {
                int i = 0;
                foreach (XmlElement oldItem in oldElement)
                {
                    oldItem.SetAttribute(atrName, oldFill[i++]);
                }
            }
            oldElement.Clear();
            oldFill.Clear();
            foreach (string name in names)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    XmlElement elem = ConvertUtility.FindElementByID(Document, name);
                    // A linear gradient goes through ShowRefs and then also falls to the else
                    // branch, so the gradient itself is highlighted too; a stop element shows the
                    // elements that refer to its parent gradient.
                    if (elem is SvgLinearGradientElement)
                    {
                        ShowRefs(elem, elem, clearPath);
                    }
                    if (elem is SvgStopElement)
                    {
                        ShowRefs(elem.ParentNode, elem, clearPath);
                    }
                    else
                        ProcessElement(elem, elem, clearPath);
                }
            }
            return oldElement.ToArray();
        }

        /// <summary>
        /// Same steps as the name-based overload, but it takes elements directly and skips null
        /// entries.
        /// </summary>
        private XmlElement[] ShowElement(XmlElement[] els, bool clearPath = true)
        {
            if (oldElement != null)
            {
                int i = 0;
                foreach (XmlElement oldItem in oldElement)
                {
                    oldItem.SetAttribute(atrName, oldFill[i++]);
                }
            }
            oldElement.Clear();
            oldFill.Clear();
            foreach (XmlElement elem in els)
            {
                if (elem != null)
                {
                    if (elem is SvgLinearGradientElement)
                    {
                        ShowRefs(elem, elem, clearPath);
                    }
                    if (elem is SvgStopElement)
                    {
                        ShowRefs(elem.ParentNode, elem, clearPath);
                    }
                    else
                        ProcessElement(elem, elem, clearPath);
                }
            }
            return oldElement.ToArray();
        }

        /// <summary>
        /// Highlights every other element in the id map whose attribute values contain the brush's
        /// id text as a substring; a brush without an id does nothing.
        /// </summary>
        private void ShowRefs(XmlNode brush, XmlElement originalElement, bool clearPath)
        {
            XmlAttribute idAtr = brush.Attributes["id"];
            if (idAtr != null)
            {
                foreach (var item in Document.ElementsById)
                {
                    if(item.Value != brush)
                    {
                    // The attributes are copied to a list before the loop, because ProcessElement
                    // rewrites the style attribute of the element being scanned.
                    List<XmlAttribute> st = (from m in item.Value.Attributes.OfType<XmlAttribute>() select m).ToList();
                    foreach (XmlAttribute attr in st)
                    {
                        // An element is processed once, on its first matching attribute.
                        if (attr.Value.Contains(idAtr.Value))
                        {
                            ProcessElement(item.Value, originalElement, clearPath);
                            break;
                        }
                    }
                    }
                }
            }
        }

        /// <summary>
        /// The Props grid always shows the attributes of originalElement, so a gradient's
        /// attributes stay listed while the elements that use it are highlighted.
        /// </summary>
        private void ProcessElement(XmlElement elem, XmlElement originalElement, bool clearPath)
        {
            if (elem != null)
            {
                var atrsSRC = (from m in originalElement.Attributes.OfType<XmlAttribute>() select m).ToArray();
                oldElement.Add(elem);
                // Saves the current style first; GetAttribute gives an empty value when there is
                // none, which is what gets written back.
                oldFill.Add(elem.GetAttribute(atrName));
                elem.SetAttribute(atrName, atrValue);
                // Makes a bound view re-read SVGControl and render the highlighted document again.
                NotifyPropertyChanged("SVGControl");
                Props.ItemsSource = atrsSRC; 
                ParameterDef p = Params.SelectedItem as ParameterDef;
                // Without a selected parameter, highlighting changes nothing else; the check
                // against elem.Name compares ItemId with the element's tag name.
                if (p != null && p.ItemId != elem.Name)
                {
                    String xP = null;
                    XmlAttribute idAtr = elem.Attributes["id"];
                    if (idAtr != null)
                    {
                        xP = idAtr.Value;
                    }
                    else
                    {
                        // Builds a path from the element up to the root, prefixing each name with
                        // plc~ and adding a 1-based index only when that name repeats among its
                        // siblings.
                        XmlElement c = elem;
                        string ss = "plc~";
                        while (c != null)
                        {
                            int I = 1;
                            if (c.ParentNode != null)
                            {
                                List<XmlElement> items = (from item in c.ParentNode.ChildNodes.OfType<XmlElement>() where(item.Name == c.Name) select item).ToList();
                                I = items.IndexOf(c) + 1;
                            }
                            string s ="/"+ss+ c.Name;
                            if (I != 1)
                            {
                                s += "[" + I + "]";
                            }
                            // Example: the second rect in the only g under svg gives /plc~rect[2],
                            // then /plc~g/plc~rect[2], then /plc~svg/plc~g/plc~rect[2]; the loop
                            // ends once the parent is the document and not an element.
                            xP = s + xP;
                            c = c.ParentNode as XmlElement;
                        }
                    }
                    // An unchanged ItemId leaves Path alone; a new one clears Path unless
                    // clearPath is false.
                    if (p.ItemId != xP)
                    {
                        p.ItemId = xP;
                        if(clearPath)
                        {
                            p.Path = "";
                        }
                    }
                }
            }
        }

        private void AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            string displayName = GetPropertyDisplayName(e.PropertyDescriptor);
            if (!string.IsNullOrEmpty(displayName))
            {
                e.Column.Header = displayName;
            }
        }

        /// <summary>
        /// Accepts a PropertyDescriptor or a PropertyInfo and returns null for anything else or
        /// when only the default empty DisplayName is present.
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
                    // Check for DisplayName attribute and set the column header accordingly
                    Object[] attributes = pi.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                    for (int i = 0; i < attributes.Length; ++i)
                    {
                        DisplayNameAttribute displayName = attributes[i] as DisplayNameAttribute;
                        if (displayName != null && displayName != DisplayNameAttribute.Default)
                        {
                            return displayName.DisplayName;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Re-highlights the selected parameter's element and then selects the attribute whose name
        /// equals its Path.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ParameterDef p = Params.SelectedItem as ParameterDef;
            if (p != null)
            {
                ShowElement(new []{p.ItemId});
                // Props.Items was just refilled by ProcessElement from the shown element's
                // attributes.
                foreach (XmlAttribute item in Props.Items)
                {
                    if (item.Name == p.Path)
                    {
                        Props.SelectedItem = item;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Writing to Path only when it differs avoids redundant updates when
        /// DataGrid_SelectionChanged selects the matching attribute.
        /// </summary>
        private void Props_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            XmlAttribute atr = Props.SelectedItem as XmlAttribute;
            if (atr != null)
            {
                ParameterDef p = Params.SelectedItem as ParameterDef;
                if (p != null && p.Path != atr.Name)
                {
                    p.Path = atr.Name;
                }
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ParameterDef p = Params.SelectedItem as ParameterDef;
            if (p != null)
            {
              // Highlights the newly added names with clearPath false, so a new ItemId keeps the
              // parameter's existing Path.
              ShowElement(e.AddedItems.OfType<string>().ToArray(), false);
            }
        }
    }
}
