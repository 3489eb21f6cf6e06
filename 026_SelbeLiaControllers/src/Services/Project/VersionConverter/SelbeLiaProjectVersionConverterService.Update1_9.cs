using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project.VersionConverter;
using SelbeLia.View.Common;
using System;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Instances.Events;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Messages;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.DbStore.Services.Item.Library;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.Item.Inheritance;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using System.Windows.Media.Imaging;
using System.IO;
using AlvaVio.Framework.DbStore.Services.Store;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using SelbeLia.View.Services;
using AlvaVio.Framework.SelbeLia;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Controllers.Services.ConfigurationService;
using AlvaVio.Framework.UI.Services.Visual.ItemAppearance;
using AlvaVio.Library.Extensions;

namespace SelbeLia.Controllers.Services.Project.VersionConverter
{
    public partial class SelbeLiaProjectVersionConverterService
    {
        public void Update1_9_Restore_DefId()
        {
            using (OneStepLongOperation("update 1.9"))
            {
                // Без этого не происходит обращения к item.OrderedChilds и item.ItemPosition, которые уже могут быть без DefId
                ProjectInstance.RequestAllItems();

                // Keys are the parent type name and the old DefId. Values are the DefIds used by
                // the current definition. For example, DefId 50 under ViewUsageParameters becomes
                // 1002.
                var replaceDefIds = new Dictionary<Tuple<string, int>, int>
                {
                    { Tuple.Create("SelbeLia.View.ViewUsageParameters", 1), 1001 },
                    { Tuple.Create("SelbeLia.View.ViewUsageParameters", 50), 1002 },
                    { Tuple.Create("SelbeLia.View.ViewUsageParameters", 51), 1003 },
                    { Tuple.Create("SelbeLia.View.ViewUsageParameters", 52), 1004 },
                    { Tuple.Create("SelbeLia.View.ViewUsageParameters", 53), 1005 },
                    { Tuple.Create("SelbeLia.View.ViewUsageParameters", 54), 1006 },
                    { Tuple.Create("SelbeLia.View.ViewUsageParameters", 55), 1007 },
                    { Tuple.Create("SelbeLia.View.ViewUsageParameters", 56), 1008 },
                    { Tuple.Create("SelbeLia.View.ViewUsageParameters", 9), 1009 },
                    { Tuple.Create("SelbeLia.View.ViewUsageParameters", 10), 1010 },
                    { Tuple.Create("SelbeLia.View.ViewUsageParameters", 11), 1011 } 
                };

                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    if (item.ItemType.TypeName == "SelbeLia.PanelHMI.LibraryIncludedLibraries" || item.ItemType.TypeName == "SelbeLia.HMI.LibraryIncludedLibraries")
                    {
                        // Both included-library node types must have DefId 100. A panel library
                        // root must hold the PanelHMI variant.
                        const int defId = 100;
                        if (item.ManagementService.DefId != defId)
                        {
                            TimedTrace.WriteTimed("!!!Восстановление DefId ({0} -> {1}) по RefName ({2}) у {3}",
                                item.ManagementService.DefId, defId, item.RefName, item.FullNameWithIdType);
                            item.ManagementService.DefId = defId;
                        }
                        if (item.ItemType.TypeName == "SelbeLia.HMI.LibraryIncludedLibraries" && item.Parent.ItemType.TypeName == "SelbeLia.PanelHMI.LibraryRoot")
                        {
                            item.ChangeItemType(TypesManager.Instance.GetItemType("SelbeLia.PanelHMI.LibraryIncludedLibraries"));
                        }
                    }
                    int newDefId;
                    if (item.Parent != null && replaceDefIds.TryGetValue(Tuple.Create(item.Parent.TypeBase.TypeName, item.ManagementService.DefId), out newDefId))
                    {
                        TimedTrace.WriteTimed("!!!Восстановление DefId ({0} -> {1}) по replaceDefIds {2}",
                            item.ManagementService.DefId, newDefId, item.FullNameWithIdType);
                        item.ManagementService.DefId = newDefId;
                    }

                    var position = item.ManagementService.ItemPosition;
                    var def = position.ItemDef;
                    if (def != null && def.ChildItems != null)
                    {
                        // Child definitions give a RefName→DefId map. Children with a matching
                        // RefName but the wrong DefId get it restored. Definitions without a
                        // RefName or with DefId 0 are skipped.
                        foreach (ChildItemDef childItemDef in def.ChildItems)
                        {
                            int defId = childItemDef.DefId;
                            string refName = childItemDef.RefName;
                            if (string.IsNullOrEmpty(refName))
                                continue;
                            if (defId == 0)
                                continue;
                            List<ItemInstance> listIdRefNameDef = item.OrderedChilds.Where(instance => instance.FindPropertyValue(CommonProperties.RefName, (string)null) == refName).ToList();
                            foreach (ItemInstance itrnd in listIdRefNameDef)
                            {
                                if (itrnd.ManagementService.DefId != defId)
                                {
                                    TimedTrace.WriteTimed("!!!Восстановление DefId ({0} -> {1}) по RefName ({2}) у {3}",
                                        itrnd.ManagementService.DefId, defId, refName, itrnd.FullNameWithIdType);
                                    itrnd.ManagementService.DefId = defId;
                                }
                            }
                        }
                    }
                    int itemDefId = item.FindPropertyValue(CommonProperties.DefId, 0);
                    itemDefId = CheckItemTypeInDef(itemDefId, def, item);

                    if (item.ItemType.TypeName == "SelbeLia.View.Param")
                    {
                        var refName = item.FindPropertyValue(CommonProperties.RefName, (string)null);
                        var parentPosition = item.Parent.ManagementService.ItemPositionForChildItems;
                        if (refName != null && parentPosition.ItemDef != null && parentPosition.ItemDef.ChildItems != null && refName != "ReferenceParameter")
                        {
                            var defByRefName = parentPosition.ItemDef.ChildItems.FirstOrDefault(itemDef => itemDef.RefName == refName);

                            // There is no definition by RefName, but the item has a DefId. The
                            // DefId is dropped and the RefName is kept.
                            if (defByRefName == null && itemDefId != 0)
                            {
                                // id найти нельзя, а в RefName указано нечто иное - сбрасываем всё и оставляем как есть
                                item.ResetProperty(CommonProperties.DefId);
                            }
                            else if (defByRefName != null && defByRefName.DefId != 0)
                            {
                                // id можно найти, а RefName тоже указан - сбрасываем RefName и назначаем верный id
                                item.ResetProperty(CommonProperties.RefName);
                                if (defByRefName.DefId != itemDefId)
                                {
                                    item.SetProperty(CommonProperties.DefId, defByRefName.DefId);
                                }
                            }

                        }
                    }
                    // The position is read again because the DefId may have changed above.
                    position = item.ManagementService.ItemPosition;
                    def = position.ItemDef;

                    // Empty children of a definition that forbids user objects, and that are not
                    // controlled by the parent, are deleted. Return skips the rest of the work for
                    // them.
                    if (!item.DeletingItem && item.Childs.Count == 0 && def != null && def.Rules.HasFlag(ItemsRules.NoAllowEditUserObjects) && !def.ControlledByParent)
                    {
                         item.ManagementService.Delete();
                         return;
                    }

                    if(def != null && def.AllowToRequestPropValues && def.Properties != null)
                    {
                        foreach (PropertyDef pDef in def.Properties)
                        {
                            object itemValue = item.FindPropertyValue(pDef.PropertyType);
                            // A property stored with exactly the definition's value is reset to
                            // fall back on inheritance. The trace notes where the inherited
                            // default is different.
                            if (itemValue != null && Object.Equals(itemValue, pDef.Value))
                            {
                                // сброс свойства для системных параметров
                                ItemInstance ownerInstance = null;
                                object[] path = null;
                                int position3;
                                object defVal = item.GetDefaultPropertyValue(pDef.PropertyType, ref ownerInstance, ref path, out position3);
                                if (!Object.Equals(itemValue, defVal))
                                {
                                    TimedTrace.WriteTimed("Сброс переопределения {0}@{1} {2}->{3}",
                                        item.FullNameWithIdType, pDef.PropertyType.TypeName, itemValue, defVal);
                                }
                                item.ResetProperty(pDef.PropertyType);
                            }
                        }
                    }
                }, true, true);
            }
        }
    }
}
