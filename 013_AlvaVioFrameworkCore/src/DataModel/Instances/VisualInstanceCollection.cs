/*
 * Observable list of visual instances that tells listeners when items are added, removed or
 * replaced.
 */
using System.Collections.ObjectModel;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
	public class VisualInstanceCollection : ObservableCollection<VisualInstance>
	{
	}
}
