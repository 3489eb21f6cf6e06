/*
 * Migrates an opened project to newer data-model versions: it fixes item types and names, rewires
 * links, moves nodes and rewrites stored values. DoGenericUpdate runs the generic pass: it loads
 * every item, then checks each one's DefId and read-only RefName against the child definition that
 * places it. Each public UpdateN_M method is one self-contained conversion step. Most steps first
 * call RequestAllItems so children and properties are loaded, and many collect their targets
 * during a tree walk and change them only after the walk ends. Progress reporting goes through
 * StepsLongOperation, which returns a stub when the UI is disabled, and the lazily computed
 * view-usage count in _treeCount sizes the tree-wide progress bars.
 * ProjectInstanceOnProjectChecking adds a project check that reports, and can correct, variables
 * whose type is a function.
 */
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
    [ServiceDefinition(typeof(SelbeLiaProjectVersionConverterServiceConfig), LoadOrder = 20)]
    [DisplayName("Сервис конвертации проекта в новые версии")]
    public partial class SelbeLiaProjectVersionConverterService : ProjectVersionConverterService
    {
        /// <summary>
        /// Whitelist of type changes that CheckItemTypeInDef may apply, each written as
        /// "currentType$definitionType". Direction matters: "Item$SelbeLia.Tasks" lets an item of
        /// type Item become SelbeLia.Tasks, but not the reverse. Some pairs appear in both
        /// directions, such as View.Param and View.UsageParam, so that change is allowed either
        /// way. Any mismatch between an item's type and its definition's type that is not listed
        /// here resets the item's DefId instead of changing its type.
        /// </summary>
        static readonly HashSet<string> AllowedTypeReplaces = new HashSet<string>()
        {
            "Item$SelbeLia.Tasks",
            "SelbeLia.Program.FunctionBlocks$SelbeLia.Library.StandartFB",
            "SelbeLia.Program.Functions$SelbeLia.Library.StandartFunctions",
            "SelbeLia.View.UsageParam$SelbeLia.View.Param",
            "SelbeLia.View.Elements$SelbeLia.View.UsageElements",
            "SelbeLia.View.Connections$SelbeLia.View.UsageConnections",
            "SelbeLia.View.Triggers$SelbeLia.View.UsageTriggers",
            "SelbeLia.Resources$SelbeLia.Controller.Resources",
            "SelbeLia.RowStyle.Param$SelbeLia.RowStyle.Param.NonConvertable",
            "Item$SelbeLia.RowStyle.Param.NonConvertable",
            "SelbeLia.View.Param$SelbeLia.View.InterpolationPoint.Param",
            "SelbeLia.View.Param$SelbeLia.View.UsageParam",
            "SelbeLia.View.Param$SelbeLia.Event.Param",
            "SelbeLia.Program.Programs$SelbeLia.Program.ControllerPrograms",
            "SelbeLia.View.ViewUsageParameters$SelbeLia.View.PanelViewUsageParameters",
            "SelbeLia.Program.POUDeclarationNode$SelbeLia.Program.POUSFCDeclarationNode",
        };
        /// <summary>
        /// Number of items whose type is, or derives from, ViewUsage, excluding those whose
        /// FullRefName contains "Libraries/HMI". It is used as the step count for tree-wide
        /// progress. Lazy means the walk happens once, on first use of Value, and the number is
        /// then fixed for this service instance even if later steps add or delete view usages.
        /// </summary>
        Lazy<int> _treeCount;

        /// <summary>
        /// The constructor only prepares the lazy counter; ProjectInstance is read inside the
        /// lambda when Value is first requested, so the service can be built before a project is
        /// attached.
        /// </summary>
        public SelbeLiaProjectVersionConverterService()
        {
            // The count is taken over GetAllItems at the moment of first use, so it reflects
            // whatever items are loaded then.
            _treeCount = new Lazy<int>(() =>
                ProjectInstance.GetAllItems().Count(item => item.ItemType.Is(ViewTypes.ViewUsage.TypeName) && !item.FullRefName.Contains("Libraries/HMI")));
        }

        /// <summary>
        /// Runs the base generic update first, then loads every item and checks each descendant of
        /// the root against the ChildItemDef that positions it: a type mismatch either changes the
        /// item's type or drops its DefId, and a stored RefName is cleared where the definition
        /// marks RefName read-only.
        /// </summary>
        protected override void DoGenericUpdate()
        {
            // The base pass runs before this one, so these checks see the items as the base class
            // left them.
            base.DoGenericUpdate();
            // Залить все свойства и потомков дочерних элементов
            ProjectInstance.RequestAllItems();
            // Восстановление стандартных свойств, особенно RefName
            foreach (ItemInstance item in ProjectInstance.RootItem.GetAllChilds())
            {
                // The definition comes from the item's position in its parent and can be null for
                // items that no definition places.
                ChildItemDef def = item.ManagementService.ItemPosition.ItemDef;

                // Items without a DefId property read as 0, and CheckItemTypeInDef treats 0 as "no
                // definition match", so such items are left alone.
                int itemDefId = item.FindPropertyValue(CommonProperties.DefId, 0);
                // Called for its side effects: it may change the item's type or reset its DefId.
                // The RefName check below still uses the definition's own DefId and RefName.
                itemDefId = CheckItemTypeInDef(itemDefId, def, item);

                // Only items whose definition has a positive DefId and a non-null RefName take
                // part in the RefName reset.
                if (def != null && def.DefId > 0 && def.RefName != null)
                {
                    // Null means the item has no RefName of its own, and then there is nothing to
                    // clear.
                    var RefName = item.FindPropertyValue(CommonProperties.RefName, (string)null);
                    if (RefName != null)
                    {
                        // The read-only flag is taken from the definition's property description,
                        // not from the item.
                        PropertyDef pRead = def.FindProperty(CommonProperties.RefName);
                        // Comparing with "== true" also covers a ReadOnly that is false. The reset
                        // happens only when the definition forbids editing RefName.
                        if (pRead != null && pRead.ReadOnly == true)
                        {
                            // Both branches clear the value; they differ only in the trace text.
                            // For example, an item stored as "Foo" under a definition named "Bar"
                            // is logged as "Foo -> Bar" with the "!!!" marker, while "Bar" under
                            // "Bar" gets the plain message.
                            if (RefName == def.RefName)
                            {
                                TimedTrace.WriteTimed("Reset RefName DefId {0} ({1}) у {2}", def.DefId, RefName, item.FullNameWithIdType);
                            }
                            else
                            {
                                TimedTrace.WriteTimed("!!!Reset ChangeRefName DefId {0} ({1} -> {2}) у {3}", def.DefId, RefName, def.RefName, item.FullNameWithIdType);
                            }
                            // Clears the item's own RefName value without the checks SetProperty
                            // would apply.
                            item.SetPropertyInternal(CommonProperties.RefName, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the DefId to keep. All of these must hold for any action: the DefId is non-zero,
        /// a definition with a type exists, that type differs from the item's type, and the
        /// definition's DefId equals the item's. Whitelisted type pairs are converted in place and
        /// the DefId is kept; any other pair loses its DefId, and 0 is returned.
        /// </summary>
        static int CheckItemTypeInDef(int defId, ChildItemDef def, ItemInstance item)
        {
            if (defId != 0 && def != null && def.ItemType != null && def.ItemType != item.ItemType && def.DefId == defId)
            {
                // Key in the same "current$definition" form as AllowedTypeReplaces. An item of
                // type SelbeLia.View.Param under a definition of type SelbeLia.Event.Param gives
                // "SelbeLia.View.Param$SelbeLia.Event.Param", which is listed, so the type is
                // changed.
                string typesName = item.ItemType.TypeName + "$" + def.ItemType.TypeName;
                if (AllowedTypeReplaces.Contains(typesName))
                {
                    TimedTrace.WriteTimed("!!!ChangeItemType DefId {0} по типу ({1} -> {2}) у {3}", defId, item.ItemType.TypeName, def.ItemType.TypeName, item.FullNameWithIdType);
                    // Changes the type in place with NotifyItemEventFlags.None, so no item event
                    // notifications are requested during this change.
                    item.ChangeItemType(def.ItemType, true, false, null, NotifyItemEventFlags.None);
                }
                else
                {
                    TimedTrace.WriteTimed("!!!Сброс DefId {0} по типу (item {1}${2}) у {3}", defId, item.ItemType.TypeName, def.ItemType.TypeName, item.FullNameWithIdType);
                    // Removing the DefId detaches the item from the definition whose type it does
                    // not match; returning 0 tells the caller the match is gone.
                    item.ResetProperty(CommonProperties.DefId);
                    defId = 0;
                }
            }
            return defId;
        }


        /// <summary>
        /// Progress scope with a single step, used by most UpdateN_M methods inside a using block
        /// so it is disposed when the step ends, including on early return.
        /// </summary>
        ILongOperation OneStepLongOperation(string updateName)
        {
            return StepsLongOperation(updateName, 1);
        }

        /// <summary>
        /// Progress scope sized by _treeCount, which forces the lazy view-usage count to be
        /// computed on first call.
        /// </summary>
        ILongOperation TreeLongOperation(string updateName)
        {
            return StepsLongOperation(updateName, _treeCount.Value);
        }

        /// <summary>
        /// Creates the progress scope for a conversion step. Without an enabled UI it returns a
        /// stub, so conversions run headless without touching any progress window. Otherwise it
        /// nests under the operation already running for the UI service, or falls back to a stub if
        /// StartNestedOrStub decides so.
        /// </summary>
        ILongOperation StepsLongOperation(string updateName, int stepsCount)
        {
            IUIService uiService = ProjectInstance.GetService<IUIService>();
            // The IUIService is dereferenced directly, so a project that converts through this
            // path is expected to provide one.
            if (!uiService.EnableUI)
            {
                return LongOperationStub.Create();
            }

            ILongOperation parentLongOperation = LongOperationsHelper.GetCurrentLongOperation(uiService);
            ILongOperation result = LongOperationsHelper.StartNestedOrStub(parentLongOperation, updateName, stepsCount);
            return result;
        }

        /// <summary>
        /// Rewrites link kinds on program parameters. A forward WriteValue link param→X becomes
        /// ReadValue X→param, so the direction flips. A forward Reference link param→Y becomes
        /// ReadValue param→Y, so the direction is kept.
        /// </summary>
        public void Update1_2_ChangeWriteLink()
        {
            using (OneStepLongOperation("update 1.2"))
            {
                // Loads all items so the recursive GetAllChilds below sees the complete tree.
                ProjectInstance.RequestAllItems();
                foreach (var item in ProjectInstance.RootItem.GetAllChilds())
                {
                    if (item.ItemType.Is(SchemeTypes.ProgramParam))
                    {
                        // Snapshot with ToArray, because the loop deletes the very links
                        // FollowLink enumerates.
                        var itemsToWrite = item.FollowLink(SchemeLinks.WriteValue, LinkDirection.Forward).ToArray();
                        foreach (var itemToWrite in itemsToWrite)
                        {
                            // Delete before add, so a parameter never holds both the old and the
                            // new link kind at once.
                            ProjectInstance.DeleteLink(SchemeLinks.WriteValue, item, itemToWrite);
                            ProjectInstance.AddLink(SchemeLinks.ReadValue, itemToWrite, item);
                        }

                        // Same snapshot reason as for WriteValue. Here only the link kind changes,
                        // not its direction.
                        var itemsToRead = item.FollowLink(CommonLinks.Reference, LinkDirection.Forward).ToArray();
                        foreach (var itemToRead in itemsToRead)
                        {
                            ProjectInstance.DeleteLink(CommonLinks.Reference, item, itemToRead);
                            ProjectInstance.AddLink(SchemeLinks.ReadValue, item, itemToRead);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Brings the root, LibraryRoot and external library references to the types their current
        /// definitions expect. The root and LibraryRoot fixes apply only to projects that are
        /// neither general nor library projects; the library reference fix runs for every project
        /// type.
        /// </summary>
        public void Update1_3_ChangeLibraryRoot()
        {
            using (OneStepLongOperation("update 1.3"))
            {
                if (ProjectInstance.ProjectType != SelbeLiaTypes.GeneralProject &&
                    ProjectInstance.ProjectType != SelbeLiaTypes.LibraryProject)
                {
                    // The correct root type comes from the ProjectManagementService configuration
                    // registered for this project type.
                    var correctRootItemType = ProjectInstance.ProjectType.GetServiceConfig<ProjectManagementServiceConfig>(typeof(ProjectManagementService)).RootItemType;
                    if (ProjectInstance.RootItem.ItemType != correctRootItemType)
                    {
                        ProjectInstance.RootItem.ChangeItemType(correctRootItemType);
                    }

                    // Found by RefName "LibraryRoot"; its expected type is the one in the
                    // ChildItemDef that positions it under the root.
                    ItemInstance libraryRoot = ProjectInstance.RootItem.FindChildByRefName("LibraryRoot");
                    ItemType correctType = libraryRoot.ManagementService.ItemPosition.ItemDef.ItemType;
                    if (libraryRoot.ItemType != correctType)
                    {
                        libraryRoot.ChangeItemType(correctType);
                    }
                }

                // Looked up again because the block above runs only for some project types, and
                // ChangeItemType there may have replaced the item.
                ItemInstance libroot = ProjectInstance.RootItem.FindChildByRefName("LibraryRoot");
                // Maps a linked library's project type to the item type a reference to it should
                // have; a project type missing from this map means the reference cannot be kept.
                var includedLibraries = libroot.GetService<IIncludedLibrariesService>().LibraryProjectTypes;
                // Snapshot of LibraryRoot's owned children, since the loop may delete some of
                // them.
                foreach (var includedLibitem in libroot.GetLinksCollection(CommonLinks.Own, LinkDirection.Forward).ToArray())
                {
                    // Child updates stay locked while the item's type may change. The finally
                    // block unlocks them on every path, including the continue statements, because
                    // continue leaves the try through finally.
                    includedLibitem.LockUpdateChilds = true;
                    try
                    {
                        // Only plain external library references are converted; items of every
                        // other type are skipped, though they are still locked and unlocked.
                        if (includedLibitem.ItemType != SelbeLiaTypes.SelbeLiaExternalLibrary)
                            continue;

                        var service = includedLibitem.GetService<LibraryReferenceService>();
                        bool wentOutSideOfBorders;
                        // The out flag from FindStoreService is not used here; only the store it
                        // returns matters.
                        var linkedStore = service.FindStoreService(out wentOutSideOfBorders).StoreService;
                        // A reference whose store has no existing project is left unchanged.
                        if (linkedStore.IsProjectExists)
                        {
                            ProjectType linkedStoreProjectType = linkedStore.ProjectType;
                            // References to general projects keep their type. Any other project
                            // type must be in includedLibraries, or the reference is deleted.
                            if (linkedStoreProjectType != SelbeLiaTypes.GeneralProject)
                            {
                                ItemType newType;
                                if (!includedLibraries.TryGetValue(linkedStoreProjectType, out newType))
                                {
                                    includedLibitem.ManagementService.Delete();
                                    continue;
                                }
                                includedLibitem.ChangeItemType(newType);
                            }}
                    }
                    finally 
                    {
                        includedLibitem.LockUpdateChilds = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gives every connection a RefName built from its two ends, then repeats the program
        /// parameter link rewrite of Update1_2.
        /// </summary>
        public void Update1_4_SetConnectionRefNames()
        {
            using (OneStepLongOperation("update 1.4"))
            {
                ProjectInstance.RequestAllItems();
                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    // Matches SchemeTypes.Connection and its derived types, plus the view
                    // connection type, which is matched by exact name only.
                    if (!item.ItemType.Is(SchemeTypes.Connection) && item.ItemType.TypeName != "SelbeLia.View.Connection")
                        return;

                    // Read but not used in building the new name; the old RefName is simply
                    // overwritten.
                    var refName = (string)item.FindPropertyValue(CommonProperties.RefName);
                    ItemInstance inlink = item.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).FirstOrDefault();
                    ItemInstance outlink = item.FollowLink(SchemeLinks.OutLink, LinkDirection.Forward).FirstOrDefault();
                    // Paths of both ends are made relative to the connection's grandparent, which
                    // has to exist for this call to succeed.
                    ItemInstance pa = item.Parent.Parent;
                    // Format is "L" + in-end path + "$" + out-end path. For example, an in end at
                    // "Elements/Btn/Value" and an out end at "Params/X" give
                    // "LElements/Btn/Value$Params/X", which the next line turns into
                    // "LElements_Btn_Value$Params_X". A missing end leaves its segment empty, as
                    // in "L$Params_X".
                    string name = $"L{(inlink == null ? "" : pa.GetRelativePath(inlink, false))}${(outlink == null ? "" : pa.GetRelativePath(outlink, false))}";
                    name = name.Replace('/', '_');
                    // A connection with a missing end still gets its name; the trace only records
                    // it so it can be found later.
                    if (inlink == null || outlink == null)
                    {
                        TimedTrace.WriteTimed("Не задан один конец связи {0} ({1})", item.FullNameWithId, name);
                    }
                    // The name is set even when an end is missing, so such connections keep names
                    // like "L$...".
                    item.SetProperty(CommonProperties.RefName, name, false, false);
                    // апдейтим, чтобы дка тоже обновил
                    item.OnPropertyChanged();
                });

                // Second pass over the whole tree with the same link rewrite as Update1_2, now
                // through NavigateChilds instead of GetAllChilds.
                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    if (item.ItemType.Is(SchemeTypes.ProgramParam))
                    {
                        var itemsToWrite = item.FollowLink(SchemeLinks.WriteValue, LinkDirection.Forward).ToArray();
                        foreach (var itemToWrite in itemsToWrite)
                        {
                            ProjectInstance.DeleteLink(SchemeLinks.WriteValue, item, itemToWrite);
                            ProjectInstance.AddLink(SchemeLinks.ReadValue, itemToWrite, item);
                        }

                        var itemsToRead = item.FollowLink(CommonLinks.Reference, LinkDirection.Forward).ToArray();
                        foreach (var itemToRead in itemsToRead)
                        {
                            ProjectInstance.DeleteLink(CommonLinks.Reference, item, itemToRead);
                            ProjectInstance.AddLink(SchemeLinks.ReadValue, item, itemToRead);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Caches the pixel size of each PNG or GIF icon in ResourceWidth and ResourceHeight. For
        /// example, a 32×16 PNG gets ResourceWidth 32 and ResourceHeight 16. Icons in any other
        /// format are left without cached sizes.
        /// </summary>
        public void Update1_5_CacheResourceSize()
        {
            using (OneStepLongOperation("update 1.5"))
            {
                // Без этого не происходит обращения к item.OrderedChilds и соответствующей выгрузки свойств (илм ResourceWidth/ResourceHeight)
                ProjectInstance.RequestAllItems();

                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    // Only items that actually hold an Icon property are read, so GetPropertyValue
                    // is never asked for a value that is not there.
                    bool hasIcon = item.FindProperty(CommonProperties.Icon) != null;
                    if (hasIcon)
                    {
                        byte[] icon = item.GetPropertyValue<byte[]>(CommonProperties.Icon);
                        // The format is detected from the leading bytes rather than from any
                        // stored name, so a mislabelled icon is still decoded by the right
                        // decoder.
                        if (IsPng(icon))
                        {
                            using (MemoryStream ms = new MemoryStream(icon))
                            {
                                // BitmapCacheOption.OnLoad makes WPF decode the whole image during
                                // construction, so the frame size stays readable after the using
                                // block disposes the stream.
                                PngBitmapDecoder breader = new System.Windows.Media.Imaging.PngBitmapDecoder(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                                // Only the first frame is measured. An animated GIF with frames of
                                // different sizes is recorded with its first frame's size.
                                if (breader.Frames != null && breader.Frames.Count > 0)
                                {
                                    BitmapFrame bframe = breader.Frames[0];
                                    item.SetProperty(CommonProperties.ResourceWidth, bframe.PixelWidth);
                                    item.SetProperty(CommonProperties.ResourceHeight, bframe.PixelHeight);
                                }
                            }
                        }
                        else if (IsGif(icon))
                        {
                            using (MemoryStream ms = new MemoryStream(icon))
                            {
                                GifBitmapDecoder breader = new System.Windows.Media.Imaging.GifBitmapDecoder(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                                if (breader.Frames != null && breader.Frames.Count > 0)
                                {
                                    BitmapFrame bframe = breader.Frames[0];
                                    item.SetProperty(CommonProperties.ResourceWidth, bframe.PixelWidth);
                                    item.SetProperty(CommonProperties.ResourceHeight, bframe.PixelHeight);
                                }
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Splits the old combined layout unit properties in two: CoordType is copied into both
        /// XType and YType, and SizeType into both WidthType and HeightType. The old properties are
        /// left in place.
        /// </summary>
        public void Update1_6_CoordType_And_SizeType_To_X_Y_Width_Height()
        {
            using (OneStepLongOperation("update 1.6"))
            {
                // Без этого не происходит обращения к item.OrderedChilds и соответствующей выгрузки свойств
                ProjectInstance.RequestAllItems();

                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    // Used only as a presence test; the value actually copied is read by
                    // GetBoxedPropertyValue, so its runtime type is kept.
                    var res1 = item.FindPropertyValue("Designer.Layout.CoordType");
                    if (res1 != null)
                    {
                        object coordType = item.GetBoxedPropertyValue("Designer.Layout.CoordType");
                        item.SetProperty("Designer.Layout.XType", coordType);
                        item.SetProperty("Designer.Layout.YType", coordType);
                    }

                    res1 = item.FindPropertyValue("Designer.Layout.SizeType");
                    if (res1 != null)
                    {
                        object sizeType = item.GetBoxedPropertyValue("Designer.Layout.SizeType");
                        item.SetProperty("Designer.Layout.WidthType", sizeType);
                        item.SetProperty("Designer.Layout.HeightType", sizeType);
                    }
                });
            }
        }

        /// <summary>
        /// Renames the display name of LibraryRoot/Channels to "BaseObjects". Projects without
        /// LibraryRoot are skipped; the return inside the using block still disposes the progress
        /// scope.
        /// </summary>
        public void Update1_7_ChangeLibraryChannels()
        {
            using (OneStepLongOperation("update 1.7"))
            {
                var LibraryRoot = ProjectInstance.RootItem.FindChildByRefName("LibraryRoot");
                if (LibraryRoot == null)
                {
                    return;
                }

                var Channels = LibraryRoot.FindChildByRefName("Channels");
                if (Channels != null)
                {
                    Channels.SetProperty(CommonProperties.DisplayName, "BaseObjects");
                }
            }
        }

        /// <summary>
        /// Signature check on the first four bytes of the array. Null or arrays shorter than four
        /// bytes return false instead of throwing, so icons of any length can be passed in safely.
        /// </summary>
        public static bool IsPng(byte[] bytes)
        {
            if (bytes == null)
            {
                return false;
            }

            if (bytes.Length < 4)
            {
                return false;
            }

            // All four fixed bytes must match in order; a match only means the header looks right,
            // so the decoder can still fail on a damaged body.
            return bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47;
        }

        /// <summary>
        /// Same approach as IsPng, but checks three leading bytes. Null or arrays shorter than
        /// three bytes return false.
        /// </summary>
        public static bool IsGif(byte[] bytes)
        {
            if (bytes == null)
            {
                return false;
            }

            if (bytes.Length < 3)
            {
                return false;
            }

            return bytes[0] == 0x47 && bytes[1] == 0x49 && bytes[2] == 0x46;
        }

        /// <summary>
        /// Project-check hook that reports variables whose type is a function (FBD, ST or LD). In
        /// correcting mode it also drops the type link and, when the function's RefName names an
        /// elementary type, switches the variable's type string to that type.
        /// </summary>
        protected override void ProjectInstanceOnProjectChecking(object sender, NotifyProjectCheckingEventArgs args)
        {
            // When the check only reports and earlier errors already exist, this check is skipped
            // entirely; in correcting mode it always runs.
            if (!args.CorrectErrors && args.Errors.Count > 0)
                return;

            ProjectInstance.RootItem.NavigateChildsWithCondition(item =>
            {
                // Items of ExternalLibrary type, including derived types, return false, as the
                // existing comment intends; every other item returns true.
                if (item.ItemType.Is(CommonItems.ExternalLibrary))
                {
                    // из external libs не удаляем интерфейсы и функции
                    return false;
                }
                if (item.ItemType.Is(SchemeTypes.Var))
                {
                    // The ValueTypeService may be missing; a variable without one, or without a
                    // complex type, is not reported.
                    var type = item.GetService<ValueTypeService>();
                    if (type != null && type.ComplexType != null)
                    {
                        var complexType = type.ComplexType;
                        if (complexType.ItemType.Is(SchemeTypes.FunctionFBD) ||
                            complexType.ItemType.Is(SchemeTypes.FunctionST) ||
                            complexType.ItemType.Is(SchemeTypes.FunctionLD))
                        {
                            // The error is added in both modes, so correcting mode still lists
                            // what it changed.
                            args.Errors.Add(string.Format("Переменная не может иметь тип функции ({0} имеет тип {1})",
                                item.FullName, complexType.FullName));
                            if (args.CorrectErrors)
                            {
                                // Looks up an elementary type with the same name as the function's
                                // RefName. If a function's RefName matches an elementary type
                                // name, the variable gets that name as its type string; if not,
                                // only the link is removed.
                                var tcType = TranslatorST.DataTypes.ElementaryType.GetITypeByName(complexType.RefName);
                                // The LinkHasType link from the variable to the function is always
                                // removed when correcting, even if no elementary type is found.
                                ProjectInstance.DeleteLink(SchemeLinks.LinkHasType, item, complexType, false);
                                if (tcType != null && tcType.Name != type.ValueTypeString)
                                {
                                    type.ValueTypeString = tcType.Name;
                                }
                            }
                        }
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// For items of the resource type, including derived types, moves image bytes from the Icon
        /// property to the Resource property. Items of other types keep their icons.
        /// </summary>
        public void Update1_10_MoveIconToResourceProperty()
        {
            using (OneStepLongOperation("update 1.10"))
            {
                ProjectInstance.RequestAllItems();

                // Узел графических ресурсов
                ItemType resType = TypesManager.Instance.GetItemType("SelbeLia.View.Resource");

                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    if (item.ItemType.Is(resType))
                    {
                        bool hasIcon = item.FindProperty(CommonProperties.Icon) != null;
                        if (hasIcon)
                        {
                            byte[] icon = item.GetPropertyValue<byte[]>(CommonProperties.Icon);
                            // The value is written to Resource before Icon is reset, so the bytes
                            // are never held by neither property.
                            item.SetProperty(CommonProperties.Resource, icon);
                            item.ResetProperty(CommonProperties.Icon);
                        }
                    }
                });
            }
        }

        public void Update1_11_CheckItemTypeInDef()
        {
            using (OneStepLongOperation("update 1.10"))
            {
                // апдейт перемещен в 1_9
            }
        }

        /// <summary>
        /// Sets the value type of every item named "Designer.Layout.Dock" to "HMI.DockType" and of
        /// every "SetParameter.Operation" item to "HMI.OperationType". Items already on the right
        /// type, or without a ValueTypeService, are left alone.
        /// </summary>
        public void Update1_12_CorrectDockType()
        {
            using (OneStepLongOperation("update 1.12"))
            {
                ProjectInstance.RequestAllItems();

                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    // Matched by RefName only, whatever the item type or its place in the tree.
                    if (item.RefName == "Designer.Layout.Dock")
                    {
                        ValueTypeService valService = item.GetService<ValueTypeService>();
                        if (valService != null && valService.ValueTypeString != "HMI.DockType")
                        {
                            valService.ValueTypeString = "HMI.DockType";
                        }
                    }
                    else if (item.RefName == "SetParameter.Operation")
                    {
                        ValueTypeService valService = item.GetService<ValueTypeService>();
                        if (valService != null && valService.ValueTypeString != "HMI.OperationType")
                        {
                            valService.ValueTypeString = "HMI.OperationType";
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Replaces the value "ResizeFrame" with "SetSize" on SizeToContent items. Both the subtype
        /// and the value are compared case-insensitively through ToUpper, so "resizeframe" is
        /// converted too.
        /// </summary>
        public void Update1_13_ResizeFrameToResizeContent()
        {
            using (OneStepLongOperation("update 1.13"))
            {
                ProjectInstance.RequestAllItems();

                // Copied to a list first so the tree can change while the loop runs.
                var items = ProjectInstance.RootItem.GetAllChilds().ToList();
                foreach (ItemInstance item in items)
                {
                    // Items disposed by earlier changes stay in the snapshot list and are skipped
                    // here.
                    if (item.Disposed)
                        continue;

                    if (item.SubTypeName.ToUpper() == "SIZETOCONTENT")
                    {
                        ValueTypeService valService = item.GetService<ValueTypeService>();
                        if (valService != null && valService.ValueString != null && valService.ValueString.ToUpper() == "RESIZEFRAME")
                        {
                            // The new value is always written as "SetSize", whatever the case of
                            // the old one.
                            valService.Value = "SetSize";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Large restructuring step in two halves. First, for each controller it removes the
        /// resources node, merges unknown channel groups, replaces legacy IO ports, refreshes the
        /// main library and restores the main IP address. Second, it removes cached copies of view
        /// contents inside view usages and reports links that this removal breaks.
        /// </summary>
        public void Update1_14_RemoveOptimizedNodes()
        {
            using (OneStepLongOperation("update 1.14"))
            {
                // Без этого не происходит обращения к item.OrderedChilds и item.ItemPosition, которые уже могут быть без DefId
                ProjectInstance.RequestAllItems();

                // Поиск контроллеров
                var needShowWindow = false;
                // Keyed by controller instance. The values are read back after RefreshLibrary, so
                // this only works while the same controller objects survive the refresh.
                var MainIPAddresses = new Dictionary<ItemInstance, string>();

                // The whole controller half is skipped when there is no SystemRoot. Controllers
                // themselves come from SelbeLiaUtils.GetProjectControllers, not from walking
                // SystemRoot.
                ItemInstance systemRoot = ProjectInstance.RootItem.FindChildByRefName("SystemRoot");
                if (systemRoot != null)
                {
                    foreach (ItemInstance controller in SelbeLiaUtils.GetProjectControllers(ProjectInstance))
                    {
                        // Удаление присоединенных ресурсов
                        ItemInstance resources = controller.Childs.FirstOrDefault(item => item.ManagementService.DefId == 2 &&
                                                                                     (item.ItemType == CommonItems.Item || item.ItemType == SelbeLiaTypes.Resources));
                        // Fallback for projects where the resources node is not found by DefId 2
                        // with type Item or Resources: the child with RefName "Ресурсы" is used
                        // instead.
                        if (resources == null)
                        {
                            resources = controller.Childs.FirstOrDefault(item => item.RefName == "Ресурсы");
                        }
                        if (resources != null)
                        {
                            // Snapshot, because MoveTo changes the node's child list. Children
                            // with DefId 1001 are not moved and are removed together with the
                            // node.
                            foreach (ItemInstance item in resources.Childs.ToArray())
                            {
                                if (item.ManagementService.DefId != 1001)
                                {
                                    item.ManagementService.MoveTo(controller);
                                }
                            }
                            // Guarded so a node already being deleted is not deleted twice.
                            if (!resources.DeletingItem)
                            {
                                resources.ManagementService.Delete();
                            }
                        }


                        // Сохранение IP-адреса
                        ItemInstance MainIP = controller.FindChildByRefName("Ethernet/Ethernet0/Settings/MainIPAddress");
                        if (MainIP != null)
                        {
                            // Empty or missing values are not recorded, so only controllers with a
                            // real address get one restored later.
                            string IPValue = MainIP.FindPropertyValue<string>(SchemeProperties.InitialValue, null);
                            if (!string.IsNullOrEmpty(IPValue))
                            {
                                MainIPAddresses[controller] = IPValue;
                            }
                        }

                        // Переименование групп каналов
                        ItemInstance[] extChannelMaps = controller.FindChildsByRefName("ExtAccessChannelsMap", false).ToArray();

                        ItemInstance unknownGroup = extChannelMaps.FirstOrDefault(item => item.ManagementService.DefId == 0);
                        ItemInstance webServerGroup = extChannelMaps.FirstOrDefault(item => item.ManagementService.DefId == 20);
                        if (unknownGroup != null)
                        {
                            // Unknown group without a web-server group: the DefId is changed to 20
                            // and nothing moves. When both exist, the channels move and the
                            // unknown group itself stays.
                            if (webServerGroup == null)
                            {
                                // Если группы WebServer нет, то переименовываем Unknown в WebServer
                                unknownGroup.ManagementService.DefId = 20;
                            }
                            else
                            {
                                // Переносим каналы из группы Unknown в WebServer, остальные удаляем
                                ItemInstance settings = webServerGroup.FindChildByRefName("ChannelsSettings");
                                // Snapshot of channels, as in the other moves. The Settings child
                                // of each moved channel then inherits from the web-server group's
                                // ChannelsSettings.
                                foreach (ItemInstance channel in unknownGroup.GetChildElements(SelbeLiaTypes.Channel, false, 1).ToArray())
                                {
                                    channel.ManagementService.MoveTo(webServerGroup);

                                    // Перенаправление группы настроек каналов
                                    ItemInstance chSettings = channel.FindChildByRefName("Settings");
                                    // Assumes every moved channel has a Settings child; the result
                                    // is dereferenced without a check.
                                    chSettings.GetService<InheritorItemService>().Ancestor = settings;
                                }
                            }
                        }
                        // Children are updated before the IO port pass, so the controller's
                        // current definitions are applied and IOPorts can be looked up.
                        controller.ManagementService.UpdateChilds(NotifyLoadItemReason.Update);
                        // New ports go under IOPorts when that node exists, otherwise directly
                        // under the controller.
                        ItemInstance iosRoot = controller.FindChildByRefName("IOPorts") ?? controller;
                        foreach (ItemInstance ioPort in controller.GetChildElements(SelbeLiaTypes.LegacyIOPort, false, 1).ToArray())
                        {
                            // The new-style port is the first child of the legacy port's DefId 2
                            // group. If the group or that child is missing, nothing moves, but the
                            // legacy port is still deleted together with its modules.
                            ItemInstance loPortGroup = ioPort.Childs.FirstOrDefault(item => item.ManagementService.DefId == 2);
                            ItemInstance newIoPort = loPortGroup != null ? loPortGroup.Childs.FirstOrDefault() : null;
                            if (newIoPort != null)
                            {
                                newIoPort.ManagementService.MoveTo(iosRoot);
                                // Modules at the first level under the legacy port move to the new
                                // port before the legacy port is deleted.
                                foreach (ItemInstance ioModule in ioPort.GetChildElements(SelbeLiaTypes.IOModule, false, 1))
                                {
                                    ioModule.ManagementService.MoveTo(newIoPort);
                                }
                            }
                            if (!ioPort.DeletingItem)
                            {
                                ioPort.ManagementService.Delete();
                            }
                        }
                    }
                    // Перезагрузка библиотеки
                    {
                        // Refreshing MainLibrary can restructure the controllers, so the IP
                        // addresses captured above are written back afterwards under the new
                        // protocol path.
                        var reference = ProjectInstance.RootItem.FindChildByRefName("LibraryRoot").FindChildByRefName("MainLibrary");
                        reference.GetService<LibraryReferenceService>().RefreshLibrary(false);
                        foreach (ItemInstance controller in SelbeLiaUtils.GetProjectControllers(ProjectInstance))
                        {
                            // Восстановление IP-адрестов
                            string IPValue;
                            if (MainIPAddresses.TryGetValue(controller, out IPValue))
                            {
                                // Addresses are restored under Protocols/EthernetUpperLevel/...
                                // instead of the old Ethernet/Ethernet0/... path. A controller
                                // lacking the new path silently loses its saved address.
                                var MainIP = controller.FindChildByRefName("Protocols/EthernetUpperLevel/Settings/MainIPAddress");
                                if (MainIP != null)
                                {
                                    MainIP.SetProperty(SchemeProperties.InitialValue, IPValue);
                                }
                            }
                        }
                    }
                }

                // Мнемосхемы, удаление оптимизированных нодов

                ItemType viewusageType = TypesManager.Instance.GetItemType("SelbeLia.View.ViewUsage");
                ItemType elementsusageType = TypesManager.Instance.GetItemType("SelbeLia.View.UsageElements");
                ItemType ViewDeclarationUsageType = TypesManager.Instance.GetItemType("SelbeLia.View.ViewDeclarationUsage");

                // toDelete is keyed by item Id, so later code can test whether a connection is
                // already scheduled. toDeleteCon holds UsageConnections nodes, and innerDelete
                // holds the view containers that sit inside other usages' element lists.
                var toDelete = new Dictionary<long, ItemInstance>();
                var toDeleteCon = new List<ItemInstance>();
                var innerDelete = new List<ItemInstance>();
                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    // First walk: for each view usage, work out whether it sits inside another
                    // usage's element list, and schedule its cached elements, resources, triggers
                    // and, for non-declaration usages, connections for deletion.
                    if (item.ItemType.Is(viewusageType) || item.ItemType.Is(ViewDeclarationUsageType))
                    {
                        ItemInstance parent = item;
                        // Climbs out of nested UsageElements ancestors; parent ends on the node
                        // just above the outermost one. If the item has no such ancestor, parent
                        // stays equal to item.
                        while (true)
                        {
                            ItemInstance elementsusage = parent.FindParent(elementsusageType, false);
                            if (elementsusage == null)
                            {
                                break;
                            }
                            parent = elementsusage.Parent;
                        }
                        // A usage nested in any UsageElements makes its grandparent an inner
                        // container; it is recorded once, since Contains keeps the list free of
                        // duplicates.
                        if (parent != item && !innerDelete.Contains(item.Parent.Parent))
                        {
                            innerDelete.Add(item.Parent.Parent);
                        }
                        foreach (ItemInstance child in item.Childs)
                        {
                            if (child.ItemType.TypeName == "SelbeLia.View.UsageElements" || 
                                child.ItemType.TypeName == "SelbeLia.View.UsageResources" ||
                                child.ItemType.TypeName == "SelbeLia.View.UsageTriggers")
                            {
                                // Add would throw on a repeated Id; this walk visits each child
                                // once, and the connection pass below checks ContainsKey before
                                // adding.
                                toDelete.Add(child.Id, child);
                            }
                            // Declaration usages keep their connection nodes; only other usages
                            // lose them.
                            if (child.ItemType.TypeName == "SelbeLia.View.UsageConnections" && 
                                !item.ItemType.Is(ViewDeclarationUsageType))
                            {
                                toDeleteCon.Add(child);
                            }
                        }
                    }
                }, true);

                // Keys of the form "sourceId_destId" for broken links already reported. A link
                // reached both through a parameter and through its connection is reported once.
                var dict = new Dictionary<string, string>();
                IUIService uiserv = ProjectInstance.GetService<IUIService>();
                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    // Second walk, parameters first: locate the link attached to the parameter and
                    // check whether deleting the inner containers would cut it.
                    if (item.ItemType.TypeName == "SelbeLia.View.UsageParam")
                    {
                        // The other side is searched in a fixed order: InLink forward, InLink
                        // backward, OutLink forward, then OutLink backward. The first match wins.
                        ItemInstance otherSide = item.FollowLink(SchemeLinks.InLink, LinkDirection.Forward).FirstOrDefault();
                        if (otherSide == null)
                        {
                            otherSide = item.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).FirstOrDefault();
                        }
                        if (otherSide == null)
                        {
                            otherSide = item.FollowLink(SchemeLinks.OutLink, LinkDirection.Forward).FirstOrDefault();
                        }
                        if (otherSide == null)
                        {
                            otherSide = item.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward).FirstOrDefault();
                        }
                        // Links whose other side sits directly under a usage node are not checked.
                        if (otherSide != null && otherSide.Parent.Parent.ItemType.TypeName != "SelbeLia.View.ViewUsage" &&
                            otherSide.Parent.Parent.ItemType.TypeName != "SelbeLia.View.ViewDeclarationUsage")
                        {
                            ItemInstance mnemosource = otherSide.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).FirstOrDefault();
                            ItemInstance mnemoDest = otherSide.FollowLink(SchemeLinks.OutLink, LinkDirection.Forward).FirstOrDefault();
                            if (mnemoDest != null && mnemosource != null)
                            {
                                foreach (ItemInstance deleted in innerDelete)
                                {
                                    // Exactly one end inside a deleted container means the link
                                    // crosses its border. That inside end must also lie under a
                                    // UsageElements node. For example, a source inside container D
                                    // under UsageElements with a destination outside D is
                                    // reported.
                                    bool sourceInside = mnemosource.HasParent(deleted, true);
                                    bool destInside = mnemoDest.HasParent(deleted, true);
                                    if (sourceInside != destInside &&
                                        (!destInside || mnemoDest.FindParent(elementsusageType, true) != null) &&
                                        (!sourceInside || mnemosource.FindParent(elementsusageType, true) != null))
                                    {
                                        string key = mnemosource.Id + "_" + mnemoDest.Id;
                                        if (dict.ContainsKey(key))
                                        {
                                            // An already reported pair stops the scan over
                                            // containers for this parameter without reporting
                                            // again.
                                            break;
                                        }
                                        dict.Add(key, key);
                                        uiserv.AddMessage(new SystemMessage
                                        {
                                            Message = string.Format("Разорвана связь от {0}\r\n к {1}", mnemosource.FullName, mnemoDest.FullName)
                                        });
                                        needShowWindow = true;
                                        // After the first report the lambda returns, so the
                                        // remaining containers are not checked for this item.
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    else if (item.ItemType.TypeName == "SelbeLia.View.Connection")
                    {
                        if (item.Parent.Parent.ItemType.TypeName != "SelbeLia.View.ViewUsage" &&
                            item.Parent.Parent.ItemType.TypeName != "SelbeLia.View.ViewDeclarationUsage")
                        {
                            // Connections are examined only when a UI service exists; without it,
                            // neither broken-link messages nor dangling-connection deletions
                            // happen here.
                            if (uiserv != null)
                            {
                                ItemInstance valCon = item;
                                ItemInstance mnemosource = valCon.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).FirstOrDefault();
                                ItemInstance mnemoDest = valCon.FollowLink(SchemeLinks.OutLink, LinkDirection.Forward).FirstOrDefault();

                                if (mnemosource != null && mnemoDest != null)
                                {
                                    foreach (ItemInstance deleted in innerDelete)
                                    {
                                        bool sourceInside = mnemosource.HasParent(deleted, true);
                                        bool destInside = mnemoDest.HasParent(deleted, true);
                                        if (sourceInside != destInside &&
                                            (!destInside || mnemoDest.FindParent(elementsusageType, true) != null) &&
                                            (!sourceInside || mnemosource.FindParent(elementsusageType, true) != null))
                                        {
                                            string key = mnemosource.Id + "_" + mnemoDest.Id;
                                            if (dict.ContainsKey(key))
                                            {
                                                break;
                                            }
                                            dict.Add(key, key);
                                            uiserv.AddMessage(new SystemMessage
                                            {
                                                Message = string.Format("Разорвана связь от {0}\r\n к {1}", mnemosource.FullName, mnemoDest.FullName)
                                            });
                                            needShowWindow = true;
                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    // A connection missing an end is scheduled for deletion only
                                    // when it sits directly in a UsageConnections node;
                                    // ContainsKey avoids adding one that the first walk already
                                    // scheduled.
                                    if (item.Parent.ItemType.TypeName == "SelbeLia.View.UsageConnections")
                                    {
                                        if (!toDelete.ContainsKey(item.Id))
                                        {
                                            toDelete.Add(item.Id, item);
                                            TimedTrace.WriteTimed("Удаление разорванной связи {0}", item.FullNameWithIdType);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (item.ItemType.TypeName == "SelbeLia.View.UsageConnections")
                    {
                        // Connection nodes under panel, declaration or journal usages keep
                        // existing but are renamed from "Connections" to "UsageConnections".
                        if (item.Parent.ItemType.TypeName == "SelbeLia.View.ViewPanelUsage" ||
                            item.Parent.ItemType.TypeName == "SelbeLia.View.ViewDeclarationUsage" ||
                            item.Parent.ItemType.TypeName == "SelbeLia.View.JournalDeclarationUsage")
                        {
                            // The property is searched with the second argument true before being
                            // read, so items without a RefName property are skipped.
                            if (item.FindProperty("RefName", true) != null)
                            {
                                if (item.GetPropertyValue<string>("RefName") == "Connections")
                                {
                                    item.SetProperty("RefName", "UsageConnections");
                                }
                            }
                        }
                    }
                }, true);
                // Deletions happen only after both walks finish, so neither walk sees a tree that
                // changes under it.
                foreach (ItemInstance item in toDelete.Values)
                {
                    // Deleting one node can start deleting others in the list; DeletingItem keeps
                    // them from being deleted twice.
                    if (!item.DeletingItem)
                    {
                        item.ManagementService.Delete();
                    }

                }
                foreach (ItemInstance item in toDeleteCon)
                {
                    if (!item.DeletingItem)
                    {
                        item.ManagementService.Delete();
                    }
                }
                // The bitmap cache is reset after the view contents change; a missing cache
                // service is allowed.
                var imageCacheService = ProjectInstance.GetService<IBitmapCacheService>();
                if (imageCacheService != null)
                    imageCacheService.ResetCache();

                // Вывод окна диагностики, если есть сообщения
                if (uiserv != null && needShowWindow)
                {
                    // The diagnostic window opens only if at least one broken link was reported.
                    uiserv.ShowDiagnosticWindow();
                }
            }
        }

        /// <summary>
        /// Deletes every ViewUsage that has no forward Reference link, since a usage without a
        /// target is considered empty.
        /// </summary>
        public void Update1_16_CorrectEmptyViewUsage()
        {
            using (OneStepLongOperation("update 1.16"))
            {
                ItemType viewusageType = TypesManager.Instance.GetItemType("SelbeLia.View.ViewUsage");

                ProjectInstance.RequestAllItems();

                var toDelete = new List<ItemInstance>();
                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    if (item.ItemType.Is(viewusageType))
                    {
                        var reference = item.FollowLink(CommonLinks.Reference, LinkDirection.Forward).FirstOrDefault();
                        if (reference == null)
                        {
                            // Collected here and deleted after the walk, so the walk is not
                            // disturbed.
                            toDelete.Add(item);
                        }
                    }
                }, true);

                foreach (var item in toDelete)
                {
                    // Deleting one usage can dispose another one nested in it; disposed items are
                    // skipped.
                    if (!item.Disposed)
                    {
                        item.ManagementService.Delete();
                    }
                }
            }
        }

        public void Update1_17_CorrectDeletedParamsInConfig()
        {
            using (OneStepLongOperation("update 1.17"))
            {
                ProjectInstance.RequestAllItems();
                var itemsForConvert = new List<ItemInstance>();

                ItemType extType = TypesManager.Instance.GetItemType("SelbeLia.View.ExecMnemoType");
            }

        }

        /// <summary>
        /// Strips one leading '!' or '$' from value-format strings. For example, "!0.00" becomes
        /// "0.00", while "$$x" becomes "$x" because only the first character is removed.
        /// </summary>
        public void Update1_18_CorrectValueFormat()
        {
            using (OneStepLongOperation("update 1.18"))
            {
                ItemType extType = TypesManager.Instance.GetItemType("SelbeLia.View.ExecMnemoType");

                foreach (var item in ProjectInstance.RootItem.GetAllChilds())
                {
                    // Matches Designer.Font.ValueFormat items with subtype ValueFormat, plus any
                    // item whose subtype is XFormat or YFormat, whatever its RefName.
                    if ((item.RefName == "Designer.Font.ValueFormat" && item.SubTypeName == "ValueFormat") ||
                        (item.SubTypeName == "XFormat" || item.SubTypeName == "YFormat"))
                    {
                        ValueTypeService valService = item.GetService<ValueTypeService>();
                        if (valService != null && valService.Value != null)
                        {
                            string valueF = valService.Value.ToString();
                            // Empty strings are skipped, so indexing the first character below
                            // cannot fail.
                            if (!String.IsNullOrEmpty(valueF))
                            {
                                if (valueF[0] == '!' || valueF[0] == '$')
                                {
                                    valService.Value = valueF.Substring(1);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Retypes view events and usage events by their subtype. The seven mouse subtypes become
        /// the MouseEvent type, and KeyPress, KeyDown and KeyUp become the KeyboardEvent type.
        /// Other subtypes keep their type.
        /// </summary>
        public void Update1_19_EventsUpdate()
        {
            using (OneStepLongOperation("update 1.19"))
            {
                ItemType extType = TypesManager.Instance.GetItemType("SelbeLia.View.MouseEvent");
                ItemType extType2 = TypesManager.Instance.GetItemType("SelbeLia.View.KeyboardEvent");

                foreach (var item in ProjectInstance.RootItem.GetAllChilds())
                {
                    // Matched by exact type name, so types derived from these two are not
                    // converted.
                    if (item.ItemType.TypeName == "SelbeLia.View.Event" || item.ItemType.TypeName == "SelbeLia.View.UsageEvent")
                    {
                        if (item.SubTypeName == "Click" || item.SubTypeName == "DoubleClick" ||
                            item.SubTypeName == "MouseDown" || item.SubTypeName == "MouseUp" ||
                            item.SubTypeName == "MouseEnter" || item.SubTypeName == "MouseLeave" ||
                            item.SubTypeName == "MouseMove")
                        {
                            item.ChangeItemType(extType);
                        }
                        else if (item.SubTypeName == "KeyPress" || item.SubTypeName == "KeyDown" ||
                                 item.SubTypeName == "KeyUp")
                        {
                            item.ChangeItemType(extType2);
                        }
                    }
                }
            }
        }

        //Сбросить кэш библиотек (обновить HMI)
        public void Update1_20_UpdateHMI()
        {
            using (OneStepLongOperation("update 1.20"))
            {
                ProjectInstance.RequestAllItems();
                ItemInstance libRoot = ProjectInstance.RootItem.FindChildByRefName("LibraryRoot");
                if (libRoot != null)
                {
                    var LibHMI = libRoot.FindChildByRefName("HMI");
                    if (LibHMI != null)
                    {
                        LibHMI.GetService<LibraryReferenceService>().RefreshLibrary(false);
                    }
                }
            }
        }

        // Расширение свойств контейнера главного окна
        public void Update1_21_UpdateScreenContainerProps()
        {
            using (OneStepLongOperation("update 1.21"))
            {
                ProjectInstance.RequestAllItems();

                ItemInstance systemRoot = ProjectInstance.RootItem.FindChildByRefName("SystemRoot");
                if (systemRoot != null)
                {
                    foreach (ItemInstance controller in systemRoot.GetChildElements(SelbeLiaTypes.Controller, false, 1))
                    {
                        ItemInstance param = controller.FindChildByRefName("Screens/MainScreen/Elements/MainContainer/Parameters/SizeToContent");
                        if (param != null)
                        {
                            param.SetProperty(SchemeProperties.InitialValue, "SetSize");
                        }

                        ItemInstance param2 = controller.FindChildByRefName("Screens/MainScreen/Elements/MainStatus/Parameters/Designer.Layout.Dock");
                        if (param2 != null)
                        {
                            param2.SetProperty(SchemeProperties.InitialValue, "Down");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Corrects the value type of OpenWindow.WidthType and OpenWindow.HeightType to
        /// "HMI.SizeType", and removes ReferenceParameter items whose subtype is CanResize or
        /// CanMinimize.
        /// </summary>
        public void Update1_22_CorrectSizeType()
        {
            using (OneStepLongOperation("update 1.22"))
            {
                ProjectInstance.RequestAllItems();
                var toDelete = new List<ItemInstance>();
                ProjectInstance.RootItem.NavigateChilds(item =>
                    {
                        if (item.RefName == "OpenWindow.WidthType" || item.RefName == "OpenWindow.HeightType")
                        {
                            ValueTypeService valService = item.GetService<ValueTypeService>();
                            if (valService != null && valService.ValueTypeString != "HMI.SizeType")
                            {
                                valService.ValueTypeString = "HMI.SizeType";
                            }
                        }
                        else if (item.RefName == "ReferenceParameter" && item.DisplayName == "ReferenceParameter")
                        {
                            if (item.SubTypeName == "CanResize" || item.SubTypeName == "CanMinimize")
                                toDelete.Add(item);
                        }
                    }, true);
                // Deleted after the walk, for the same reason as the other collect-then-change
                // steps.
                foreach (var item in toDelete)
                    item.ManagementService.Delete();
            }
        }

        /// <summary>
        /// Перевод проекта 1.22
        /// </summary>
        public void Update1_23_MoveScreenToControllerRoot()
        {
            using (OneStepLongOperation("update 1.23"))
            {
                ProjectInstance.RequestAllItems();
                ItemInstance systemRoot = ProjectInstance.RootItem.FindChildByRefName("SystemRoot");
                if (systemRoot != null)
                {
                    // Перенос экрана на корень контроллера
                    foreach (ItemInstance controller in SelbeLiaUtils.GetProjectControllers(ProjectInstance))
                    {
                        ItemInstance Screens = controller.Childs.FirstOrDefault(item => item.ManagementService.DefId == 11);
                        
                        if (Screens != null)
                        {
                            // Упорядочить потомков контроллера
                            ItemInstance item = Screens.OrderedChilds.FirstOrDefault();
                            if (item != null)
                            {
                                item.ManagementService.MoveTo(controller);
                            }
                            Screens.ManagementService.Delete();
                            // Runs after the delete and only if a screen was moved. It orders the
                            // screen relative to the controller's third ordered child, so the
                            // controller must then have at least three children.
                            item?.ManagementService.ChangeItemOrder(controller.OrderedChilds[2]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns the project's own IO modules into module templates and re-links inheritance.
        /// Library-side modules become IOModuleType; each group of channels collapses into one
        /// ChannelTemplate that records the channel count. System-side modules get a Reference link
        /// to their former ancestor in place of the Inherit link.
        /// </summary>
        public void Update1_24_ModuleToModuleType()
        {
            using (OneStepLongOperation("update 1.24"))
            {
                ProjectInstance.RequestAllItems();

                // Stores each module with its ancestor's full path, not the ancestor item, so the
                // ancestor can be found again after type changes and library refreshes may have
                // replaced items.
                var irefs = new List<Tuple<ItemInstance, string>>();
                ItemInstance systemRoot = ProjectInstance.RootItem.FindChildByRefName("SystemRoot");
                if (systemRoot != null)
                {
                    // собираем все модули ввода-вывода
                    foreach (var module in systemRoot.GetChildElements(SelbeLiaTypes.IOModule, true, 0))
                    {
                        var inherit = module.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault();
                        if (inherit != null)
                        {
                            // если стоит наследование - запоминаем себя и путь к источнику наследования
                            irefs.Add(Tuple.Create(module, inherit.FullRefName));
                        }
                    }
                }

                // Looks for the module library first at "IOModules" under the root, then under
                // LibraryRoot/ProjectLibrary.
                ItemInstance modRoot = ProjectInstance.RootItem.FindChildByRefName("IOModules")
                                    ?? ProjectInstance.RootItem.FindChildByRefName("LibraryRoot/ProjectLibrary/IOModules");
                var irefs2 = new List<Tuple<ItemInstance, string>>();

                if (modRoot != null)
                {
                    foreach (var module in modRoot.GetUngrouppedChildElements(SelbeLiaTypes.IOModule))
                    {
                        var inherit = module.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault();
                        if (inherit != null)
                        {
                            irefs2.Add(Tuple.Create(module, inherit.FullRefName));
                        }

                        // The type changes before the children are converted, so the loops below
                        // work on the module in its new type.
                        module.ChangeItemType(SelbeLiaTypes.IOModuleType, true, false, null, NotifyItemEventFlags.None);
                        // все модули делаем шаблонами
                        foreach (ItemInstance item in module.OrderedChilds.Where(item => item.ItemType.Is(SelbeLiaTypes.ChannelSettings)).ToArray())
                        {
                            item.ChangeItemType(SelbeLiaTypes.ChannelSettingsTemplate, true, false, null, NotifyItemEventFlags.None);
                        }
                        // у каналов внутри модуля наследование перешивается к шаблонам, ибо позиция у них выставляется в шаблонах.
                        foreach (ItemInstance group in module.OrderedChilds.Where(item => item.ItemType.Is(CommonItems.GroupItem)).ToArray())
                        {
                            // Only children of exactly the Channel type count; derived channel
                            // types stay and are not included in the count.
                            var channels = group.Childs.Where(item => item.ItemType == SelbeLiaTypes.Channel).ToArray();
                            if (channels.Length > 0)
                            {
                                var firstChannel = channels[0];
                                // The group itself becomes the template. For example, a group
                                // holding 8 channels becomes one template with ChannelCounts 8,
                                // and the 8 channels are deleted.
                                group.ChangeItemType(SelbeLiaTypes.ChannelTemplate, true, false, null, NotifyItemEventFlags.None);
                                // Copies only values the first channel sets away from the
                                // property's default, so defaults are not written out as explicit
                                // values.
                                CopyPropertyIfDefined(firstChannel, group, SelbeLiaProperties.ChannelType);
                                CopyPropertyIfDefined(firstChannel, group, SelbeLiaProperties.ChannelId);
                                CopyPropertyIfDefined(firstChannel, group, SchemeProperties.AccessType);


                                // The template is loaded and synced from the first channel before
                                // the channels are deleted, because those calls read from it.
                                group.OnLoaded(NotifyLoadItemReason.Update);
                                InheritorItemService.UpdateChilds(firstChannel, group, firstChannel, group, true, new Dictionary<ItemInstance, ItemInstance>());
                                group.ManagementService.SyncChildProps(firstChannel);
                                group.SetProperty(SelbeLiaProperties.ChannelCounts, channels.Length);

                                foreach (var channel in channels)
                                {
                                    channel.ManagementService.Delete();
                                }
                            }
                        }
                    }
                }

                // Libraries are refreshed before relinking, so the stored ancestor paths can
                // resolve against the updated library contents.
                UpdateAllLibs();
                foreach (var movepair in irefs2)
                {
                    var inherit = ProjectInstance.RootItem.FindChildByRefName(movepair.Item2);
                    if (inherit == null)
                    {
                        // A single known ancestor path that no longer exists is retried at one
                        // alternative path. Any other unresolved path keeps the module's current
                        // inheritance.
                        if(movepair.Item2 == "/LibraryRoot/MainLibrary/IOModules/BaseItemsModules/Модуль DCON") { 
                            inherit = ProjectInstance.RootItem.FindChildByRefName("/LibraryRoot/MainLibrary/IOModules/BaseItemsModules/Базовый модуль DCON");
                            if (inherit == null)
                            {
                                continue;
                            }
                        }    
                        else
                        {
                            continue;
                        }
                    }
                        
                    var currentInherit = movepair.Item1.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault();

                    // A new Inherit link is added only when it differs from the current one, and
                    // any old link is removed first, so a module keeps at most one forward Inherit
                    // link.
                    if (inherit != currentInherit)
                    {
                        if (currentInherit != null)
                        {
                            ProjectInstance.DeleteLink(CommonLinks.Inherit, movepair.Item1, currentInherit, false);
                        }
                        ProjectInstance.AddLink(CommonLinks.Inherit, movepair.Item1, inherit, false);
                    }
                }

                // System-side modules lose their Inherit link and get a Reference link to the
                // resolved library module instead; an unresolved path leaves them unchanged.
                foreach (var movepair in irefs)
                {
                    var inherit = ProjectInstance.RootItem.FindChildByRefName(movepair.Item2);
                    if (inherit != null)
                    {
                        var currentInherit = movepair.Item1.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault();
                        if (currentInherit != null)
                        {
                            ProjectInstance.DeleteLink(CommonLinks.Inherit, movepair.Item1, currentInherit, false);
                        }
                        // Ссылка на модуль библиотеки
                        ProjectInstance.AddLink(CommonLinks.Reference, movepair.Item1, inherit, false);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes every external library directly under LibraryRoot, ungrouped, that reports it
        /// needs a refresh. The refresh reason is ignored.
        /// </summary>
        private void UpdateAllLibs()
        {
            ItemInstance library = ProjectInstance.RootItem.FindChildByRefName("LibraryRoot");
            if (library != null)
            {
                foreach (var lib in library.GetUngrouppedChildElements(CommonItems.ExternalLibrary, false))
                {
                    var srv = lib.GetService<LibraryReferenceService>();
                    if (srv != null)
                    {
                        string refreshReason;
                        var needRefresh = srv.NeedRefresh(out refreshReason);
                        if (needRefresh)
                        {
                            srv.RefreshLibrary(false);
                            // Items are requested again after each refresh, so later lookups see
                            // the reloaded library content.
                            ProjectInstance.RequestItems(null, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies a property only when the source has a non-null value that differs from the type's
        /// InitialValue. For example, a ChannelId equal to the default is not copied, and the
        /// target keeps its own value. Object.Equals compares the boxed values by value.
        /// </summary>
        private static void CopyPropertyIfDefined(ItemInstance source, ItemInstance target, PropertyType propertyType)
        {
            object sourceValue = source.FindPropertyValue(propertyType);
            if (sourceValue != null && !Equals(sourceValue, propertyType.InitialValue))
            {
                target.SetProperty(propertyType, sourceValue);
            }

        }

        /// <summary>
        /// Renames old resize modes on SizeToContent items: "ResizeWindow" becomes "RealSize" and
        /// "ResizeContent" becomes "SetSize". The matching of values is case-sensitive.
        /// </summary>
        public void Update1_25_ChangeResizeMode()
        {
            using (OneStepLongOperation("update 1.25"))
            {
                ProjectInstance.RequestAllItems();
                var itemsvals = new Dictionary<ItemInstance, string>();

                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    if (item.SubTypeName.ToUpper() == "SIZETOCONTENT")
                    {
                        string val = "";
                        // Under an OpenDialog action only the item named OPENDIALOG.SIZETOCONTENT
                        // counts; elsewhere the RefName must be SIZETOCONTENT. Both are compared
                        // case-insensitively.
                        if (item.Parent != null && item.Parent.ItemType.TypeName == "SelbeLia.View.Action.OpenDialog")
                        {
                            if (item.RefName.ToUpper() == "OPENDIALOG.SIZETOCONTENT")
                            {
                                val = item.FindPropertyValue<string>(SchemeProperties.InitialValue, null);
                            }
                        }
                        else if (item.RefName.ToUpper() == "SIZETOCONTENT")
                        {
                            val = item.FindPropertyValue<string>(SchemeProperties.InitialValue, null);
                        }
                        // Covers both a missing value, which is null, and an empty one.
                        if (!String.IsNullOrEmpty(val))
                        {
                            itemsvals.Add(item, val);
                        }
                    }
                });

                // Values are changed after the walk; any value other than the two old names is
                // left as it is.
                foreach (var kv in itemsvals)
                {
                    if (kv.Value == "ResizeWindow")
                    {
                        kv.Key.SetProperty(SchemeProperties.InitialValue, "RealSize");
                    }
                    if (kv.Value == "ResizeContent")
                    {
                        kv.Key.SetProperty(SchemeProperties.InitialValue, "SetSize");
                    }
                }
            }
        }

        /// <summary>
        /// Same conversion as the IO module step, but for protocols. Library protocols become
        /// ProtocolType and keep re-linked inheritance; system protocols get a Reference link to
        /// their resolved ancestor. It does not refresh libraries and has no alternative path.
        /// </summary>
        public void Update1_26_ProtocolToProtocolType()
        {
            using (OneStepLongOperation("update 1.29"))
            {
                ProjectInstance.RequestAllItems();

                var irefs = new List<Tuple<ItemInstance, string>>();
                // The system root is searched as SystemRoot, then Controllers, then Panels, so
                // several project layouts are covered.
                ItemInstance systemRoot = ProjectInstance.RootItem.FindChildByRefName("SystemRoot")
                                        ?? ProjectInstance.RootItem.FindChildByRefName("Controllers")
                                        ?? ProjectInstance.RootItem.FindChildByRefName("Panels");
                if (systemRoot != null)
                {
                    // собираем все протоколы
                    foreach (var proto in systemRoot.GetChildElements(SelbeLiaTypes.Protocol, true, 0))
                    {
                        var inherit = proto.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault();
                        if (inherit != null)
                        {
                            // если стоит наследование - запоминаем себя и путь к источнику наследования
                            irefs.Add(Tuple.Create(proto, inherit.FullRefName));
                        }
                    }
                }

                ItemInstance modRoot = ProjectInstance.RootItem.FindChildByRefName("Protocols")
                                    ?? ProjectInstance.RootItem.FindChildByRefName("LibraryRoot/ProjectLibrary/Protocols");
                var irefs2 = new List<Tuple<ItemInstance, string>>();
                if (modRoot != null)
                {
                    foreach (var module in modRoot.GetUngrouppedChildElements(SelbeLiaTypes.Protocol))
                    {
                        var inherit = module.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault();
                        if (inherit != null)
                        {
                            irefs2.Add(Tuple.Create(module, inherit.FullRefName));
                        }

                        module.ChangeItemType(SelbeLiaTypes.ProtocolType, true, false, null, NotifyItemEventFlags.None);
                    }
                }

                // Unresolved ancestor paths are skipped, keeping the existing link.
                foreach (var movepair in irefs2)
                {
                    var inherit = ProjectInstance.RootItem.FindChildByRefName(movepair.Item2);
                    if (inherit != null)
                    {
                        var currentInherit = movepair.Item1.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault();

                        if (inherit != currentInherit)
                        {
                            if (currentInherit != null)
                            {
                                ProjectInstance.DeleteLink(CommonLinks.Inherit, movepair.Item1, currentInherit, false);
                            }
                            ProjectInstance.AddLink(CommonLinks.Inherit, movepair.Item1, inherit, false);
                        }
                    }
                }

                foreach (var movepair in irefs)
                {
                    var inherit = ProjectInstance.RootItem.FindChildByRefName(movepair.Item2);
                    if (inherit != null)
                    {
                        var currentInherit = movepair.Item1.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault();
                        if (currentInherit != null)
                        {
                            ProjectInstance.DeleteLink(CommonLinks.Inherit, movepair.Item1, currentInherit, false);
                        }
                        // Unlike the module step, an existing Reference link is replaced only when
                        // it points elsewhere, so running the step again does not add duplicate
                        // links.
                        var refItem = movepair.Item1.FollowLink(CommonLinks.Reference, LinkDirection.Forward).FirstOrDefault();
                        if (refItem != inherit)
                        {
                            if (refItem != null)
                            {
                                ProjectInstance.DeleteLink(CommonLinks.Reference, movepair.Item1, refItem, false);
                            }
                            ProjectInstance.AddLink(CommonLinks.Reference, movepair.Item1, inherit, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes view parameters of subtype Resource displayed as "Изображение фона" unless their
        /// DefId is 22, and deletes every parameter of OpenWindow actions except WindowID, OpenNew
        /// and FrameID.
        /// </summary>
        public void Update1_26_CorrectViewResourceParameter()
        {
            using (OneStepLongOperation("update 1.26"))
            {
                ProjectInstance.RequestAllItems();

                var listToDelete = new List<ItemInstance>();
                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    if (item.ItemType.TypeName == "SelbeLia.View.Param" && item.SubTypeName == "Resource" && item.DisplayName == "Изображение фона" && item.ManagementService.DefId != 22)
                    {
                        listToDelete.Add(item);
                    }
                    if (item.ItemType.TypeName == "SelbeLia.View.Action.OpenWindow")
                    {
                        foreach (ItemInstance param in item.OrderedChilds)
                        {
                            if (param.SubTypeName == "WindowID" || param.SubTypeName == "OpenNew" || param.SubTypeName == "FrameID") continue;
                            listToDelete.Add(param);
                        }
                    }
                });
                // Deleted only after the walk. An item matching both conditions would appear twice
                // in the list.
                foreach (ItemInstance param in listToDelete)
                {
                    param.ManagementService.Delete();
                }
            }
        }

        /// <summary>
        /// Rescales opacity from the 0..1 range to percent. A stored "0.5" becomes 50 and "1"
        /// becomes 100. Values above 1 are taken as already converted and left alone, and 0 is
        /// skipped because it is the same in both scales.
        /// </summary>
        public void Update1_28_OpacityConverter()
        {
            using (OneStepLongOperation("update 1.28"))
            {
                ProjectInstance.RequestAllItems();
                var listToChange = new Dictionary<ItemInstance, double>();
                ProjectInstance.RootItem.NavigateChilds(item =>
                    {
                        if (item.SubTypeName.ToUpper() == "OPACITY")
                        {
                            string InitialValue = item.FindPropertyValue<string>(SchemeProperties.InitialValue, null);
                            double val;
                            // Double.TryParse uses the current culture, so the decimal separator
                            // that parses depends on the machine running the conversion.
                            if (!String.IsNullOrEmpty(InitialValue) && Double.TryParse(InitialValue, out val))
                            {
                                if (val <= 1 && val != 0)
                                {
                                    listToChange.Add(item, val);
                                }
                            }
                        }
                        // For connections that animate opacity, the interpolation points are
                        // rescaled too: Source values when the connection's input end is an
                        // opacity, Target values when its output end is one.
                        if (item.ItemType.TypeName == "SelbeLia.View.Connection")
                        {
                            // Анимированное изменение значения
                            ItemInstance inlink = item.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).FirstOrDefault();
                            if (inlink != null && inlink.SubTypeName.ToUpper() == "OPACITY")
                            {
                                // The interpolation node is taken to be the connection's first
                                // ordered child.
                                ItemInstance interpolation = item.OrderedChilds.FirstOrDefault();
                                if (interpolation != null)
                                {
                                    foreach (ItemInstance point in interpolation.OrderedChilds)
                                    {
                                        if (point.ItemType.TypeName == "SelbeLia.View.InterpolationPoint")
                                        {
                                            ItemInstance svalat = point.OrderedChilds.FirstOrDefault(child => child.SubTypeName == "Source");
                                            if (svalat != null)
                                            {
                                                string InitialValue = svalat.FindPropertyValue<string>(SchemeProperties.InitialValue, null);
                                                double val;
                                                if (!String.IsNullOrEmpty(InitialValue) && Double.TryParse(InitialValue, out val))
                                                {
                                                    if (val <= 1 && val != 0)
                                                    {
                                                        listToChange.Add(svalat, val);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            ItemInstance outlink = item.FollowLink(SchemeLinks.OutLink, LinkDirection.Forward).FirstOrDefault();
                            if (outlink != null && outlink.SubTypeName.ToUpper() == "OPACITY")
                            {
                                ItemInstance interpolation = item.OrderedChilds.FirstOrDefault();
                                if (interpolation != null)
                                {
                                    foreach (ItemInstance point in interpolation.OrderedChilds)
                                    {
                                        if (point.ItemType.TypeName == "SelbeLia.View.InterpolationPoint")
                                        {
                                            ItemInstance svalat = point.OrderedChilds.FirstOrDefault(child => child.SubTypeName == "Target");
                                            if (svalat != null)
                                            {
                                                string InitialValue = svalat.FindPropertyValue<string>(SchemeProperties.InitialValue, null);
                                                double val;
                                                if (!String.IsNullOrEmpty(InitialValue) && Double.TryParse(InitialValue, out val))
                                                {
                                                    if (val <= 1 && val != 0)
                                                    {
                                                        listToChange.Add(svalat, val);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }, true);
                foreach (var kv in listToChange)
                {
                    // The new value is written as a double, not a string.
                    kv.Key.SetProperty(SchemeProperties.InitialValue, kv.Value * 100);
                }
            }
        }
        
        /// <summary>
        /// Replaces the value list "~Avary~Warning" with "~Alarm~Warning" on items whose subtype is
        /// SVG:AvaryBorder:Class. Both are compared case-insensitively, and the new text is written
        /// in the fixed casing.
        /// </summary>
        public void Update1_30_CommonAvaryConverter()
        {
            using (OneStepLongOperation("update 1.30"))
            {
                ProjectInstance.RequestAllItems();

                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    if (item.SubTypeName.ToUpper() == "SVG:AVARYBORDER:CLASS")
                    {
                        object val = item.FindPropertyValue("ValuesList");
                        if (val != null && val.ToString().ToUpper() == "~AVARY~WARNING")
                        {
                            item.SetProperty("ValuesList", "~Alarm~Warning");
                        }
                    }
                }, true);
            }
        }

        /// <summary>
        /// Only resets the bitmap cache so images are rendered again with the current code. A
        /// missing cache service is allowed.
        /// </summary>
        public void Update1_31_ClearImageCache()
        {
            using (OneStepLongOperation("update 1.31"))
            {
                // Обновляем вдруг код изменился (Нужно для обновления виджетов)
                var imageCacheService = ProjectInstance.GetService<IBitmapCacheService>();
                if (imageCacheService != null)
                    imageCacheService.ResetCache();
            }
        }

        /// <summary>
        /// Converts stored enum values from the member's RefName to its DisplayName. For example, a
        /// value "Top" on an enum whose member has RefName "Top" and DisplayName "Upper" becomes
        /// "Upper". Values that match no member stay unchanged.
        /// </summary>
        public void Update1_33_ConvertEnumValues()
        {
            using (OneStepLongOperation("update 1.33"))
            {
                ProjectInstance.RequestAllItems();
                // Libraries are refreshed first so that enum types defined there resolve.
                UpdateAllLibs();
                var Dict = new Dictionary<ValueTypeService, string>();
                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    var valService = item.GetService<ValueTypeService>();
                    if (valService != null)
                    {
                        if (valService.IsEnum)
                        {
                            var enumType = valService.ComplexType;
                            if (enumType != null)
                            {
                                foreach (var enumItem in enumType.Childs)
                                {
                                    // The first member whose RefName matches wins, and the break
                                    // stops the search.
                                    if (valService.Value != null && enumItem.RefName == valService.Value.ToString())
                                    {
                                        Dict.Add(valService, enumItem.DisplayName);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Each visited item's cache is cleared, so values are read fresh during this
                    // pass.
                    item.ClearCache();
                });
                foreach (var kv in Dict)
                {
                    // The cache is cleared again just before the write, then the new value is
                    // assigned.
                    kv.Key.ItemInstance.ClearCache();
                    kv.Key.Value = kv.Value;
                }
            }
        }

        /// <summary>
        /// For every MessageField item, writes its localized message text as its InitialValue, and
        /// writes a field type computed from the unlocalized text into the sibling FieldType item.
        /// </summary>
        public void Update1_34_ConvertAlarmFields()
        {
            using (OneStepLongOperation("update 1.34"))
            {
                ProjectInstance.RequestAllItems();
                UpdateAllLibs();
                var alarmTypes = EnumLocalizeHelper.GetAlarmTypes(ProjectInstance);
                var Dict = new Dictionary<ItemInstance, string>();
                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    if (item.RefName == "MessageField")
                    {
                        var alarmRes = EnumLocalizeHelper.LocalizeMessageField(item, alarmTypes);
                        if (!string.IsNullOrEmpty(alarmRes))
                        {
                            Dict.Add(item, alarmRes);
                        }
                        ItemInstance resObject = null;
                        // The unlocalized text is what GetFieldSTType receives, so the computed
                        // type does not depend on the current language; its resObject output is
                        // not used.
                        string un = EnumLocalizeHelper.UnLocalizeMessageField(item, alarmTypes);
                        var newFieldType = FieldValueService.GetFieldSTType(item, un, out resObject);
                        var fieldTypeInstance = item.Parent.FindChildByRefName("FieldType");
                        if(fieldTypeInstance != null)
                        {
                            Dict.Add(fieldTypeInstance, newFieldType);
                        }
                    }
                });
                // Values are written after the walk, each after its item's cache is cleared.
                foreach (var kv in Dict)
                {
                    kv.Key.ClearCache();
                    kv.Key.SetProperty(SchemeProperties.InitialValue, kv.Value);
                }
            }
        }

        /// <summary>
        /// Groups a controller's HMI nodes under GroupHMI. Data sources, resources and mnemoschemes
        /// move into matching GroupHMI children, and the properties of the old start-screen node
        /// are copied to MainScreen.
        /// </summary>
        public void Update1_36_ConvertVisualizationGroup()
        {
            using (OneStepLongOperation("update 1.36"))
            {
                // Без этого не происходит обращения к item.OrderedChilds и соответствующей выгрузки свойств
                ProjectInstance.RequestAllItems();

                ItemInstance systemRoot = ProjectInstance.RootItem.FindChildByRefName("SystemRoot");
                if (systemRoot != null)
                {
                    foreach (ItemInstance controller in SelbeLiaUtils.GetProjectControllers(ProjectInstance))
                    {
                        // Children are updated first, so the GroupHMI definition and current nodes
                        // are in place before searching.
                        controller.ManagementService.UpdateChilds(NotifyLoadItemReason.Update);

                        var GroupHMI = controller.FindChildByRefName("GroupHMI");
                        if (GroupHMI == null)
                        {
                            // A missing GroupHMI is created from the controller's child
                            // definitions; controllers whose configuration has no such definition
                            // are skipped.
                            ChildItemDef groupHMI = controller.ManagementService.Config.ChildItems.FindChildDefForRefName("GroupHMI");
                            if (groupHMI == null)
                            {
                                continue;
                            }
                            GroupHMI = controller.ManagementService.InsertChildDef(groupHMI);
                        }

                        // The old nodes are found by DefId 22, 30, 40 and 3. A node that is absent
                        // is simply not converted.
                        ItemInstance datasources = controller.OrderedChilds.FirstOrDefault(item => item.ManagementService.DefId == 22);
                        ItemInstance resourcesRoot = controller.OrderedChilds.FirstOrDefault(item => item.ManagementService.DefId == 30);
                        ItemInstance mnemoRoot = controller.OrderedChilds.FirstOrDefault(item => item.ManagementService.DefId == 40);
                        ItemInstance viewRoot = controller.OrderedChilds.FirstOrDefault(item => item.ManagementService.DefId == 3);

                        if (GroupHMI != null)
                        {
                            if (datasources != null)
                            {
                                foreach (var src in datasources.OrderedChilds.ToArray())
                                {
                                    // The target is looked up again for each child by RefName
                                    // "HMIDataSources" inside GroupHMI.
                                    src.ManagementService.MoveTo(GroupHMI.FindChildByRefName("HMIDataSources"));
                                }
                                datasources.ManagementService.Delete();
                            }
                            if (resourcesRoot != null)
                            {
                                foreach (var res in resourcesRoot.OrderedChilds.ToArray())
                                {
                                    res.ManagementService.MoveTo(GroupHMI.FindChildByRefName("Resources"));
                                }
                                resourcesRoot.ManagementService.Delete();
                            }
                            if(mnemoRoot != null)
                            {
                                // Перенос загрузочного окна
                                var MainScreen = GroupHMI.FindChildByRefName("MainScreen");
                                // Walks the internal property table directly and copies every
                                // property except DefId and SiblingIndex, so MainScreen keeps its
                                // own identity and position. CopyPropertyIfDefined still skips
                                // values equal to the defaults.
                                foreach (KeyValuePair<PropertyType, PropertyInstance> prop in mnemoRoot._properties)
                                {
                                    if (prop.Key.TypeName == "DefId" ||
                                        prop.Key.TypeName == "SiblingIndex")
                                        continue;
                                    CopyPropertyIfDefined(mnemoRoot, MainScreen, prop.Key);
                                }
                                mnemoRoot.ManagementService.Delete();
                            }
                            if (viewRoot != null)
                            {
                                foreach (var mnesource in viewRoot.OrderedChilds.ToArray())
                                {
                                    mnesource.ManagementService.MoveTo(GroupHMI.FindChildByRefName("Mnemoschemes"));
                                }
                                viewRoot.ManagementService.Delete();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reverse of Update1_33: enum values stored as a member's DisplayName are rewritten to
        /// that member's RefName.
        /// </summary>
        public void Update1_38_ConvertEnumValuesToEnglish()
        {
            using (OneStepLongOperation("update 1.38"))
            {
                ProjectInstance.RequestAllItems();
                UpdateAllLibs();
                var Dict = new Dictionary<ValueTypeService, string>();
                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    var valService = item.GetService<ValueTypeService>();
                    if (valService != null)
                    {
                        if (valService.IsEnum)
                        {
                            var enumType = valService.ComplexType;
                            if (enumType != null)
                            {
                                foreach (var enumItem in enumType.Childs)
                                {
                                    // Matches DisplayName exactly; the first matching member wins.
                                    if (valService.Value != null && enumItem.DisplayName == valService.Value.ToString())
                                    {
                                        Dict.Add(valService, enumItem.RefName);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    item.ClearCache();
                });
                foreach (var kv in Dict)
                {
                    kv.Key.ItemInstance.ClearCache();
                    kv.Key.Value = kv.Value;
                }
            }
        }

        public void Update1_39_CorrectEnumValues()
        {
            using (OneStepLongOperation("update 1.39"))
            {
            }
        }

        /// <summary>
        /// For controllers whose GroupHMI/Mnemoschemes node is empty and whose MainScreen has no
        /// incoming Reference link, links the first view of every Object-type controller object to
        /// MainScreen. Controllers failing any of these checks are skipped.
        /// </summary>
        public void Update1_40_SetStartupMnemo()
        {
            using (OneStepLongOperation("update 1.40"))
            {
                ItemInstance systemRoot = ProjectInstance.RootItem.FindChildByRefName("SystemRoot");
                if (systemRoot == null)
                    return;

                foreach (ItemInstance ctrl in SelbeLiaUtils.GetProjectControllers(ProjectInstance))
                {
                    ItemInstance groupHMI = ctrl.FindChildByRefName("GroupHMI");
                    if (groupHMI == null)
                        continue;

                    ItemInstance mnemosRoot = groupHMI.FindChildByRefName("Mnemoschemes");
                    if (mnemosRoot == null)
                        continue;

                    if (mnemosRoot.Childs.Count > 0)
                        continue;

                    ItemInstance MainScreen = groupHMI.FindChildByRefName("MainScreen");
                    if (MainScreen == null)
                        continue;

                    // Backward Reference links are links from other items to MainScreen; if any
                    // exist, a start view is already set and the controller is skipped.
                    var links = MainScreen.FollowLink(CommonLinks.Reference, LinkDirection.Backward);

                    if (links.Any())
                        continue;

                    List<Tuple<ItemInstance, bool>> all = POUConfigCreatorHlp.GetAllControllerObjects(ctrl);

                    foreach (var o in all.Where(o => o.Item1.ItemType.Is(SelbeLiaTypes.Object)))
                    {
                        // Objects without a view are skipped; only the first view of each object
                        // is linked.
                        var view = ViewService.GetObjectViews(o.Item1).FirstOrDefault();
                        if (view == null)
                            continue;
                        ProjectInstance.AddLink(CommonLinks.Reference, view, MainScreen, false);
                    }
                }
            }
        }

        /// <summary>
        /// Moves every item with subtype PanelDataSource that is not already in a "Parameters" node
        /// into its sibling "Parameters" node. Items without such a sibling stay where they are.
        /// </summary>
        public void Update1_41_MovePanelDataSource()
        {
            using (OneStepLongOperation("update 1.41"))
            {
                ProjectInstance.RequestAllItems();
                Dictionary<ItemInstance, ItemInstance> changes = new Dictionary<ItemInstance, ItemInstance>();
                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    if (item.SubTypeName == "PanelDataSource" && item.Parent.RefName != "Parameters")
                    {
                        ItemInstance p = item.Parent.FindChildByRefName("Parameters");
                        if (p != null)
                        {
                            changes.Add(item, p);
                        }
                    }
                });
                foreach (var change in changes)
                {
                    change.Key.ManagementService.MoveTo(change.Value);
                }
            }
        }

        /// <summary>
        /// Derives the new execution properties from the old execute-type values, for programs
        /// through SetProgramExecutePropery and for Object-type items through
        /// SetObjectExecuteProperty.
        /// </summary>
        public void Update1_42_ChangeExecutionProperties()
        {
            using (OneStepLongOperation("update 1.42"))
            {
                ProjectInstance.RequestAllItems();
                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    if (ItemTypeChecker.IsProgram(item))
                    {
                        // Переименованные программы в прошлых версиях
                        // Программ, как таковых, не существовало, поэтому нужно в ручную задать параметры выполнения исходя из старых параметров
                        // выполнения FB/функции.
                        SetProgramExecutePropery(item);
                    }

                    if (item.ItemType.Is(SelbeLiaTypes.Object))
                    {
                        SetObjectExecuteProperty(item);
                    }
                });
            }
        }

        /// <summary>
        /// Turns incoming Reference links on screens around. Every link source→screen is removed,
        /// and for the first source found outside LibraryRoot in the whole project a link
        /// screen→source is added.
        /// </summary>
        public void Update1_43_ChangeStartScreenDirection()
        {
            using (OneStepLongOperation("update 1.43"))
            {
                ItemInstance libRoot = ProjectInstance.RootItem.FindChildByRefName("LibraryRoot");
                // Shared across all screens, so at most one reversed link is added for the whole
                // project. All other incoming links are only removed.
                bool startWinUpdated = false;
                // Перенаправление ссылок на корневые окна
                ProjectInstance.RequestAllItems();
                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    if (item.ItemType.Is(ViewTypes.Screen))
                    {
                        // Snapshot, because the loop deletes the links it follows.
                        foreach (ItemInstance sourceItem in item.FollowLink(CommonLinks.Reference, LinkDirection.Backward).ToArray())
                        {
                            if (sourceItem != null)
                            {
                                item.ProjectInstance.DeleteLink(CommonLinks.Reference, sourceItem, item);
                                if (!startWinUpdated)
                                {
                                    if (libRoot == null || !sourceItem.HasParent(libRoot, false))
                                    {
                                        item.ProjectInstance.AddLink(CommonLinks.Reference, item, sourceItem);
                                        startWinUpdated = true;
                                    }
                                }
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Converts ObjectUID items outside LibraryRoot into usage parameters. Each of their
        /// forward Reference links is replaced with a view connection in the enclosing mnemo's
        /// connections node, running from the referenced item to this parameter.
        /// </summary>
        public void Update1_44_ObjectUIDType()
        {
            using (OneStepLongOperation("update 1.44"))
            {
                ItemInstance libRoot = ProjectInstance.RootItem.FindChildByRefName("LibraryRoot");

                ProjectInstance.RequestAllItems();
                ProjectInstance.RootItem.NavigateChilds(item =>
                {
                    if (item.RefName == "ObjectUID" && !item.HasParent(libRoot, false))
                    {
                        // The type is looked up by name on each match; the type change uses
                        // NotifyItemEventFlags.None.
                        ItemType type = TypesManager.Instance.GetItemType("SelbeLia.View.UsageParam");
                        item.ChangeItemType(type, true, false, null, NotifyItemEventFlags.None);
                        // Инстанс был дан в представлении, необходимо заново вернуть необходимые связи
                        foreach (ItemInstance otherSide in item.FollowLink(CommonLinks.Reference, LinkDirection.Forward).ToArray())
                        {
                            if (otherSide != null)
                            {
                                item.ProjectInstance.DeleteLink(CommonLinks.Reference, item, otherSide);

                                // Without an enclosing mnemo or its ViewService, the Reference
                                // link is still removed and no connection replaces it.
                                ItemInstance mnemo = item.FindParent(ViewTypes.BaseMnemoType, false);
                                if (mnemo != null)
                                {
                                    var viewService = mnemo.GetService<ViewService>();
                                    if (viewService != null)
                                    {
                                        ItemInstance connections = viewService.ConnectionsNode;
                                        // Adds a ViewConnection item whose InLink goes to the old
                                        // reference target and whose OutLink goes to this
                                        // parameter. The returned item is not used further.
                                        ItemInstance connection = ProjectInstance.ManagementService.AddLinkAsItemInstance(connections, ViewTypes.ViewConnection, SchemeLinks.InLink, SchemeLinks.OutLink, otherSide, item);
                                    }
                                }
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Maps the stored old object execute type to the new properties. No disables execution;
        /// ControllerTask and ScreenTask set the execute place. A missing value or an int with no
        /// case here changes nothing.
        /// </summary>
        void SetObjectExecuteProperty(ItemInstance obj)
        {
            object objectExecuteType = obj.FindPropertyValue(SchemeProperties.ObjectExecuteTypeProperty);
            if (objectExecuteType is null)
                return;

            // The value is unboxed as int and read through OldObjectExecuteTypes, so its members
            // must keep their order: No=0, ControllerTask=1, ScreenTask=2.
            switch ((OldObjectExecuteTypes)(int)objectExecuteType)
            {
                case OldObjectExecuteTypes.No:
                    obj.SetProperty(SchemeProperties.ObjectDisableExecutionProperty, true);
                    break;
                case OldObjectExecuteTypes.ControllerTask:
                    obj.SetProperty(SchemeProperties.ExecutePlaceProperty, ExecutePlaces.ControllerTask);
                    break;
                case OldObjectExecuteTypes.ScreenTask:
                    obj.SetProperty(SchemeProperties.ExecutePlaceProperty, ExecutePlaces.ScreenTask);
                    break;
            }
        }

        /// <summary>
        /// Maps the old function-block execute type onto programs. No becomes
        /// FBExecuteTypes.OnCall, and the three task values set the matching execute place.
        /// </summary>
        void SetProgramExecutePropery(ItemInstance prog)
        {
            object oldExecType = prog.FindPropertyValue(SchemeProperties.ExecuteTypeProperty);
            if (oldExecType is null)
                return;

            // Unboxed as int and read through OldFBExecuteTypes, whose order defines the stored
            // numbers: No=0, ObjectTask=1, ControllerTask=2, ScreenTask=3.
            switch ((OldFBExecuteTypes)(int)oldExecType)
            {
                case OldFBExecuteTypes.No:
                    prog.SetProperty(SchemeProperties.FBExecuteTypeProperty, FBExecuteTypes.OnCall);
                    break;
                case OldFBExecuteTypes.ControllerTask:
                    prog.SetProperty(SchemeProperties.ExecutePlaceProperty, ExecutePlaces.ControllerTask);
                    break;
                case OldFBExecuteTypes.ObjectTask:
                    prog.SetProperty(SchemeProperties.ExecutePlaceProperty, ExecutePlaces.ObjectTask);
                    break;
                case OldFBExecuteTypes.ScreenTask:
                    prog.SetProperty(SchemeProperties.ExecutePlaceProperty, ExecutePlaces.ScreenTask);
                    break;
            }
        }

        /// <summary>
        /// Stored integer values of the old execute type; reordering these members would change how
        /// saved projects are read.
        /// </summary>
        public enum OldFBExecuteTypes
        {
            No,
            ObjectTask,
            ControllerTask,
            ScreenTask
        }

        /// <summary>
        /// Stored integer values of the old object execute type. This enum has no ObjectTask, so
        /// ControllerTask is 1 here but 2 in OldFBExecuteTypes.
        /// </summary>
        public enum OldObjectExecuteTypes
        {
            No,
            ControllerTask,
            ScreenTask
        }

        /// <summary>
        /// Two-step conversion: deletes empty event groups in view usages, then redirects links for
        /// image controls through Update1_45_MoveImages.RedirectLinks. Each step gets its own
        /// nested progress scope.
        /// </summary>
        public void Update1_45()
        {
            int k = 0;

            using var longOperation = StepsLongOperation("update 1.45", 2);

            ProjectInstance.RequestAllItems();

            // The first step's progress is sized by _treeCount, and each visited ViewUsage ticks
            // it once.
            using (var progress = LongOperationsHelper.StartNestedOrStub(longOperation, "Удаление событий без действий", _treeCount.Value))
            {
                DeleteEmptyEvents1_45(ProjectInstance.RootItem, progress, ref k);
            }

            // The counter restarts for the second step; the second step does not use it.
            k = 0;

            using (var progress = LongOperationsHelper.StartNestedOrStub(longOperation, "Перенесение связей контролов-картинок", 1))
            {
                Update1_45_MoveImages.RedirectLinks(ProjectInstance, progress);
            }
        }

        /// <summary>
        /// Recursive walk. At a ViewUsage it cleans that usage's UsageEvents groups and stops
        /// descending. A library reference that cannot save changes is only counted through
        /// FakeProgress1_45. Any other item recurses into a snapshot of its children.
        /// </summary>
        private void DeleteEmptyEvents1_45(ItemInstance itemInstance, ILongOperation longOperation, ref int k)
        {
            var itemType = itemInstance.ItemType.TypeName;
            var libraryService = itemInstance.GetService<LibraryReferenceService>();

            if (itemType == ViewTypes.ViewUsage.TypeName)
            {
                // k counts visited usages through the ref parameter, alongside the progress tick.
                k++;
                longOperation.Tick(1);
                var childs = itemInstance.Childs;
                if (childs == null || childs.Count == 0) return;

                var events = childs.FirstOrDefault(x => x.ItemType.TypeName == ViewTypes.UsageEvents.TypeName);

                if (events == null) return;

                // Copied, because groups are deleted while looping.
                var groups = events.Childs.ToSomeArray();

                foreach (var group in groups)
                {
                    // A group without children is deleted. A group with more than one child is
                    // kept. A group whose only child has a type name containing "Parameters" is
                    // deleted with NotifyItemEventFlags.None.
                    if (!group.HasChilds)
                    {
                        group.ManagementService.Delete();
                    }
                    else if (group.Childs?.Count > 1) { }
                    else if (group.Childs?.Count == 1 && group.Childs.First().ItemType.TypeName.Contains("Parameters"))
                    {
                        group.ManagementService.Delete(false, null, flags: NotifyItemEventFlags.None);
                    }
                }
            }
            else if (libraryService != null && !libraryService.CanSaveChanges)
            {
                // Usages in read-only libraries are not changed, but are counted so the progress
                // still advances for them.
                FakeProgress1_45(itemInstance, longOperation, ref k);
            }
            else
            {
                // A null child list becomes an empty array, so leaf items end the recursion.
                var childs = itemInstance.Childs?.ToArray() ?? new ItemInstance[] { };
                foreach (var child in childs)
                {
                    DeleteEmptyEvents1_45(child, longOperation, ref k);
                }
            }
        }

        /// <summary>
        /// Ticks the progress once per ViewUsage under the given item without changing anything; it
        /// does not descend into a usage's own children.
        /// </summary>
        private void FakeProgress1_45(ItemInstance itemInstance, ILongOperation longOperation, ref int k)
        {
            var itemType = itemInstance.ItemType.TypeName;

            if (itemType == ViewTypes.ViewUsage.TypeName)
            {
                k++;
                longOperation.Tick(1);
                return;
            }
            var childs = itemInstance.Childs;
            foreach (var child in childs)
            {
                FakeProgress1_45(child, longOperation, ref k);
            }
        }

        /// <summary>
        /// Opens a one-step progress scope with a nested scope of size 0 and ticks it once; no
        /// project data is changed.
        /// </summary>
        public void Update1_46_ControlOptimization()
        {
            using var longOperation = OneStepLongOperation("update 1.46");
            using var progress = LongOperationsHelper.StartNestedOrStub(longOperation, 0);
            progress.Tick(1);
        }

        /// <summary>
        /// Three-step progress. Items are requested, then library controls are optimized with
        /// progress sized by _treeCount, then optimized items that are not view types are restored,
        /// both through Update1_47.
        /// </summary>
        public void Update1_47_OptimizeLibs_RestoreOptimizedNonViewTypes()
        {
            using var longOperation = StepsLongOperation("update 1.47", 3);
            longOperation.DisplayText("Запрос элементов");
            ProjectInstance.RequestAllItems();

            // Ticks the outer operation with the label of the next phase before its nested scope
            // opens.
            longOperation.Tick("оптимизация контрола");

            using (var progress = LongOperationsHelper.StartNestedOrStub(longOperation, "оптимизация контрола", _treeCount.Value))
            {
                Update1_47.OptimizeLibsControls(ProjectInstance, _treeCount.Value, progress);
            }

            using (var progress = LongOperationsHelper.StartNestedOrStub(longOperation, "восстановление элементов", 0))
            {
                Update1_47.RestoreOptimizedNonViewTypes(ProjectInstance, progress);
            }
        }

        /// <summary>
        /// Clears the filter results cached by ProjectCacheService; the ?. makes a missing service
        /// a no-op.
        /// </summary>
        public void Update1_48_ClearFilterCachedResults()
        {
            var progressService = ProjectInstance.GetService<ProjectCacheService>();
            progressService?.CachedResults.Clear();
        }

        /// <summary>
        /// Clears the renderer cache, only when the UI is enabled; without UI the renderer service
        /// is not requested.
        /// </summary>
        public void Update1_50_ClearCache()
        {
            var uiService = ProjectInstance.GetService<IUIService>();
            if (uiService.EnableUI)
            {
                var renderer = ProjectInstance.GetService<RendererService>();
                renderer.ClearCache();
            }
        }

        /// <summary>
        /// Same renderer cache reset as Update1_50, run again as its own version step.
        /// </summary>
        public void Update1_51_ClearCache()
        {
            var uiService = ProjectInstance.GetService<IUIService>();
            if (uiService.EnableUI)
            {
                var renderer = ProjectInstance.GetService<RendererService>();
                renderer.ClearCache();
            }
        }

        /// <summary>
        /// Adds to list the journal usages under root that reference the HMI library item displayed
        /// as "Журнал" and have not explicitly turned UseArchive off. A usage without a UseArchive
        /// parameter gives null, which is not equal to false, so it is included. A null root adds
        /// nothing.
        /// </summary>
        private void AddArchJournals(ItemInstance root, List<ItemInstance> list, ItemInstance hmiLib)
        {
            if (root == null)
                return;
            foreach (ItemInstance viewUsage in root.GetChildElements(SelbeLia.View.Common.ViewTypes.JournalUsage, false, 0))
            {
                ItemInstance j = viewUsage.FollowLink(AlvaVio.Framework.Core.Common.CommonLinks.Reference, AlvaVio.Framework.Core.DataModel.Instances.LinkDirection.Forward).FirstOrDefault();
                // The reference target must be inside hmiLib and have the exact DisplayName
                // "Журнал"; journals referencing anything else are not offered for conversion.
                if (j != null && hmiLib.IsChild(j) && j.DisplayName == "Журнал")
                {
                    if (!Equals(viewUsage.FindChildByRefName("Parameters/UseArchive")?.GetService<SelbeLia.Scheme.Services.ValueType.ValueTypeService>().Value, false))
                    {
                        list.Add(viewUsage);
                    }
                }
            }
        }

        /// <summary>
        /// Для подгрузки названий журналов при конвертации
        /// </summary>
        public void Update1_52_ChangeJournals()
        {
            var uiServ = ProjectInstance.GetService<IUIService>();
            if (!uiServ.EnableUI) return;

            using var longOperation = OneStepLongOperation("update 1.52");

            ProjectInstance.RequestAllItems();

            ItemInstance hmiLibItem = ProjectInstance.RootItem.FindChildByRefName("LibraryRoot").FindChildByRefName("HMI");
            // The HMI library is refreshed before any lookup, so the archive journal control is
            // present in the cache when AskConvertJournals searches for it.
            hmiLibItem?.GetService<LibraryReferenceService>().RefreshLibrary(); //Закэшировал "Визуализация.Окна.Контролы.Архивный журнал"
            if (hmiLibItem == null) return;

            var archJournals = new List<ItemInstance>();
            {
                foreach (var lib in ProjectInstance.RootItem.FindChildByRefName("LibraryRoot").OrderedChilds)
                {
                    // Libraries whose reference reports CanSaveChanges as false are skipped; a
                    // library without a reference service gives null, which passes the check.
                    if (lib.GetService<LibraryReferenceService>()?.CanSaveChanges == false)
                        continue;
                    // Облако этого не умеет подгружать
                    AddArchJournals(lib, archJournals, hmiLibItem);
                }
                // First dialog covers libraries only; the list is cleared afterwards so the second
                // dialog shows only project journals.
                AskConvertJournals(archJournals, uiServ, hmiLibItem);
                archJournals.Clear();
            }
            // Journals under SystemRoot and ObjectRoot are gathered into the same, now empty, list
            // for the second dialog.
            AddArchJournals(ProjectInstance.RootItem.FindChildByRefName("SystemRoot"), archJournals, hmiLibItem);
            AddArchJournals(ProjectInstance.RootItem.FindChildByRefName("ObjectRoot"), archJournals, hmiLibItem);
            AskConvertJournals(archJournals, uiServ, hmiLibItem);
        }

        /// <summary>
        /// Права наследуют описания групп, для которых описание права не задано
        /// </summary>
        public void Update1_53_InheritChannelGroupTypes()
        {
            var systemRoot = ProjectInstance.RootItem.FindChildByRefName("SystemRoot");
            if (systemRoot == null) return;
            foreach (ItemInstance controller in systemRoot.GetUngrouppedChildElements(SelbeLiaTypes.Controller))
            {
                var ioPorts = controller.FindChildByRefName("IOPorts");
                if (ioPorts != null)
                {
                    foreach (ItemInstance channelGroup in ioPorts.GetChildElements(SelbeLiaTypes.ChannelGroup, true, 0))
                    {

                        foreach (var channel in channelGroup.GetUngrouppedChildElements(SelbeLiaTypes.Channel))
                        {
                            // Only channels holding their own AccessType value are reset; the
                            // others already inherit.
                            PropertyInstance prop = channel.FindProperty(Scheme.Common.SchemeProperties.AccessType);
                            if (prop != null)
                            {
                                channel.ResetProperty(Scheme.Common.SchemeProperties.AccessType);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows a dialog listing the journals by full name, all pre-checked. "Cancel" aborts the
        /// whole conversion with UserActionException, and "Convert" links each checked journal to
        /// the archive journal in the HMI library. An empty list shows nothing.
        /// </summary>
        private static void AskConvertJournals(List<ItemInstance> archJournals, IUIService uiserv, ItemInstance hmiLib)
        {
            if (archJournals.Count > 0)
            {
                // Order is significant: the result is compared with items[0] for convert and
                // items[2] for cancel. The second option, not to convert, falls through with no
                // change.
                string[] items = new[]
                {
                    // Порядок менять нельзя
                    "Конвертировать выбранные в архивный журнал",
                    "Не конвертировать",
                    "Отмена",
                };
                string[] ids = archJournals.Select(item => item.FullName).ToArray();
                // The check list is passed to the dialog and read back by index afterwards, so
                // entry i belongs to archJournals[i] and ids[i].
                List<bool> checkRes = new List<bool>(ids.Length);
                for (int i = 0; i < ids.Length; i++)
                {
                    checkRes.Add(true);
                }
                string res = uiserv.ShowDialog(
                    "Начиная с версии 1.2.5 журнал сообщений разделён на два: архивный и оперативный. По умолчанию журнал становится оперативным - по составу полей и настроек полностью совпадает с журналом предыдущих версий, за исключением функции отображения архивных данных. Архивный журнал отображает архивные сообщения, но имеет иной набор полей по сравнению с журналом прежних версий. Выберите, для каких журналов необходимо сменить тип на «Архивный журнал», (также можно вручную изменить тип журнала - щелкнуть по журналу правой кнопкой мыши, из контекстного меню выбрать «Сменить тип», в появившемся окне выбрать «Архивный журнал» или «Журнал»).",
                    items,
                    ids,
                    checkRes,
                    System.Windows.TextAlignment.Center
                );
                // Cancelling throws, which ends the current conversion instead of quietly leaving
                // journals unconverted.
                if (res == items[2])
                    throw new UserActionException("Отмена конвертации");
                if (res == items[0])
                {
                    // If the archive journal control is not found in the HMI library, nothing is
                    // converted even when the user chose to convert.
                    var archJournalInHMI = hmiLib.FindChildByFullDisplayName("Окна.Контролы.Архивный журнал");
                    if (archJournalInHMI == null)
                        return;
                    for (int i = 0; i < ids.Length; i++)
                    {
                        if (checkRes[i])
                        {
                            var archJournal = archJournals[i];
                            // Sets the forward Reference link of each checked journal to the
                            // archive journal control.
                            archJournal.GetService<LinksManagementService>().SetLink(CommonLinks.Reference, archJournalInHMI, LinkDirection.Forward);
                        }
                    }
                }
            }
        }
    }
}
