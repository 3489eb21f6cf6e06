/*
 * Version-conversion steps that prune and restore view parameters and rename protocol adapters
 * across a project's item trees. DeleteRedundantElements1_46 walks a tree bottom-up. Under each
 * view usage that points to a view type, it deletes a local parameter copy when the copy matches
 * its global counterpart by value string and child structure and has no links beyond ownership and
 * typing. Update1_47 drives that pass over libraries, ObjectRoot and SystemRoot with nested
 * progress, and separately re-adds missing parameters under view declaration usages. The adapter
 * helper walks each library, refreshes it at most once, and rewrites matching InstanceTypeName
 * values on protocol items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.DbStore.Services.Item.Library;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;
using AlvaVio.Library.Extensions;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.View.Common;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;

namespace SelbeLia.Controllers.Services.Project.VersionConverter
{
    public class Update1_46_OptimizeControls
    {
        /// <summary>
        /// Runs the 1.46 cleanup only for the three listed SelbeLia project types, and only when
        /// both ObjectRoot and SystemRoot exist; any other project is left untouched.
        /// </summary>
        public static void DeleteRedundantElements(ProjectInstance projectInstance)
        {
            if (!projectInstance.ProjectType.Is(TypesManager.Instance.GetProjectType("SelbeLia.Project.Base"))
                && !projectInstance.ProjectType.Is(TypesManager.Instance.GetProjectType("SelbeLia.GeneralProject"))
                && !projectInstance.ProjectType.Is(TypesManager.Instance.GetProjectType("SelbeLia.Project.HMI")))
            {
                return;
            }

            ItemInstance objectRootInProj = projectInstance.RootItem.FindChildByRefName("ObjectRoot") as ItemInstance;
            ItemInstance systemRootInProj = projectInstance.RootItem.FindChildByRefName("SystemRoot") as ItemInstance;

            if (objectRootInProj == null || systemRootInProj == null)
            {
                return;
            }

            // k counts the view usages visited and is passed by ref, so both root passes add to
            // one total.
            int k = 0;

            DeleteRedundantElements1_46(objectRootInProj, 0, ref k);
            DeleteRedundantElements1_46(systemRootInProj, 0, ref k);


        }

        /// <summary>
        /// Recursive pass: items other than view usages are only descended into, while a view usage
        /// ends the descent and has its local parameter copies pruned. treeCount is only forwarded
        /// to the recursive calls, and progress advances by one tick per view usage.
        /// </summary>
        public static void DeleteRedundantElements1_46(ItemInstance itemInstance, int treeCount, ref int k, ILongOperation longOperation = null)
        {
            // A stub stands in when no progress operation is given, so Tick can be called without
            // a null check.
            longOperation = longOperation ?? LongOperationStub.Create();

            string itemInstanceItemTypeName = itemInstance.ItemType.TypeName;
            LibraryReferenceService refService = itemInstance.GetService<LibraryReferenceService>();

            // An item with RefName MainLibrary ends the walk, so nothing beneath it is pruned.
            if (itemInstance.RefName == "MainLibrary")
            {
                return;
            }

            if (itemInstance.ItemType.Is(ViewTypes.ViewUsage))
            {
                k++;
                longOperation.Tick(1);

                // Only usages whose first Reference target is a view type have global items to
                // compare against.
                if (!IsOutcomeFromViewType(itemInstance))
                {
                    return;
                }

                ItemPropertiesSetService itemPropertiesSetService = itemInstance.GetService<ItemPropertiesSetService>();
                if (itemPropertiesSetService == null)
                {
                    return;
                }

                List<PropertyItemsGroup> groups = itemPropertiesSetService.Config.CombinedPropertyItemsGroups;

                foreach (PropertyItemsGroup group in groups)
                {
                    // Groups without a local path have no local copies to prune.
                    if (group.LocalPath != null)
                    {
                        // Path yields the global items and LocalPath the root holding this usage's
                        // local copies; a local item is matched to a global one by RefName.
                        IEnumerable<ItemInstance> globalItems = group.Path.FindMultiple(itemInstance);
                        ItemInstance localRootItem = group.LocalPath.FindOne(itemInstance);

                        if (localRootItem != null)
                        {
                            //обход снизу вверх
                            List<ItemInstance> localItems = localRootItem.OrderedChilds.ToList();
                            // Sorting by descending SiblingIndex visits the last sibling first;
                            // for example, indexes 0, 1, 2 are visited as 2, 1, 0.
                            localItems.Sort((item1, item2) => { return item2.SiblingIndex - item1.SiblingIndex; });

                            foreach (ItemInstance localItem in localItems)
                            {
                                ItemInstance gItem = globalItems.FirstOrDefault(x => x.RefName == localItem.RefName);
                                // A local item with links other than Own or HasType is kept,
                                // because something else refers to it.
                                if (gItem != null && !HasSignificantLinks(localItem))
                                {
                                    var itemPosition = localItem.ManagementService.ItemPosition;

                                    // Items whose definition sets MinCount are kept even when they
                                    // equal the global value.
                                    if (itemPosition.ItemDef != null && itemPosition.ItemDef.MinCount != null)
                                    {
                                        continue;
                                    }

                                    ValueTypeService localValueTypeService = localItem.GetService<ValueTypeService>();

                                    if (localValueTypeService != null)
                                    {
                                        //сравнение строковых значений тоже включает в себя сравнение типов параметров, таких как строки с кавычками и без них
                                        string localStringValue = localValueTypeService.GetValueString();
                                        ValueTypeService globalValueTypeService = gItem.GetService<ValueTypeService>();

                                        if (globalValueTypeService != null)
                                        {
                                            // An array-valued global is never compared, so its
                                            // local copy stays.
                                            if (!globalValueTypeService.IsArray)
                                            {
                                                string globalStringValue = globalValueTypeService.GetValueString();

                                                //удаляем, если строковые представления значений одинаковы и дочерние элементы безопасно оптимизировать
                                                if (localStringValue == globalStringValue
                                                    && CanOptimizeParameterWithChilds1_46(localItem, gItem))
                                                {
                                                    // For example, local "10" and global "10" with no
                                                    // children on either side leads to deletion, while
                                                    // local "10" with one child against a childless
                                                    // global is kept.
                                                    localItem.ManagementService.Delete(false, null, false, NotifyItemEventFlags.None);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // localItems is still the list built before the loop above; it is
                            // filtered case-insensitively for RefName ResourceRef.
                            ItemInstance[] resources = localItems.Where(x => x.RefName.ToUpper() == "ResourceRef".ToUpper()).ToArray();

                            // With two or more ResourceRef entries, each one lacking a DefId value
                            // is deleted; a single entry is left untouched.
                            if (resources.Length > 1)
                            {
                                foreach (ItemInstance resource in resources)
                                {
                                    if (resource.GetPropertyValue(CommonProperties.DefId) == null)
                                        resource.ManagementService.Delete(false, null, false, NotifyItemEventFlags.None);
                                }
                            }
                        }
                    }


                }


            }
            else
            {
                //обход снизу вверх, т.к. в вормате 1.2 ссылки могут быть родители->дети, а не наоборот
                //это нужно для точного определения того, можно ли удалить параметр

                IEnumerable<ItemInstance> childs = itemInstance.OrderedChilds.AsEnumerable().Reverse();

                // Every child is recursed into with the same counter and progress operation.
                foreach (ItemInstance child in childs)
                {
                    DeleteRedundantElements1_46(child, treeCount, ref k, longOperation);
                }
            }
        }

        /// <summary>
        /// Recursive structural check. It returns true when both items are leaves, or when they
        /// have equal child counts and every child of the global item has a local child with the
        /// same RefName that has a non-array, equal value string, no significant links on either
        /// side, and children that pass the same check. Example: local {A=1,B=2} against global
        /// {A=1,B=2} gives true; global {A=1,B=3} gives false at B.
        /// </summary>
        private static bool CanOptimizeParameterWithChilds1_46(ItemInstance localItem, ItemInstance item)
        {
            if (!localItem.HasChilds && !item.HasChilds)
            {
                return true;
            }
            // Exactly one side having children means the structures differ.
            if (localItem.HasChilds && !item.HasChilds
                || !localItem.HasChilds && item.HasChilds)
            {
                return false;
            }

            List<ItemInstance> localChilds = localItem.Childs;
            List<ItemInstance> childs = item.Childs;

            // Equal counts plus a RefName match for every global child leave no local child
            // unchecked, as long as RefNames are unique among siblings.
            if (localChilds.Count != childs.Count)
            {
                return false;
            }

            foreach (ItemInstance child in childs)
            {
                ItemInstance localChild = localChilds.FirstOrDefault(x => x.RefName == child.RefName);
                if (localChild == null)
                {
                    return false;
                }

                ValueTypeService localChildValueTypeService = localChild.GetService<ValueTypeService>();
                if (localChildValueTypeService == null)
                {
                    return false;
                }

                string localChildValue = localChildValueTypeService.GetValueString();

                ValueTypeService childValueTypeService = child.GetService<ValueTypeService>();

                if (childValueTypeService == null)
                {
                    return false;
                }

                if (childValueTypeService.IsArray)
                {
                    return false;
                }

                string childValue = childValueTypeService.GetValueString();

                if (localChildValue != childValue)
                {
                    return false;
                }

                if (HasSignificantLinks(child))
                {
                    return false;
                }

                if (HasSignificantLinks(localChild))
                {
                    return false;
                }

                bool b = CanOptimizeParameterWithChilds1_46(localChild, child);
                if (!b)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Ownership and type links are ignored; any other link type makes the parameter
        /// significant.
        /// </summary>
        private static bool HasSignificantLinks(ItemInstance parameter)
        {
            int cnt = parameter.Links.Where(x => !x.LinkType.Is(CommonLinks.Own) && !x.LinkType.Is(CommonLinks.HasType)).Count();
            return cnt > 0;
        }

        /// <summary>
        /// Checks only the first item the Reference link leads to; a null or empty result counts as
        /// false.
        /// </summary>
        private static bool IsOutcomeFromViewType(ItemInstance viewUsage)
        {
            List<ItemInstance> viewUsageOutcomeItems = viewUsage.FollowLink(CommonLinks.Reference);

            if (viewUsageOutcomeItems == null)
            {
                return false;
            }

            ItemInstance item = viewUsageOutcomeItems.FirstOrDefault();

            if (item == null)
            {
                return false;
            }

            //В случае пустой ссылки ViewUsage(0, "Интерфейс оператора") тип будет не ViewType, а LibraryRooot
            if (item.ItemType.Is(ViewTypes.ViewType))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Callers treat a null result as the item having no Parameters node.
        /// </summary>
        public static ItemInstance GetParametersNode(ItemInstance itemInstance)
        {
            ItemInstance parametersNode = itemInstance.FindChildByRefName("Parameters");
            return parametersNode;
        }
    }

    public class Update1_47
    {
        /// <summary>
        /// A library project is pruned as a whole. Any other project is pruned per library, then
        /// ObjectRoot, then SystemRoot, each under its own nested progress step sized by treeCount.
        /// </summary>
        public static void OptimizeLibsControls(ProjectInstance projectInstance, int treeCount, ILongOperation longOperation)
        {
            int k = 0;

            if (!projectInstance.ProjectType.Is(TypesManager.Instance.GetProjectType("BaseLibraryProject")))
            {
                ItemInstance objectRootInProj = projectInstance.RootItem.FindChildByRefName("ObjectRoot") as ItemInstance;
                ItemInstance systemRootInProj = projectInstance.RootItem.FindChildByRefName("SystemRoot") as ItemInstance;
                ItemInstance libraryRootInProj = projectInstance.RootItem.FindChildByRefName("LibraryRoot") as ItemInstance;

                int cnt = 0;

                // Counts one step per library child minus one for the MainLibrary entry skipped
                // below, plus one per existing root. Example: a LibraryRoot holding MainLibrary
                // and two more libraries, with both roots present, gives cnt = 2 + 1 + 1 = 4 and
                // labels 1/4 through 4/4.
                if (libraryRootInProj != null && libraryRootInProj.Childs.Count > 0) cnt += libraryRootInProj.Childs.Count - 1;
                if (objectRootInProj != null)
                {
                    cnt++;
                }
                if (systemRootInProj != null)
                {
                    cnt++;
                }

                using (ILongOperation lo = LongOperationsHelper.StartNestedOrStub(longOperation, cnt))
                {
                    int localK = 0;

                    if (libraryRootInProj != null)
                    {
                        foreach (ItemInstance itemLib in libraryRootInProj.Childs)
                        {
                            // MainLibrary is skipped here as well as inside the recursive pass.
                            if (itemLib.RefName != "MainLibrary")
                            {
                                localK++;
                                using (ILongOperation lo1 = LongOperationsHelper.StartNestedOrStub(lo, $"корневой элемент {localK}/{cnt}", treeCount, false))
                                {
                                    Update1_46_OptimizeControls.DeleteRedundantElements1_46(itemLib, treeCount, ref k, lo1);
                                }
                            }
                        }
                    }

                    if (objectRootInProj != null)
                    {
                        // The object and system roots take the step numbers after the libraries,
                        // localK + 1 and localK + 2.
                        using (ILongOperation lo1 = LongOperationsHelper.StartNestedOrStub(lo, $"корневой элемент {localK + 1}/{cnt}", treeCount, false))
                        {
                            Update1_46_OptimizeControls.DeleteRedundantElements1_46(objectRootInProj, treeCount, ref k, lo1);
                        }
                    }

                    if (systemRootInProj != null)
                    {
                        using (ILongOperation lo1 = LongOperationsHelper.StartNestedOrStub(lo, $"корневой элемент {localK + 2}/{cnt}", treeCount, false))
                        {
                            Update1_46_OptimizeControls.DeleteRedundantElements1_46(systemRootInProj, treeCount, ref k, lo1);
                        }
                    }
                }
            }
            else
            {
                // A base library project is walked from its root item with the caller's operation;
                // any MainLibrary item is still skipped inside the recursion.
                Update1_46_OptimizeControls.DeleteRedundantElements1_46(projectInstance.RootItem, treeCount, ref k, longOperation);
            }
        }


        /// <summary>
        /// Restores deleted optimized elements in ObjectRoot and SystemRoot items.
        /// Optimized non-view types are:
        /// 1 ViewDeclarationUsage under all view declarations
        /// 2 ViewDeclarationInObject under all view declarations
        /// </summary>
        public static void RestoreOptimizedNonViewTypes(ProjectInstance projectInstance, ILongOperation longOperation)
        {
            ItemInstance objectRootInProj = projectInstance.RootItem.FindChildByRefName("ObjectRoot") as ItemInstance;
            ItemInstance systemRootInProj = projectInstance.RootItem.FindChildByRefName("SystemRoot") as ItemInstance;
            // Both roots must exist; otherwise nothing is restored.
            if (objectRootInProj == null || systemRootInProj == null)
            {
                return;
            }

            // Two-step progress: the text names step 1 before the first root, and Tick advances to
            // step 2 before the second.
            using (ILongOperation lo = LongOperationsHelper.StartNestedOrStub(longOperation, 2))
            {
                lo.DisplayText("шаг 1/2");
                RestoreElements1_47(objectRootInProj);

                lo.Tick("шаг 2/2");
                RestoreElements1_47(systemRootInProj);

                lo.Tick(1);
            }

        }

        /// <summary>
        /// Optimized non-view types are:
        /// 1 ViewDeclarationUsage under all view declarations
        /// 2 ViewDeclarationInObject under all view declarations
        /// </summary>
        private static void RestoreElements1_47(ItemInstance itemInstance)
        {
            string itemInstanceItemTypeName = itemInstance.ItemType.TypeName;
            LibraryReferenceService refService = itemInstance.GetService<LibraryReferenceService>();

            // A view declaration usage or declaration-in-object ends the descent. For each
            // Reference target that has a Parameters node, every local parameter whose RefName is
            // missing there is passed, together with that node, to
            // ConditionalDescriptor.GetOrCreateLocalItem.
            if (itemInstance.ItemType.Is(ViewTypes.ViewDeclarationUsage) || itemInstance.ItemType.Is(ViewTypes.ViewDeclarationInObject))
            {
                // Only forward Reference links are followed; a null result means there is nothing
                // to restore.
                List<ItemInstance> outcomeItems = itemInstance.FollowLink(CommonLinks.Reference, LinkDirection.Forward);
                if (outcomeItems == null)
                {
                    return;
                }

                ItemInstance parametersNodeLocal = GetParametersNode(itemInstance);
                // Without a local Parameters node there are no parameters to carry over.
                if (parametersNodeLocal == null)
                {
                    return;
                }
                ItemInstance[] childs = parametersNodeLocal.Childs.ToSomeArray();

                foreach (ItemInstance outcomeItem in outcomeItems)
                {
                    ItemInstance parametersNode = GetParametersNode(outcomeItem);

                    if (parametersNode == null)
                    {
                        continue;
                    }
                    ItemInstance[] originalDeclarationParameters = parametersNode.Childs.ToSomeArray();

                    foreach (ItemInstance parameterLocal in childs)
                    {
                        ItemInstance parameterLocalGlobal = originalDeclarationParameters.FirstOrDefault(x => x.RefName == parameterLocal.RefName);

                        if (parameterLocalGlobal == null)
                        {
                            ConditionalDescriptor.GetOrCreateLocalItem(parametersNode, parameterLocal);
                        }
                    }

                }
            }
            else
            {
                // Subtrees under a library reference that cannot save changes are skipped.
                if ((refService != null) && (refService.CanSaveChanges == false))
                {
                    return;
                }

                ItemInstance[] childs = itemInstance.Childs.ToSomeArray();
                foreach (ItemInstance item in childs)
                {
                    RestoreElements1_47(item);
                }
            }
        }

        private static ItemInstance GetParametersNode(ItemInstance itemInstance)
        {
            ItemInstance parametersNode = itemInstance.FindChildByRefName("Parameters");
            return parametersNode;
        }

    }

    public class Update1____ChangeAdapterNames_Helper
    {
        /// <summary>
        /// Rewrites old adapter type names to new ones on protocol items inside each referenced
        /// library. Nothing happens when there is no LibraryRoot or when the project itself is of
        /// the library store type.
        /// </summary>
        public static void Update(ProjectInstance projectInstance, ILongOperation longOperation, params Tuple<string, string>[] adapterNamesOldNewPairs)
        {
            ItemInstance libraryRootInProj = projectInstance.RootItem.FindChildByRefName("LibraryRoot") as ItemInstance;

            if (libraryRootInProj == null || projectInstance.ProjectType.TypeName == StoreProj.LibraryStore.ProjectType.TypeName)
            {
                return;
            }

            // не проходимся по элементам собственной (заполненной) инфобазы, т.к. они не будут портиться при конвертации версий и смены имен адаптеров
            // а также в связи с тем, что у системных библиотек существуют нюансы в конвертации версии: коллизии имен, тоталдобтек    

            int cnt = libraryRootInProj.OrderedChilds.Count;
            // One nested step per library child; each library starts with its own refresh flag.
            using (ILongOperation inner = longOperation.StartNestedLongOperation(cnt))
            {
                foreach (ItemInstance item in libraryRootInProj.OrderedChilds)
                {

                    bool libRefreshed = false;
                    // library stays the top-level library item for the whole recursive walk, so
                    // any refresh targets it rather than the nested protocol item.
                    ItemInstance library = item;
                    UpdateOne(item, ref library, ref libRefreshed, inner, adapterNamesOldNewPairs);
                }

                inner.Tick(1);
            }

        }

        /// <summary>
        /// Recursive worker: protocol items that reference a protocol type are renamed, other items
        /// are descended into in reverse child order, and read-only library references are skipped.
        /// </summary>
        private static void UpdateOne(ItemInstance item, ref ItemInstance lib, ref bool isLibRefreshed, ILongOperation lo, params Tuple<string, string>[] adapterNamesOldNewPairs)
        {
            string itemInstanceItemTypeName = item.ItemType.TypeName;
            LibraryReferenceService refService = item.GetService<LibraryReferenceService>();


            if (item.ItemType.Is(TypesManager.Instance.GetType(TypeKind.Item, "SelbeLia.System.Protocol")))
            {
                // A protocol item whose first Reference target is not a protocol type is left as
                // is.
                if (!IsOutcomeFromProtocol(item))
                {
                    return;
                }

                // Pairs are applied in order and the property is re-read each time, so with pairs
                // (A,B) then (B,C) a value A ends as C.
                foreach (Tuple<string, string> pair in adapterNamesOldNewPairs)
                {
                    if (item.GetPropertyValue(CommonProperties.InstanceTypeName).ToString() == pair.Item1)
                    {
                        // The flag is set before the refresh, so a library is refreshed at most
                        // once per Update call even if the refresh fails.
                        if (!isLibRefreshed)
                        {
                            isLibRefreshed = true;
                            RefreshLibIfNeeded(lib, lo);
                        }

                        item.SetProperty(CommonProperties.InstanceTypeName, pair.Item2);
                    }
                }
            }
            else
            {
                if ((refService != null) && (refService.CanSaveChanges == false))
                {
                    return;
                }

                IEnumerable<ItemInstance> childs = item.OrderedChilds.AsEnumerable().Reverse();
                foreach (ItemInstance child in childs)
                {
                    // lib and the flag pass by ref into the recursion, so a refresh done deep in
                    // the tree is seen by later siblings.
                    UpdateOne(child, ref lib, ref isLibRefreshed, lo, adapterNamesOldNewPairs);
                }
            }
        }

        /// <summary>
        /// Returns true only when the first Reference target is of the protocol type item type.
        /// </summary>
        private static bool IsOutcomeFromProtocol(ItemInstance possiblyProtocol)
        {
            List<ItemInstance> viewUsageOutcomeItems = possiblyProtocol.FollowLink(CommonLinks.Reference);

            if (viewUsageOutcomeItems == null)
            {
                return false;
            }

            ItemInstance item = viewUsageOutcomeItems.FirstOrDefault();

            if (item == null)
            {
                return false;
            }

            if (item.ItemType.Is(TypesManager.Instance.GetType(TypeKind.Item, "SelbeLia.System.ProtocolType")))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false when the library has no reference service or the refresh throws, null when
        /// NeedRefresh reports nothing to do, and true after a refresh; the exception is not
        /// rethrown.
        /// </summary>
        private static bool? RefreshLibIfNeeded(ItemInstance lib, ILongOperation longOperation)
        {
            LibraryReferenceService refService = lib.GetService<LibraryReferenceService>();

            if (refService == null)
            {
                return false;
            }

            string vers;
            if (!refService.NeedRefresh(out vers))
            {
                return null;
            }

            try
            {
                using (ILongOperation inner2 = LongOperationsHelper.StartNestedOrStub(longOperation, 1))
                {
                    // The refresh gets its own single-step nested operation under the caller's
                    // progress.
                    refService.RefreshLibrary(false, inner2);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
