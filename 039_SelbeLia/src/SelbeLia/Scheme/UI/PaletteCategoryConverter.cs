/*
 * Filters palette cache items for one palette category in a WPF multi-binding. Convert unpacks the
 * bound values and passes them to GetItemCollection. With no category selected, GetItemCollection
 * keeps only the items whose IsNullCategoryAndVisible check passes. Otherwise it lists the
 * category's child nodes as group entries, followed by the items whose reference path lies at, or
 * one level below, one of the category's reference names.
 */
using AlvaVio.Framework.Core.Services.Project;
using ProjectCache = AlvaVio.Framework.Core.Services.Project.ProjectCache;
using ProjectCacheService = AlvaVio.Framework.Core.Services.Project.ProjectCacheService;
using AlvaVio.Library;
using AlvaVio.Library.Extensions;
using AlvaVio.Library.Extensions.Simple;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SelbeLia.Scheme.UI
{
    public class PaletteCategoryConverter : IMultiValueConverter
    {
        public static ProjectCacheService.PaletteCacheItemCollection GetItemCollection(
            ProjectCache.PaletteNode filter,
            IEnumerable<ProjectCacheService.PaletteCacheItem> source,
            string refNodesString,
            ProjectCache.PaletteNodeCollection categories)
        {
            var lst = new ProjectCacheService.PaletteCacheItemCollection();
            if (filter is null)
            {
                foreach (var s in source.Where(c => c.IsNullCategoryAndVisible()))
                {
                    lst.Add(s);
                }
            }
            else
            {
                // Nodes whose parent has the same RefName as the filter become group entries, so
                // they come before the ordinary items in the result.
                foreach (var cat in categories)
                {
                    var parent = cat.Parent as ProjectCache.PaletteNode;
                    if (parent?.RefName == filter.RefName)
                    {
                        lst.Add(new ProjectCacheService.PaletteCacheItem
                        {
                            Instance = cat.ItemInstance,
                            RefName = cat.RefName,
                            FullName = cat.FullPath,
                            FullPath = cat.RefName,
                            IsGroupItem = true,
                            DisplayName = cat.DisplayName
                        });
                    }
                }

                var filterFullPath = filter.FullPath;
                foreach (var item in source)
                {
                    // parentPath rejoins a slice of the RefName's '/'-separated segments. The
                    // Contains test below is a substring match, so a reference name can match
                    // anywhere in the path, not only at its start.
                    var path = item.RefName.Split('/');
                    var parentPath = string.Join("/", path.SubArray(0, path.Length - 1));
                    foreach (var refStr in filter.FullRefName)
                    {
                        filterFullPath = refStr;
                        if (parentPath.Contains(filterFullPath))
                        {
                            // Example with reference name "A/B": parent path "A/B" leaves an empty
                            // diff and is added. "A/B/C" leaves "/C", which has one slash, and is
                            // added because "A/B" has at most two slashes. "A/B/C/D" leaves
                            // "/C/D", which has two slashes, and is dropped. Replace removes every
                            // occurrence, not only the first.
                            var diff = parentPath.Replace(filterFullPath, "");
                            if (!diff.Contains('/'))
                            {
                                lst.Add(item);
                            }
                            else if (diff.Count(c => c == '/') < 2)
                            {
                                if (filterFullPath.Count(c => c == '/') <= 2)
                                {
                                    lst.Add(item);
                                }                                
                            }
                        }
                    }
                }
            }
            return lst;
        }
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (values.Length < 2)
                    return Binding.DoNothing;
                var source = values[0] as IEnumerable<ProjectCacheService.PaletteCacheItem>;
                if (source is null)
                    return Binding.DoNothing;
                // A null converter parameter turns filtering off and passes the source through
                // unchanged.
                if (parameter is null)
                    return source;
                // The remaining values are cast with as, so a value of the wrong type arrives as
                // null. When the category is null, the null-category branch of GetItemCollection
                // applies.
                var filter = values[1] as ProjectCache.PaletteNode;
                var refNodesString = values[2] as string;
                var categories = values[3] as ProjectCache.PaletteNodeCollection;
                return GetItemCollection(filter, source, refNodesString, categories);
            }
            catch (Exception ex)
            {
                // Any exception thrown while converting is written to the trace log, and the
                // binding target is left as it is.
                TimedTrace.WriteException(false, ex);
                return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
