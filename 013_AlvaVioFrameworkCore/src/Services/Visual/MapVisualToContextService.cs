/*
 * Picks the visual type used to show an item inside a parent visual type, treating each visual
 * type's MapVisualToContextService config as a rule. FindVisualType stores each chosen name in
 * TypesManager.Instance.Cache, a two-level table keyed by hash codes of the item type name and the
 * parent visual type name. It builds TypesManager.Instance.MapVisualTypes once from the visual
 * types that define such a service. GetMatchOrder scores a rule by the number of BaseType steps
 * between the item type and the configured type, and the lowest score wins. Any exception is
 * traced and yields null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Conditions;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Properties;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Library.Persistence;
using AlvaVio.Library;
using System.Windows.Media;
using System.ComponentModel;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Library.Settings;
using AlvaVio.Library.Collections;

namespace AlvaVio.Framework.Core.Services.Visual
{
    [ServiceDefinition(typeof(MapVisualToContextServiceConfig))]
    [DisplayName("Привязка представления к данным")]
    public class MapVisualToContextService : VisualService
    {
        internal static VisualType FindVisualType(ItemInstance inst, VisualType parentVisualType)
        {
            try
            {
                ItemType itemType = inst.ItemType;
                string visualTypeName;
                Dictionary<int, string> validator;
                // Both table levels are keyed by GetHashCode of type names, not by the names
                // themselves.
                if (!TypesManager.Instance.Cache.TryGetValue(itemType.TypeName.GetHashCode(), out validator))
                {
                    validator = new Dictionary<int, string>();
                    TypesManager.Instance.Cache.Add(itemType.TypeName.GetHashCode(), validator);
                }
                if (!validator.TryGetValue(parentVisualType.TypeName.GetHashCode(), out visualTypeName))
                {
                    // Int32.MaxValue means no match. Only a strictly lower score replaces the
                    // current choice, so on a tie the rule met first in MapVisualTypes wins.
                    int order = Int32.MaxValue;

                    // Built on the first cache miss and reused on every later call.
                    if (TypesManager.Instance.MapVisualTypes == null)
                    {
                        TypesManager.Instance.MapVisualTypes = new Dictionary<string, TypeServiceDef>();
                        Type t = typeof(MapVisualToContextService);
                        foreach (var typ in TypesManager.Instance.VisualTypes)
                        {
                            // Takes the first service definition of each visual type whose
                            // ServiceType is MapVisualToContextService or a subclass of it.
                            var sd = typ.ServiceDefs.FirstOrDefault(def => t.IsAssignableFrom(def.ServiceType));
                            if (sd != null)
                                TypesManager.Instance.MapVisualTypes.Add(typ.TypeName, sd);
                        }
                    }

                    foreach (var servDef in TypesManager.Instance.MapVisualTypes)
                    {
                        int newOrder = GetMatchOrder(itemType, parentVisualType, servDef.Value.ServiceConfig as MapVisualToContextServiceConfig);
                        if (newOrder < order)
                        {
                            order = newOrder;
                            visualTypeName = servDef.Key;
                        }
                    }
                    // When no rule matched, visualTypeName is still null from the failed
                    // TryGetValue, and that null is stored. A miss is therefore also cached, and
                    // later calls return null without scanning again.
                    validator.Add(parentVisualType.TypeName.GetHashCode(), visualTypeName);
                }
                if (String.IsNullOrEmpty(visualTypeName))
                {
                    return null;
                }
                return TypesManager.Instance.GetVisualType(visualTypeName);
            }
            catch (Exception stack)
            {
                TimedTrace.WriteException(stack);
            }
            return null;
        }

        private static int GetMatchOrder(ItemType itemType, VisualType parentVisualType, MapVisualToContextServiceConfig config)
        {
            // A config of another type arrives here as null and never matches.
            if (config == null) return Int32.MaxValue;
            if (parentVisualType.Is(config.ParentVisualType) || parentVisualType.Is(config.OtherParentVisualType))
            {
                int retval = 0;
                // Example: item type C derives from B, which derives from A, and the rule names A.
                // The loop steps C to B to A and returns 2, so a rule naming B scores 1 and wins.
                // Reaching the end of the chain means no match.
                while (itemType != null && itemType != config.ItemType)
                {
                    itemType = (ItemType)itemType.BaseType;
                    retval++;
                }
                if (itemType != null)
                {
                    return retval;
                }
            }
            return Int32.MaxValue;
        }
    }
}
