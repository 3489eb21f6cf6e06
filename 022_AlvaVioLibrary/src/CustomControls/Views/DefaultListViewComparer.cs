/*
 * Orders list view rows by a sequence of sort entries, where the first entry whose comparison is
 * not zero decides. When UseSimpleBinding is on, each entry's property name, which may be a dotted
 * path, is resolved by reflection on both rows and the resulting values are compared. Otherwise
 * the rows themselves are compared. Null values sort after non-null ones in ascending order and
 * before them in descending order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.ComponentModel;
using System.Collections;

namespace AlvaVio.Library.CustomControls.Views
{
    public class DefaultListViewComparer : GridViewCustomComparer
    {
        public DefaultListViewComparer()
            : base(false)
        {
        }

        /// <summary>
        /// Признак упрощенного получения данных, которые добавляются в ColumnBinding
        /// </summary>
        public bool UseSimpleBinding
        {
            // Another name for the base class's PassFullObjectForComparison flag; reads and writes
            // go straight through to it.
            get { return PassFullObjectForComparison; }
            set { PassFullObjectForComparison = value; }
        }

        /// <summary>
        /// Сравнивает два объекта 
        /// </summary>
        /// <param name="x">Первый объект</param>
        /// <param name="y">Второй объект</param>
        public override int CompareOverride(object x, object y)
        {
            // With no sort entries, every pair compares equal.
            if (Sort == null || Sort.Count == 0)
                return 0;

            foreach (var sortMember in Sort)
            {
                // Entries without a direction are skipped; rows that are equal on one entry fall
                // through to the next.
                if (!sortMember.SortDirection.HasValue)
                    continue;

                int localResult = Compare(x, y, sortMember.SortPropertyName, sortMember.SortDirection.Value);
                if (localResult != 0)
                    return localResult;
            }

            return 0;
        }

        /// <summary>
        /// Сравнивает  объекты с учетом свойств столбца
        /// </summary>
        /// <param name="x">сравниваемый объект</param>
        /// <param name="y">сравниваемый объект</param>
        /// <param name="PropertyName">Имя свойства</param>
        /// <param name="direction">Направление сортировки</param>
        public int Compare(object x, object y, string PropertyName, ListSortDirection direction)
        {
            // A null row counts as equal to anything.
            if (x == null || y == null)
                return 0;

            if (UseSimpleBinding)
            {

                PropertyInfo propInfo;
                // For a path A.B.C, the links A and B are followed on each object separately; a
                // missing property or a null link at any step makes the pair equal.
                if (PropertyName.Contains("."))
                {
                    var arrPropName = PropertyName.Split('.');
                    object lastx = x, lasty = y;
                    for (int i = 0; i < arrPropName.Length - 1; i++)
                    {
                        var tmpPropInfo = lastx.GetType().GetProperty(arrPropName[i]);
                        if (tmpPropInfo == null)
                            return 0;

                        lastx = tmpPropInfo.GetValue(lastx, null);
                        if (lastx == null)
                            return 0;

                        tmpPropInfo = lasty.GetType().GetProperty(arrPropName[i]);
                        if (tmpPropInfo == null)
                            return 0;

                        lasty = tmpPropInfo.GetValue(lasty, null);
                        if (lasty == null)
                            return 0;
                    }
                    // The last property is looked up on the type of x's resolved object and read
                    // from both objects.
                    propInfo = lastx.GetType().GetProperty(arrPropName[arrPropName.Length - 1]);
                    if (propInfo == null)
                        return 0;

                    x = propInfo.GetValue(lastx, null);
                    y = propInfo.GetValue(lasty, null);
                }
                else
                {
                    propInfo = x.GetType().GetProperty(PropertyName);
                    if (propInfo == null)
                        return 0;

                    x = propInfo.GetValue(x, null);
                    y = propInfo.GetValue(y, null);
                }
            }

            // Fixed at 1; direction is applied only at the end, by negating the result.
            int sortOrderModifier = 1;

            int compareResult;

            // When x is null it gets 1, which places x after y in ascending order.
            if (x == null && y == null)
                compareResult = 0;
            else if (x == null)
                compareResult = sortOrderModifier;
            else if (y == null)
                compareResult = -sortOrderModifier;
            else
            {
                // A value that implements IComparer compares itself with the other. Otherwise
                // IComparable.CompareTo is used, and values with neither compare equal. Example: 3
                // and 5 give a negative result, which becomes positive for descending order.
                var comparer = x as IComparer;
                if (comparer != null)
                    compareResult = comparer.Compare(x, y);
                else if (x is IComparable)
                    compareResult = ((IComparable)x).CompareTo(y);
                else
                    compareResult = 0;
            }

            if (direction == ListSortDirection.Ascending)
                return compareResult;
            else
                return -1 * compareResult;
        }
    }
}
