/*
 * Static, stateless helpers for the scheme compiler that walk the item instance graph. They find
 * the declaration or type that encloses an item, follow Reference and Inherit links, find the pin
 * that feeds a parameter, classify declaration items, pick a parameter's name and join strings.
 * The only call between them is FindParentTypeOrObjectDeclaration using IsSystemDeclaration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Properties;

namespace SelbeLia.Scheme.Helper
{
    public class CompileHelper
    {
        /// <summary>
        /// Finds the nearest POU type, object declaration, alarm usage, system base instance or
        /// object instance above the item. A system base instance counts only if
        /// IsSystemDeclaration holds, or the item is a ScaleVar.
        /// </summary>
        public static ItemInstance FindParentTypeOrObjectDeclaration(ItemInstance item)
        {
            // Объект/тип/инст
            ItemInstance result = item.FindParent(new[] { SchemeTypes.POUType, SchemeTypes.POUDeclarationInObject, SchemeTypes.AlarmUsage, SchemeTypes.SystemBaseInstance, SchemeTypes.ObjectInstance }, false);
            if (result != null && result.ItemType.Is(SchemeTypes.SystemBaseInstance))
            {
                if (!IsSystemDeclaration(result) && !item.ItemType.Is(SchemeTypes.ScaleVar))
                {
                    return null;
                }
            }
            // A ScaleVar never uses the generic result: it returns its nearest Channel ancestor,
            // falling back to the nearest Attribute, and null if neither exists.
            if (item.ItemType.Is(SchemeTypes.ScaleVar))
            {
                return item.FindParent(SchemeTypes.Channel, false) ?? item.FindParent(SchemeTypes.Attribute, false);
            }
            return result;
        }

        public static ItemInstance GetInstanceTypeItem(ItemInstance item)
        {
            // Returns the target of the first forward Reference link, or null when the item has
            // none.
            return item.FollowLink(AlvaVio.Framework.Core.Common.CommonLinks.Reference, AlvaVio.Framework.Core.DataModel.Instances.LinkDirection.Forward).FirstOrDefault();
        }

        /// <summary>
        /// Lazy sequence that starts with the item itself only when includeThis is set. Each
        /// following element is the first forward Inherit target of the previous one, and the
        /// sequence ends when that target is null.
        /// </summary>
        public static IEnumerable<ItemInstance> GetItemAncestors(ItemInstance item, bool includeThis )
        {
            if (includeThis)
            {
                yield return item;
            }
            while ((item = item.FollowLink(AlvaVio.Framework.Core.Common.CommonLinks.Inherit, AlvaVio.Framework.Core.DataModel.Instances.LinkDirection.Forward).FirstOrDefault()) != null)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Возвращает источник для параметра в родительском узле
        /// </summary>
        public static ItemInstance GetConnectedSourceElement(ItemInstance paramControl, ItemInstance param, ItemInstance ancestorControl)
        {
            if (param == null)
                return null;
            ItemInstance sourcePin = null;
            //источник для параметра управляющего контроллера
            ItemInstance conParam = param.FollowLink(SchemeLinks.OutLink, AlvaVio.Framework.Core.DataModel.Instances.LinkDirection.Backward).FirstOrDefault();
            // The backward OutLink of the parameter is tried first. The ancestor's same-named
            // child is searched only when that link is missing and an ancestor control was given.
            if (conParam == null && ancestorControl != null)
            {
                //источник для параметра родительского контроллера
                ItemInstance SomeAncestorParam = paramControl.FindSameChildByRefName(ancestorControl, param);
                if ( SomeAncestorParam != null )
                {
                    conParam = SomeAncestorParam.FollowLink(SchemeLinks.OutLink, AlvaVio.Framework.Core.DataModel.Instances.LinkDirection.Backward).FirstOrDefault();
                }
            }
            // The pin comes from a second hop, the backward InLink of the found parameter. The
            // result is null if either hop finds nothing.
            if (conParam != null)
                sourcePin = conParam.FollowLink(SchemeLinks.InLink, AlvaVio.Framework.Core.DataModel.Instances.LinkDirection.Backward).FirstOrDefault();
            return sourcePin;
        }

        public static bool IsDeclaration( AlvaVio.Framework.Core.DataModel.Instances.ItemInstance pou)
        {
            if (pou.ItemType.Is(SchemeTypes.POUDeclaration) ||
                pou.ItemType.Is(SchemeTypes.AlarmUsage) ||
                pou.ItemType.Is(SchemeTypes.SystemBaseInstance) ||
                pou.ItemType.Is(SchemeTypes.ScaleType)  ||
                pou.ItemType.Is(SchemeTypes.ObjectInstance  ) )
            {
                return true;
            }
            return false;
        }

        public static bool IsSystemDeclaration(AlvaVio.Framework.Core.DataModel.Instances.ItemInstance pou)
        {
            if (pou.ItemType.Is(SchemeTypes.SystemBaseInstance))
            {
                int id = pou.GetPropertyValue<int>(SchemeProperties.DriverId);
                // Only a system base instance whose DriverId property equals 30 counts as a system
                // declaration.
                if (id == 30)
                { 
                    return true;
                }
            }
            return false;
        }

        public static String GetParamName( AlvaVio.Framework.Core.DataModel.Instances.ItemInstance param, bool forceRefName = false )
        {
            // Alarm variables, attributes, scale variables or a forced call use RefName. Every
            // other item uses DisplayName.
            if( forceRefName ||
                param.ItemType.Is(SchemeTypes.AlarmVar) || 
                param.ItemType.Is(SchemeTypes.Attribute)||
                param.ItemType.Is(SchemeTypes.ScaleVar))
            {
                return param.RefName.ToST();
            }
            return param.DisplayName.ToST();
        }

        public static String AggregateStatementList(List<string> itemList, string delimiter)
        {
            // Aggregate without a seed throws on an empty sequence, so an empty list returns an
            // empty string first. For example, ["a","b"] with ";" gives "a;b".
            if (itemList.Count <= 0)
            {
                return "";
            }
            return itemList.Aggregate((par1, par2) => (par1 + delimiter + par2));
        }
    }
}
