using System.Windows;

// CustomWindow's template (and that of the windows keyed to it) is in this assembly's Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
