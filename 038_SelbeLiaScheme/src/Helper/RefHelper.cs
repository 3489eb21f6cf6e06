/*
 * Decides whether scheme items are reference items and finds the item or value service that holds
 * a value. It follows Reference links and the InLink/OutLink pairs that join usage parameters to
 * other items. GetValueItem and GetRefItems both rely on the private GetPersistParam. That method
 * treats program parameters, local variables and declaration parameters as persistent, and
 * otherwise matches by DisplayName against the parameters of the owning POU declaration or
 * program. The global CommonSettings.IsDebugProfile flag changes the results: InLink/OutLink
 * walking happens only when it is false, and IsRefItem narrows usage parameters only when it is
 * true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;

namespace SelbeLia.Scheme.Helper
{
    public static class RefHelper
    {
        /// <summary>
        /// Checks the item's type in a fixed order, and the first category that matches gives the
        /// answer; an item that matches none returns false.
        /// </summary>
        public static bool IsRefItem(ItemInstance item)
        {
            if (item.ItemType.Is(SchemeTypes.SystemVarRef))
            {
                return true;
            }
				
            if (item.ItemType.Is(SchemeTypes.UsageParam))
            {
                if (CommonSettings.IsDebugProfile)
                {
                    // In debug profile the parameter whose RefName is exactly "En" is never a
                    // reference item.
                    if (item.RefName == "En")
                    {
                        return false;
                    }

                    var usage = item.FindParent(SchemeTypes.POUUsage, false);
                    if (usage == null)
                    {
                        return false;
                    }

                    var function = usage.GetService<POUUsageService>();
                    if (function != null)
                    {
                        // Because && binds tighter than ||, isOut is true for any function, or for
                        // a function block whose parameter has AccessType Input. The parameter is
                        // a reference item only when isOut is false.
                        var isOut = function.IsFunction(true) || function.IsFB() &&
                                    item.GetPropertyValue<SelbeLia.Types.AccessTypes>(
                                        SchemeProperties.AccessType) ==
                                    SelbeLia.Types.AccessTypes.Input;

                        return !isOut;
                    }

                    return false;
                }

                // Outside debug profile every usage parameter counts, whatever its owner is.
                return true;
            }

            if (item.ItemType.Is(SchemeTypes.Contact))
            {
                return true;
            }

            if (item.ItemType.Is(SchemeTypes.Coil))
            {
                return true;
            }

            // External channels are matched by their exact type name, and they count only while
            // they have at least one Reference link target.
            if (item.ItemType.TypeName == "SelbeLia.System.ExternalChannel")
            {
                var channelTag = item.FollowLink(CommonLinks.Reference).FirstOrDefault();
                if (channelTag != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// For a contact or coil that has a ContactCoilService, the value service of the item
        /// pointed to by Ref is returned. In every other case the item's own ValueTypeService is
        /// returned, which may be null.
        /// </summary>
        public static Services.ValueType.ValueTypeService GetValueService(ItemInstance item)
        {
            if (item.ItemType.Is(SchemeTypes.Contact) || item.ItemType.Is(SchemeTypes.Coil))
            {
                var service = item.GetService<ContactCoilService>();
                if (service != null)
                {
                    return service.Ref.GetService<Services.ValueType.ValueTypeService>();
                }
            }

            return item.GetService<Services.ValueType.ValueTypeService>();
        }

        /// <summary>
        /// Returns null for a null item and whenever no source is found, so callers must check the
        /// result.
        /// </summary>
        public static ItemInstance GetValueItem(ItemInstance item)
        {
            if (item == null)
            {
                return null;
            }

            // A usage parameter first resolves to its persistent parameter. The links are searched
            // only when that fails and the debug profile is off.
            if (item.ItemType.Is(SchemeTypes.UsageParam))
            {
                var param = GetPersistParam(item);
                if (param != null)
                {
                    return param;
                }

                //ищем свзязи для параметров POU Usage
                if (!CommonSettings.IsDebugProfile)
                {
                    //значение, связанное с потоками
                    var inLink = item.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward).FirstOrDefault()
                        ?.FollowLink(SchemeLinks.InLink, LinkDirection.Backward)
                        .FirstOrDefault();
                    // The walk goes backward along OutLink and then backward along InLink. When
                    // the item found resolves to a persistent parameter, that item itself is
                    // returned, not the parameter it resolves to.
                    if (inLink != null)
                    {
                        param = GetPersistParam(inLink);
                        if (param != null)
                        {
                            return inLink;
                        }
                    }

                    //значение сопоставляется с параметром POU
                    var outLink = item.FollowLink(SchemeLinks.InLink).FirstOrDefault()?.FollowLink(SchemeLinks.OutLink)
                        .FirstOrDefault();
                    // The same walk in the forward direction: InLink, then OutLink. Each step
                    // takes only its first target, so with several links the others are ignored.
                    if (outLink != null)
                    {
                        param = GetPersistParam(outLink);
                        if (param != null)
                        {
                            return outLink;
                        }
                    }
                }
            }
            else
            {
                // Any other item type resolves to the first target of its Reference link.
                var item1 = item.FollowLink(CommonLinks.Reference).FirstOrDefault();
                if (item1 != null)
                {
                    return item1;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the parameter that stores the item's value, or null when there is no such
        /// parameter.
        /// </summary>
        private static ItemInstance GetPersistParam(ItemInstance item)
        {
            // Items of these three types are themselves the persistent parameter.
            if (item.ItemType.Is(SchemeTypes.ProgramParam) || item.ItemType.Is(SchemeTypes.LocalVar) ||
                item.ItemType.Is(SchemeTypes.DeclarationParam))
            {
                return item;
            }

            var usage = item.FindService<POUUsageService>(true);
            if (usage != null)
            {
                var declaration = usage.POUDeclaration;
                if (declaration != null)
                {
                    //Если связь на объявление 
                    if (declaration.ItemType.Is(SchemeTypes.POUDeclaration))
                    {
                        var pou = declaration.GetService<POUDeclarationService>();
                        if (pou != null)
                        {
                            // Matching is by DisplayName alone. If several parameters share a
                            // name, the first one wins, and a parameter whose name differs no
                            // longer matches.
                            var item1 = pou.Parameters.FirstOrDefault(c => c.DisplayName == item.DisplayName);
                            if (item1 != null)
                            {
                                return item1;
                            }
                        }
                    }

                    //Если связь на POU
                    if (Services.CompileService.ItemTypeChecker.IsProgram(declaration))
                    {
                        var pou = declaration.GetService<POUTypeService>();
                        if (pou != null)
                        {
                            var item1 = pou.Parameters.FirstOrDefault(c => c.DisplayName == item.DisplayName);
                            if (item1 != null)
                            {
                                return item1;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gathers the items that refer to this one: Reference links pointing at it, same-named
        /// parameters of the usages tied to its POU type or declaration, and, outside debug
        /// profile, items joined to it through InLink/OutLink. A null item returns null rather than
        /// an empty list. The result is not de-duplicated, so an item reached by two paths appears
        /// twice.
        /// </summary>
        public static IEnumerable<ItemInstance> GetRefItems(ItemInstance item)
        {
            if (item == null)
            {
                return null;
            }

            var references = new List<ItemInstance>();
            // The backward direction gives the items whose Reference link targets this item.
            references.AddRange(item.FollowLink(CommonLinks.Reference, LinkDirection.Backward).ToArray());

            var pouTypeService = item.FindService<POUTypeService>(true);
            if (pouTypeService != null)
            {
                // The declarations are copied with ToArray before the loop. For each one that has
                // a usage service, its parameters with this item's name are added.
                foreach (var declaration in pouTypeService.PouDeclarations.ToArray())
                {
                    var uService = declaration.GetService<POUUsageService>();
                    if (uService != null)
                    {
                        var list = uService.Parameters.Where(c => c.DisplayName == item.DisplayName).ToList();
                        if (list.Count > 0)
                        {
                            references.AddRange(list);
                        }
                    }
                }
            }

            var declService = item.FindService<POUDeclarationService>(true);
            if (declService != null)
            {
                // This loop does the same for the usages of the enclosing POU declaration.
                foreach (var pou in declService.PouUsages)
                {
                    var uService = pou.GetService<POUUsageService>();
                    if (uService != null)
                    {
                        var list = uService.Parameters.Where(c => c.DisplayName == item.DisplayName).ToList();
                        if (list.Count > 0)
                        {
                            references.AddRange(list);
                        }
                    }
                }
            }

            if (CommonSettings.IsDebugProfile == false)
            {
                if (item.ItemType.Is(SchemeTypes.UsageParam) ||
                    item.ItemType.Is(SchemeTypes.ProgramParam) ||
                    item.ItemType.Is(SchemeTypes.DeclarationParam) ||
                    item.ItemType.Is(SchemeTypes.LocalVar))
                {
                    // Linked items are gathered only when this item itself resolves to a
                    // persistent parameter. Among them, only those that do not resolve to one are
                    // added, so links from one parameter to another are left out.
                    if (GetPersistParam(item) != null)
                    {
                        // Forward InLink leads to the pins, and the first OutLink target of each
                        // pin is the connected item.
                        foreach (var pin in item.FollowLink(SchemeLinks.InLink, LinkDirection.Forward))
                        {
                            if (pin != null)
                            {
                                var link = pin.FollowLink(SchemeLinks.OutLink).FirstOrDefault();
                                if (link != null)
                                {
                                    var param = GetPersistParam(link);
                                    if (param == null)
                                    {
                                        references.Add(link);
                                    }
                                }
                            }
                        }

                        // The mirror walk: backward OutLink to the pins, then the first backward
                        // InLink source of each pin.
                        foreach (var pout in item.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward))
                        {
                            if (pout != null)
                            {
                                var link = pout.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).FirstOrDefault();
                                if (link != null)
                                {
                                    var param = GetPersistParam(link);
                                    if (param == null)
                                    {
                                        references.Add(link);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return references;
        }
    }
}
