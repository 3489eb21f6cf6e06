/*
 * Pairs a condition class name with a display label so a condition object can be created on
 * demand, and offers two searches that collect what a filter accepts. The tree search awaits a
 * request for all children of the root, then walks them with the filter as callback. The id search
 * loads the dictionary's ids in one call, then checks each cached item. Only a CheckItem result of
 * true counts; false and null both reject.
 */
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using SelbeLia.Resources.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.DataModel.Instances.Events;
using AlvaVio.Framework.Core.DataModel.Conditions;

namespace AlvaVio.Framework.Core.DataModel.Filters
{
  public class ConditionType
  {
    public string TypeName { get; set; }
    public string DisplayName { get; set; }

    /// <summary>
    /// Resolves TypeName through TypesManager and builds it with ObjectFactory; the cast throws if
    /// the resolved type does not derive from ConditionBase.
    /// </summary>
    public ConditionBase CreateObject()
    {
      var tp = TypesManager.Instance.ResolveType(TypeName);
      return (ConditionBase)ObjectFactory.CreateInstance(tp);
    }
    public ConditionType(string typeName, string displayName)
    {
      TypeName = typeName;
      DisplayName = displayName;
    }

    /// <summary>
    /// Returning the label lets lists and combo boxes show the display name directly.
    /// </summary>
    public override string ToString()
    {
      return DisplayName;
    }
  }

  public static class FindHelper
  {
    public static async Task<ItemInstance[]> Search(Filter filter, ItemInstance root, bool cutWrongBranches = true)
    {
      List<ItemInstance> list = new List<ItemInstance>();
      // The request is awaited before the walk, so the children are requested before the filter
      // sees them.
      await ProjectInstance.AsyncWaitRequestItems(new[] { root }, ItemReaderRequestFollowLinks.AllChilds);

      // The callback returns true on a match and otherwise the inverse of cutWrongBranches: with
      // the default true, a non-matching item yields false; with false, every item yields true.
      root.NavigateChildsWithCondition((item) =>
      {
        var res = filter.CheckItem(item);
        if (res.HasValue && res.Value == true)
        {
          list.Add(item);
          return true;
        }
        else
          return !cutWrongBranches;
      });

      return list.ToArray();
    }

    public static async Task<IWrap[]> Search(Filter filter, ProjectInstance project, Dictionary<long, IWrap> dict)
    {
      List<IWrap> list = new List<IWrap>();

      // One batch request for every key comes before the loop, so each lookup below reads from the
      // cache.
      await project.ItemsById(dict.Select(c => c.Key).ToArray());

      // The result holds the dictionary's values, not the items, in the dictionary's enumeration
      // order.
      foreach (var id in dict)
      {
        var res = filter.CheckItem(project.TryGetItemByIdFromCache(id.Key));
        if (res.HasValue && res.Value == true)
          list.Add(id.Value);
      }

      return list.ToArray();
    }
  }
}
