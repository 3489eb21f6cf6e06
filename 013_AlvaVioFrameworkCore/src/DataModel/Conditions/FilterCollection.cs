/*
 * Observable list of filters whose Clone returns a new collection holding a clone of each filter,
 * in the same order.
 */
using System.Collections.ObjectModel;

namespace AlvaVio.Framework.Core.DataModel.Conditions
{
  public class FilterCollection : ObservableCollection<Filter>
  {
    public FilterCollection Clone()
    {
      FilterCollection newList = new FilterCollection();
      foreach (Filter filter in this)
        newList.Add((Filter)filter.Clone());
      return newList;
    }
  }
}
