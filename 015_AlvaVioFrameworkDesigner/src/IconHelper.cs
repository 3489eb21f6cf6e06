/*
 * Finds an icon file for a data-model item by searching a Res\Icons folder under each TypesManager
 * search path. GetIconFileForItem first tries a dotted name built from the item's parent chain,
 * then falls back to its type and base types. Results, including misses stored as null, are
 * memoized in the shared FoundedImages dictionary, and errors are swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Designer
{
    public class IconHelper
    {
        public const string IconsSubDir = @"Res\Icons";
        public static Dictionary<string, string> FoundedImages = new Dictionary<string, string>();
        public static string GetIconFileForItem(ItemInstance itemInstance)
        {
            try
            {
                var im = itemInstance.ManagementService;
                if (im != null)
                {
                    var pos = im.ItemPosition;
                    // When the item is not its own controlling parent, a dotted name is built
                    // walking upward; e.g. identity name Button under Panel under a controlling
                    // parent of type Form gives Form.Panel.Button.
                    if (!ReferenceEquals(pos.ControllingParent, itemInstance))
                    {
                        var sb = new System.Text.StringBuilder();
                        var parent = itemInstance;
                        while (parent.Parent != null && !ReferenceEquals(parent, pos.ControllingParent))
                        {
                            if (sb.Length > 0)
                                sb.Insert(0, ".");
                            var obj = ReferenceEquals(parent, itemInstance) ? pos.ItemDef : parent.ManagementService.ItemPosition.ItemDef;
                            var name = obj.IdentityName;
                            sb.Insert(0, name);
                            parent = parent.Parent;
                        }
                        // If the walk stops at a root whose Parent is null instead of the
                        // controlling parent, that root's type name becomes the prefix.
                        var controlIcon = GetDefaultIconFileForName(((TypeBase)parent.ItemType).TypeName + "." + sb);
                        if (controlIcon != null)
                            return controlIcon;
                    }
                }

                var icon = GetDefaultIconFileForType(itemInstance.ItemType);
                return icon;
            }
            catch (Exception)
            {
            }
            // Reached only after a caught exception; an empty string here differs from the null
            // returned when no icon exists.
            return "";
        }

        private static string GetDefaultIconFileForType(TypeBase itemType)
        {
            try
            {
                // An Item type named Button is looked up as Button, while any other kind K gives
                // K.Button.
                var itemTypeName = (TypeKind.Item == itemType.TypeKind ? "" : itemType.TypeKind + ".") + itemType.TypeName;
                string icon;
                if (FoundedImages.TryGetValue(itemTypeName, out icon))
                    return icon;
                var controlIcon = GetDefaultIconFileForName(itemTypeName);
                // The result is cached even when null, so a missing icon is not searched again;
                // the base-type recursion still runs and caches each level.
                FoundedImages[itemTypeName] = controlIcon;
                if (controlIcon != null)
                    return controlIcon;
                if (itemType.BaseType != null)
                    return GetDefaultIconFileForType(itemType.BaseType);
                return null;
            }
            catch (Exception)
            {
            }
            return "";
        }

        private static string GetDefaultIconFileForName(string iconName)
        {
            try
            {
                string file;
                if (FoundedImages.TryGetValue(iconName, out file))
                    return file;
                foreach (var path in TypesManager.Instance.SearchPathes)
                {
                    try
                    {
                        var dir = Path.Combine(path, IconsSubDir);
                        if (!Directory.Exists(dir))
                            continue;
                        // The pattern iconName.* also matches names with extra dots; the filter
                        // keeps only files whose remainder after iconName and its dot has no
                        // further dot, so for Form, Form.png passes and Form.Panel.png does not.
                        var result = Directory.GetFiles(dir, iconName + ".*").FirstOrDefault(s =>
                        {
                            var name = Path.GetFileName(s);
                            name = name.Substring(iconName.Length + 1);
                            return name.IndexOf('.') < 0;
                        });
                        // A miss is cached as null, but the loop continues, so a later search path
                        // can still overwrite it with a hit.
                        FoundedImages[iconName] = result;
                        if (!string.IsNullOrEmpty(result))
                            return result;
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Builds baseDir\Res\Icons\[kind.]name.png without checking that the file exists.
        /// </summary>
        public static string GetIconFileNameForType(string baseDir, string itemTypeName, TypeKind kind)
        {
            try
            {
                var str = kind == TypeKind.Item ? "" : kind + ".";
                return Path.Combine(Path.Combine(baseDir, IconsSubDir), str + itemTypeName + ".png");
            }
            catch (Exception)
            {

            }
            return "";
        }
    }
}
