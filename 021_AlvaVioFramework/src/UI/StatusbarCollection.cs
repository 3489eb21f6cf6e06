/*
 * Observable StatusbarPanel list that raises change notifications for bound UI.
 */
using System.Collections.ObjectModel;
using AlvaVio.Framework.UI.Controls;

namespace AlvaVio.Framework.UI
{
	public class StatusbarCollection : ObservableCollection<StatusbarPanel> { }
}
