/*
 * Edits a user skin: a filter set over a base XAML template that marks which elements and which
 * properties stay visible. It is stored as an XML filter file next to a generated XAML view in the
 * project folder. Once TemplatesPath is set, the system and project folders are set, and their
 * change callbacks rebuild the lists of system templates and saved user files. Choosing a system
 * template loads it directly. Choosing a user file reads its filters, loads the base template it
 * names and applies the stored choices. Every load rebuilds the preview, gathers per-type property
 * visibility from its visual tree and builds the properties tree; Save, Update and Delete write
 * the files, regenerate into a temp file or remove them.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using AlvaVio.Library;
using AlvaVio.Library.Resources;
using AlvaVio.Library.Templates_Styles;
using AlvaVio.OPC;
using System.Windows.Markup;
using SelbeLia.Services.ObjectFactory;
using SelbeLia.Common;
using System.ComponentModel;
using SelbeLia.Hlp;
using System.Windows.Forms;
using WpfInput = System.Windows.Input;

namespace SelbeLia.Templates_Styles
{
    public partial class SkinEditor : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// All eight properties share OnPropertyChanged, which also raises PropertyChanged under
        /// the same name, so INotifyPropertyChanged listeners see them too.
        /// </summary>
        public static DependencyProperty DirectoryProperty = DependencyProperty.Register("Directory", typeof(string), typeof(SkinEditor), new PropertyMetadata(OnPropertyChanged));
        public static DependencyProperty ProjectDirectoryProperty = DependencyProperty.Register("ProjectDirectory", typeof(string), typeof(SkinEditor), new PropertyMetadata(OnPropertyChanged));
        public static DependencyProperty ProjectSelectedProperty = DependencyProperty.Register("ProjectSelected", typeof(string), typeof(SkinEditor), new PropertyMetadata(OnPropertyChanged));
        public static DependencyProperty ProjectShablonsListProperty = DependencyProperty.Register("ProjectShablonsList", typeof(ShablonsCollection), typeof(SkinEditor), new PropertyMetadata(OnPropertyChanged));        
        /// <summary>
        /// The default is the file name the save dialog offers first.
        /// </summary>
        public static DependencyProperty SaveToProperty = DependencyProperty.Register("SaveTo", typeof(string), typeof(SkinEditor), new PropertyMetadata("Новый", OnPropertyChanged));
        public static DependencyProperty ScadaSelectedProperty = DependencyProperty.Register("ScadaSelected", typeof(string), typeof(SkinEditor), new PropertyMetadata(OnPropertyChanged));
        public static DependencyProperty SelectedProperty = DependencyProperty.Register("Selected", typeof(string), typeof(SkinEditor), new PropertyMetadata(OnPropertyChanged));
        public static DependencyProperty ShablonsListProperty = DependencyProperty.Register("ShablonsList", typeof(ShablonsCollection), typeof(SkinEditor), new PropertyMetadata(OnPropertyChanged));        
        
        /// <summary>
        /// Filters is the one filter set being edited: LoadShablon replaces its roots,
        /// LoadUserFilters merges stored choices into it and Save serializes it.
        /// </summary>
        private readonly ViewFilters Filters = new ViewFilters();
        /// <summary>
        /// Maps a type name to its property names and their visibility flags; EnumerateVisualTree
        /// fills it from the preview, and it is cleared on each template load.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, bool>> Properties = new Dictionary<string, Dictionary<string, bool>>();
        private readonly SaveFileDialog saveFileDialogMain = new SaveFileDialog();                

        private IProjectHlp _project;
        private string _templatesPath;
        private string _currentBaseSkin;
        private string _currentShortBaseSkin;        
        /// <summary>
        /// A public field; assigning it directly skips the Preview setter, so the control is not
        /// placed into SkinParent.
        /// </summary>
        public ISkinableControl _preview;
        private ResourceDictionary previewDictionary;
        private XmlDocument Shablon;

        public SkinEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting Project calls SetDirectories, which does nothing until TemplatesPath is
        /// non-empty.
        /// </summary>
        public SkinEditor(IProjectHlp proj)
        {
            InitializeComponent();
            Project = proj;
        }

        public string CurrentBaseSkin
        {
            get { return _currentBaseSkin; }
            set
            {
                _currentBaseSkin = value;
                // Every assignment overwrites the short label. OnScadaSelectedChanged blanks it
                // right after, so the label only stays for skins inherited through a user file.
                CurrentShortBaseSkin = "унаследован от: " + Path.GetFileName(value);
                NotifyPropertyChanged("CurrentBaseSkin");
            }
        }

        public string CurrentShortBaseSkin
        {
            get { return _currentShortBaseSkin; }
            set
            {
                _currentShortBaseSkin = value;
                NotifyPropertyChanged("CurrentShortBaseSkin");
            }
        }

        public ISkinableControl Preview
        {
            get { return _preview; }
            // Swaps the control inside SkinParent: the old one is removed but not disposed here,
            // only Dispose does that.
            set
            {
                if (_preview != null)
                    SkinParent.Children.Remove(_preview as FrameworkElement);
                _preview = value;
                if (_preview != null)
                    SkinParent.Children.Add(_preview as FrameworkElement);
            }
        }

        /// <summary>
        /// Detaches the preview from SkinParent, disposes it if it is IDisposable and drops the
        /// reference.
        /// </summary>
        public void Dispose()
        {
            SkinParent.Children.Remove(_preview as FrameworkElement);
            if (_preview is IDisposable)
                (_preview as IDisposable).Dispose();
            _preview = null;
        }

        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = (SkinEditor)d;
            // Only four properties get extra handling; the rest only notify. The notification
            // comes after the handler, so properties the handler changes notify first.
            switch (e.Property.Name)
            {
                case "ScadaSelected":
                    c.OnScadaSelectedChanged();
                    break;
                case "ProjectSelected":
                    c.OnProjectSelectedChanged();
                    break;
                case "Directory":
                    c.OnDirectoryChanged();
                    break;
                case "ProjectDirectory":
                    c.OnProjectDirectoryChanged();
                    break;

            }
            c.NotifyPropertyChanged(e.Property.Name);
        }

        private void OnScadaSelectedChanged()
        {
            // The null check stops the two selections from looping: OnProjectSelectedChanged sets
            // ScadaSelected to null, and that call returns here without doing anything.
            if (ScadaSelected != null)
            {
                // For example, Directory "C:\cfg\T" and ScadaSelected "Blue.xaml" give
                // "C:\cfg\T\Blue.xaml".
                CurrentBaseSkin = Path.Combine(Directory, ScadaSelected);
                CurrentShortBaseSkin = "";
                ProjectSelected = null;
                Selected = ScadaSelected;
                // LoadShablon must run before UpdateVisualTrees, because the tree views bind to
                // the roots that LoadShablon replaces.
                LoadShablon(CurrentBaseSkin, Filters);
                UpdateVisualTrees();
            }
        }

        private void OnProjectSelectedChanged()
        {
            if (ProjectSelected != null)
            {
                ScadaSelected = null;
                Selected = ProjectSelected;
                LoadUserShablon();
                
            }
        }

        /// <summary>
        /// Only ShablonName and ElementsRoot of the stored set are read. Loading the base template
        /// gives the filters fresh default roots; the stored element tree is then flattened into a
        /// string-keyed map, and Skin.IterateElements applies it to the new tree.
        /// </summary>
        public void LoadUserFilters(string path, ViewFilters filters)
        {
            using (StreamReader file = File.OpenText(path))
            {
                string xml = file.ReadToEnd();

                var load = XmlSerializerCache.LoadFromString<ViewFilters>(xml);
                
                // The template is looked up by file name in the current Directory first. If it is
                // not there, the stored full path is used, e.g. "D:\old\Blue.xaml". This way a
                // user file still finds its template after the config folder moves.
                CurrentBaseSkin = Path.Combine(Directory, Path.GetFileName(load.ShablonName));
                if (!File.Exists(CurrentBaseSkin)) CurrentBaseSkin = load.ShablonName;
            
                LoadShablon(CurrentBaseSkin,filters);

                var userFilters = new Dictionary<string,XMLTreeItem>();
                XMLTreeItem.GetPlain(load.ElementsRoot,userFilters,"");
                Skin.IterateElements(filters.ElementsRoot,userFilters,"");
            }
        }

        private void LoadUserShablon()
        {
            // The order is filters, then tree views, then regeneration of the XAML with a preview
            // reload.
            LoadUserFilters(Path.Combine(ProjectDirectory, ProjectSelected), Filters);       

            UpdateVisualTrees();
            UpdateCache();
        }

        private void UpdateCache()
        {
            // The new GUID is used only when no XAML exists beside the XML. An existing file gives
            // up its skin id, so regenerating keeps the same id. For example, "Red.xml" pairs with
            // "Red.xaml" in ProjectDirectory.
            string guid = Guid.NewGuid().ToString().ToUpper();
            string fullPath = Path.Combine(ProjectDirectory, ProjectSelected);
            string xamlFileFull = Path.GetFileNameWithoutExtension(fullPath) + ".xaml";
            xamlFileFull = Path.Combine(ProjectDirectory, xamlFileFull);
            if (File.Exists(xamlFileFull))
            {
                guid = Skin.GetSkinId(Skin.LoadContent(xamlFileFull));
            }
            
            Skin.GenerateUserView(CurrentBaseSkin, Filters, guid, xamlFileFull);

            // ReloadPreview reads the file at xamlFileFull, so GenerateUserView has to have
            // written it there.
            ReloadPreview(xamlFileFull);
        }

        private void OnDirectoryChanged()
        {
            // A missing folder is created, so the listing below never fails for lack of a folder.
            if (!System.IO.Directory.Exists(Directory))
                System.IO.Directory.CreateDirectory(Directory);

            var filesList = new ShablonsCollection();

            foreach (var curFile in System.IO.Directory.GetFiles(Directory, "*.xaml"))
            {
                // Each XAML file is fully loaded only to read its IsSystem flag; system skins are
                // left out of the list.
                Skin loadedSkin = Skin.LoadSkin(curFile);
                if (!loadedSkin.IsSystem)
                    filesList.Add(Path.GetFileName(curFile));
            }

            ShablonsList = filesList;
        }

        private void OnProjectDirectoryChanged()
        {
            if (!System.IO.Directory.Exists(ProjectDirectory))
                System.IO.Directory.CreateDirectory(ProjectDirectory);

            var filesList = new ShablonsCollection();
            // Every *.xml file counts as a user skin, with no check of its content.
            foreach (var curFile in System.IO.Directory.GetFiles(ProjectDirectory, "*.xml"))
                filesList.Add(Path.GetFileName(curFile));

            ProjectShablonsList = filesList;
        }

    
        public IProjectHlp Project
        {
            get { return _project;}
            set
            {
                _project = value;
                // Both Project and TemplatesPath call SetDirectories, so they can be set in either
                // order.
                SetDirectories();
            }
        }

        public string TemplatesPath
        {
            get { return _templatesPath;}
            set
            {
                _templatesPath = value;
                SetDirectories();
            }
        }

        public string Selected
        {
            get { return ((string) GetValue(SelectedProperty)); }
            set { SetValue(SelectedProperty, value); }
        }

        public string SaveTo
        {
            get { return ((string) GetValue(SaveToProperty)); }
            set { SetValue(SaveToProperty, value); }
        }

        public string Directory
        {
            get { return ((string) GetValue(DirectoryProperty)); }
            set { SetValue(DirectoryProperty, value); }
        }

        public string ProjectDirectory
        {
            get { return ((string) GetValue(ProjectDirectoryProperty)); }
            set { SetValue(ProjectDirectoryProperty, value); }
        }

        public string ScadaSelected
        {
            get { return ((string) GetValue(ScadaSelectedProperty)); }
            set { SetValue(ScadaSelectedProperty, value); }
        }

        public string ProjectSelected
        {
            get { return ((string) GetValue(ProjectSelectedProperty)); }
            set { SetValue(ProjectSelectedProperty, value); }
        }

        public ShablonsCollection ShablonsList
        {
            get { return ((ShablonsCollection)GetValue(ShablonsListProperty)); }
            set { SetValue(ShablonsListProperty, value); }
        }

        public ShablonsCollection ProjectShablonsList
        {
            get { return ((ShablonsCollection)GetValue(ProjectShablonsListProperty)); }
            set { SetValue(ProjectShablonsListProperty, value); }
        }

        private void SetDirectories()
        {
            if(string.IsNullOrEmpty(TemplatesPath)) return;
            
            // Setting these dependency properties fires their callbacks only when the value
            // actually changes, so setting the same path again does not rescan the folder.
            Directory = System.IO.Path.Combine(Locations.ProgramConfigPath, TemplatesPath);
            if (Project != null)
            {                
                // With no project, only the system Directory is set.
                ProjectDirectory = System.IO.Path.Combine(Project.ConfigLocation, TemplatesPath);
            }           
        }
        /// <summary>
        /// The empty delegate lets NotifyPropertyChanged call the event without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public void LoadShablon(string path, ViewFilters filters)
        {
            var doc = new XmlDocument();
            doc.Load(path);

            Shablon = doc;
            
            filters.ElementsRoot = new XMLTreeItem(Shablon);
                        
            var existSkinID = Skin.GetSkinId(Skin.LoadContent(path));                                  
            // Cleared before the preview is rebuilt, so only the new template's resources are
            // collected.
            Properties.Clear();
            
            // Preview must be assigned before any template loads, because ReloadPreview calls
            // SetView on it.
            ReloadPreview(path);

            EnumerateVisualTree((Preview as DependencyObject));

            filters.PropertiesRoot = new PropertiesTreeItem("Свойства","Свойства");
            filters.PropertiesRoot.SetChildren(new List<PropertiesTreeItem>());
          

            // Each collected type becomes a node named by its DisplayNameAttribute, or by the key
            // if it has none. Its children are the type's properties that have a non-empty display
            // name. A child is checked unless the preview's resources recorded false for it. For
            // example, {"Button": {"Text": false}} leaves Text unchecked and every other property
            // checked.
            foreach (KeyValuePair<string, Dictionary<string, bool>> propType in Properties)
            {
                string name = propType.Key; 
                var objShortType = ObjectFactoryService.Instance.GetShortType(propType.Key);

                if (objShortType.GetCustomAttributes(typeof (DisplayNameAttribute), false) != null)
                {
                    var val = objShortType.GetCustomAttributes(typeof (DisplayNameAttribute), false); 
                    // The Length test decides whether the display name replaces the key.
                    if (val != null && val.Length > 0)
                        name = ((DisplayNameAttribute) val[0]).DisplayName;
                }

                var treeItem = new PropertiesTreeItem(name, propType.Key);
                treeItem.SetChildren(new List<PropertiesTreeItem>());
                filters.PropertiesRoot.AddChildren(treeItem);

                PropertyDescriptorCollection props = TypeDescriptor.GetProperties(objShortType);
                foreach(PropertyDescriptor prop in props)
                {
                    var displayName = prop.Attributes[typeof(DisplayNameAttribute)];
                    {
                        if(displayName != null && ((DisplayNameAttribute)displayName).DisplayName!="")
                        {
                            var visible = true;
                            if (propType.Value.ContainsKey(prop.Name))
                                visible = propType.Value[prop.Name];

                            var item = new PropertiesTreeItem(((DisplayNameAttribute)displayName).DisplayName, prop.Name);
                            item.Selected = visible;
                            treeItem.AddChildren(item);
   
                        }
                    }
                }
            }            
        }

        private void EnumerateVisualTree(DependencyObject obj)
        {
            // Returns at once when Preview is not a DependencyObject, which leaves Properties
            // empty.
            if (obj == null)
                return;

            if (obj is FrameworkElement)
            {

                var e = (FrameworkElement) obj;

                // The "as" cast ignores any resource of another type stored under this key.
                var it = e.Resources["Properties"] as PropertyResourceCollection;
                if (it != null)
                {
                    foreach (var r in it)
                    {
                        // Resource names are expected as "Type_Property": "Button_Text" files Text
                        // under Properties["Button"]. A name without an underscore is skipped,
                        // and the same pair met again in the tree takes the later value.
                        var s = r.Name.Split('_');
                        if (s.Length < 2)
                            continue;
                        if (!Properties.ContainsKey(s[0]))
                            Properties.Add(s[0], new Dictionary<string, bool>());

                        // Only the first two parts are used, so "A_B_C" records B under A.
                        Properties[s[0]][s[1]] = r.Visible;
                    }
                }
            }

            //Применяем рекурсию
            int childCount = VisualTreeHelper.GetChildrenCount(obj);
            // The search recurses through visual children of every node, including nodes that are
            // not FrameworkElements.
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                EnumerateVisualTree(child);
            }
        }

        private void UpdateVisualTrees()
        {            
            // Both views bind to the current roots' children and must be rebound after each load,
            // or they keep showing the old trees.
            Tree.ItemsSource = Filters.ElementsRoot.Children; 
            TreeProperties.ItemsSource = Filters.PropertiesRoot.Children;
        }

        private void ReloadPreview(string path)
        {
            using (FileStream f = File.OpenRead(path))
                previewDictionary = XamlReader.Load(f) as ResourceDictionary;

            var existSkinID = Skin.GetSkinId(Skin.LoadContent(path));
              
            // The skin id is read from the same file, so the preview gets the dictionary together
            // with its own id.
            Preview.SetView(previewDictionary,existSkinID);             
        }               

        public void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            var item = sender as TreeViewItem;
            if (item != null)
                item.ItemContainerGenerator.StatusChanged += (c, d) =>
                {
                    if (item.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        ((TreeViewItem) sender).ItemContainerGenerator.ContainerFromIndex(0);
                    }
                };
        }

        /// <summary>
        /// Writes the filters as XML to Outpath and generates the sibling view, e.g. "C:\p\Red.xml"
        /// gives "C:\p\Red.xaml". It then rescans the project folder and selects the saved file.
        /// Nothing is written while no base skin is chosen.
        /// </summary>
        public void Save(string Outpath,bool full)
        {
            if (CurrentBaseSkin == null) return;            
            
            Filters.ShablonName = CurrentBaseSkin;
            using (StreamWriter outpath = File.CreateText(Outpath))
            {

                var xml = XmlSerializerCache.SaveToString(Filters);
                outpath.Write(xml);        
                            
            }                        
            string xamlFileFull = Path.GetFileNameWithoutExtension(Outpath);  
            xamlFileFull =  Path.GetDirectoryName(Outpath) + @"\"  +  xamlFileFull +  ".xaml";

            string guid = Guid.NewGuid().ToString().ToUpper();
            // An existing view keeps its skin id, so overwriting a saved skin does not change its
            // identity.
            if (File.Exists(xamlFileFull))
            {
                guid = Skin.GetSkinId(Skin.LoadContent(xamlFileFull));
            }

            Skin.GenerateUserView(Filters.ShablonName, Filters, guid,xamlFileFull);
            
            OnProjectDirectoryChanged();
            // The selection reloads the file only if the value changes; saving over the file
            // already selected leaves the editor state as it is.
            ProjectSelected = Path.GetFileName(Outpath);
        }

        public void DeleteCurrent()
        {
            if (ProjectSelected == "") return;
            if (ProjectSelected == null) return;
            string pathToRemove= Path.Combine(ProjectDirectory, ProjectSelected);
            
            // File.Delete raises no error for a missing file, so the .xml, .xaml and .baml of the
            // same name are removed whether or not each exists.
            File.Delete(pathToRemove);
            pathToRemove = Path.ChangeExtension(pathToRemove, ".xaml");
            File.Delete(pathToRemove);
            // For example, "Red.xml" becomes "Red.xaml", then "Red.baml".
            pathToRemove = Path.ChangeExtension(pathToRemove, ".baml");
            File.Delete(pathToRemove);
            
            // ProjectSelected keeps the deleted name; only the list is rebuilt.
            OnProjectDirectoryChanged();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentBaseSkin == null) return;
            
            saveFileDialogMain.FileName = SaveTo;
            saveFileDialogMain.Filter = "Xml files(*.xml)|*.xml";
            saveFileDialogMain.FilterIndex = 1;
            saveFileDialogMain.InitialDirectory = ProjectDirectory;
            
            // Cancelling the dialog leaves every file unchanged.
            if (saveFileDialogMain.ShowDialog() != System.Windows.Forms.DialogResult.OK)                
                return;
            Save(saveFileDialogMain.FileName, false);
        }

        private void Update_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentBaseSkin == null)
                return;
            // A new id every time, since the temp view is never read back for its id.
            string guid = Guid.NewGuid().ToString().ToUpper();
            
            string pathTemp = Environment.GetEnvironmentVariable("Temp");
            if (pathTemp != null)
            {
                // Writes to a file named "temp" in the folder from the Temp variable. The preview
                // shows the current choices without touching project files; if Temp is unset,
                // nothing happens.
                var xamlFileFull = Path.Combine(pathTemp, "temp");

                Skin.GenerateUserView(CurrentBaseSkin, Filters, guid, xamlFileFull);
                ReloadPreview(xamlFileFull);
            }
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            DeleteCurrent();
        }

        private void NotifyPropertyChanged(string s)
        {
            // Raised for dependency properties too, through OnPropertyChanged, after their
            // handlers have run.
            PropertyChanged(this, new PropertyChangedEventArgs(s));
        }
    }
}
