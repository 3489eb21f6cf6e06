/*
 * Builds two static registries of condition kinds once, when the class is first used: a full list
 * and a shorter list for search. Each entry pairs a condition class's assembly-qualified name with
 * the display name read from a new instance of that class through GetName.
 * ConditionType.CreateObject can later resolve that name back into a condition object. The full
 * list ends up sorted by display name, while the search list keeps its declared order.
 */
using AlvaVio.Framework.Core.DataModel.Filters;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using System.Collections.Generic;
using System.Linq;

namespace AlvaVio.Framework.Core.DataModel.Conditions
{
  public class ConditionList
  {
    /// <summary>
    /// Public mutable static fields: every caller shares these same lists, and any code can edit or
    /// replace them.
    /// </summary>
    public static List<ConditionType> Conditions;
    public static List<ConditionType> SearchConditions;

    static ConditionList()
    {
      // A throwaway instance of each condition is built only to read its name, so each listed
      // class must be constructible without arguments, and an exception here fails the static
      // constructor.
      Conditions = new List<ConditionType>
      {
        new ConditionType(typeof(EqualsNameCondition).AssemblyQualifiedName, new EqualsNameCondition().GetName()),
        new ConditionType(typeof(EqualsTagCondition).AssemblyQualifiedName, new EqualsTagCondition().GetName()),
        new ConditionType(typeof(EqualsTypeCondition).AssemblyQualifiedName, new EqualsTypeCondition().GetName()),
        new ConditionType(typeof(EqualsPropertyCondition).AssemblyQualifiedName, new EqualsPropertyCondition().GetName()),
        new ConditionType(typeof(EqualsRefNameCondition).AssemblyQualifiedName, new EqualsRefNameCondition().GetName()),
        new ConditionType(typeof(EqualsIdCondition).AssemblyQualifiedName, new EqualsIdCondition().GetName()),
        new ConditionType(typeof(HasLinkTypeCondition).AssemblyQualifiedName, new HasLinkTypeCondition().GetName()),
        new ConditionType(typeof(MultiCondition).AssemblyQualifiedName, new MultiCondition().GetName()),
        new ConditionType(typeof(FilterCondition).AssemblyQualifiedName, new FilterCondition().GetName()),
        new ConditionType(typeof(EqualsExpressionCondition).AssemblyQualifiedName, new EqualsExpressionCondition().GetName()),
        new ConditionType(typeof(PropertyReadonlyCondition).AssemblyQualifiedName, new PropertyReadonlyCondition().GetName())
      };

      SearchConditions = new List<ConditionType>
      {
        new ConditionType(typeof(EqualsNameCondition).AssemblyQualifiedName, new EqualsNameCondition().GetName()),
        new ConditionType(typeof(EqualsIdCondition).AssemblyQualifiedName, new EqualsIdCondition().GetName()),
        new ConditionType(typeof(EqualsTagCondition).AssemblyQualifiedName, new EqualsTagCondition().GetName()),
        new ConditionType(typeof(EqualsTypeCondition).AssemblyQualifiedName, new EqualsTypeCondition().GetName()),
        new ConditionType(typeof(EqualsRefNameCondition).AssemblyQualifiedName, new EqualsRefNameCondition().GetName())
      };

      // OrderBy is stable, so entries with equal display names keep their declared order; the
      // result is a new list that replaces the one built above.
      Conditions = Conditions.OrderBy(c => c.DisplayName).ToList();
    }
  }
}
