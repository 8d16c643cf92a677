using System.Windows;

// Themes/Generic.xaml of this assembly holds the default styles of its editors.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
