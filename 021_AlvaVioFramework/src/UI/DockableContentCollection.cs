using AvalonDock;
using System.Windows;
using System.Collections.ObjectModel;

namespace AlvaVio.Framework.UI
{
	/// <summary>
	/// Коллекция окон плавающих окон.
	/// </summary>
	public class DockableContentCollection : ObservableCollection<DockableContent> { }
}
