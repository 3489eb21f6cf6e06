/*
 * Decides whether two project items may be joined by a view binding and, when allowed, records the
 * binding as a connection item under the owning view's connections node, sometimes with an
 * interpolation converter. CreateLink puts the pair in a fixed direction by swapping events,
 * program IDs and reference parameters, rejects forbidden pairs, and hands the result to AddLink.
 * AddLink finds the owning view with FindMnemoscheme, checks for duplicates and expanded arrays,
 * and then creates the connection, unit format, converter and program call parameters inside a
 * transaction. Connect uses each item's DirectionRole to choose which side calls CreateLink.
 * CanInsertSnapshot applies the same one-view rule to pasted links.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.ScaleType;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;
using SelbeLia.View.Common;
using SelbeLia.View.Model;
using SelbeLia.View.Properties;
using SelbeLia.View.Types;


namespace SelbeLia.View.Services
{
    using Resources = SelbeLia.View.Properties.Resources;
    [Browsable(false)]
    [DisplayName("Сервис создания связей динамизации переменных")]
    [Description("Перехватывает и обрабатывает Drop и DragOver с проверкой правил создания связей динамизации переменных")]
    [AlvaVio.Framework.Core.Services.ServiceDefinitionAttribute(typeof(SelbeLia.Scheme.Services.CreateIOLinkServiceConfig))]
    public class CreateViewLinkService : BaseCreateIOLinkService
    {
        /// <summary>
        /// RefName values that mark reference parameters. HasReferenceRefName compares them
        /// case-insensitively, and IsReference compares them exactly.
        /// </summary>
        public const string ReferenceRefName = "ReferenceParameter";
        public const string ObjectUIDRefName = "ObjectUID";
        public const string OutReferenceRefName = "OutReferenceParameter";

        /// <summary>
        /// Upper-cases both sides, so "objectuid" also matches. A null RefName becomes an empty
        /// string, which matches neither name.
        /// </summary>
        public bool HasReferenceRefName(AlvaVio.Framework.Core.DataModel.Instances.ItemInstance inst)
        {
            string refName = (inst.RefName ?? "").ToUpper();
            return refName == ReferenceRefName.ToUpper() || refName == ObjectUIDRefName.ToUpper();
        }

        /// <summary>
        /// Sets the inherited VarUsageType to the view usage parameter type, so this service works
        /// with view usage parameters.
        /// </summary>
        public CreateViewLinkService()
        {
            VarUsageType = SelbeLia.View.Common.ViewTypes.UsageParam;
        }

        /// <summary>
        /// Returns true only when exactly one side is an array whose complex type has
        /// VarExpandValue set. Through the ref parameters, the expanded array always ends up as
        /// source. For example, a scalar source and an expanded-array target are swapped, and the
        /// method returns true. When both sides or neither side are expanded, it returns false
        /// without swapping. A PanelDataSource target is refused before any check.
        /// </summary>
        private bool CanAddArrayElement(ref ItemInstance source, ref ItemInstance target)
        {
            if (target.RefName == "PanelDataSource")
            {
                return false;
            }
            bool IsSourceArrayExpand = false;
            bool IsTargetArrayExpand = false;
            ValueTypeService serviceSource = source.GetService<ValueTypeService>();
            if (serviceSource != null && serviceSource.ComplexType != null && serviceSource.ComplexType.ItemType.Is(SchemeTypes.Array) && serviceSource.ComplexType.GetPropertyValue<bool>(SchemeProperties.VarExpandValue))
            {
                IsSourceArrayExpand = true;
            }
            ValueTypeService serviceTarget = target.GetService<ValueTypeService>();
            if (serviceTarget != null && serviceTarget.ComplexType != null && serviceTarget.ComplexType.ItemType.Is(SchemeTypes.Array) && serviceTarget.ComplexType.GetPropertyValue<bool>(SchemeProperties.VarExpandValue))
            {
                IsTargetArrayExpand = true;
            }
            // This swap lets AddLink add the new array element under source, whichever side the
            // user dragged from.
            if (IsTargetArrayExpand && !IsSourceArrayExpand)
            {
                ItemInstance temp = source;
                source = target;
                target = temp;
            }
            if (IsSourceArrayExpand != IsTargetArrayExpand)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns whether the pair may be linked. When createLink is true, AddLink also creates
        /// the link. The checks run in order, and later reference checks overwrite isLinkExit, so
        /// changing their order changes which pairs are accepted.
        /// </summary>
        public override bool CreateLink(ItemInstance source, ItemInstance target, bool createLink, string modifier)
        {
            if (source == target) return false;
            // An event dropped onto a MethodID item is swapped, so the MethodID item becomes
            // source.
            if (source.ItemType.Is(SelbeLia.View.Common.ViewTypes.Event) && target.RefName == "MethodID")
            {
                ItemInstance temp = target;
                target = source;
                source = temp;
            }

            // When a program (POU type or POU declaration) is paired with a ProgramID item, the
            // program becomes source and the ProgramID item becomes target.
            if (target.ItemType.Is(SchemeTypes.POUType) || target.ItemType.Is(SchemeTypes.POUDeclarationInObject))
            {
                if (source.RefName == "ProgramID")
                {
                    ItemInstance temp = target;
                    target = source;
                    source = temp;
                }
            }

            // Items that sit inside an interpolation converter can never be link ends, on either
            // side.
            ItemInstance interpolationConverter1 = source.FindParent(ViewTypes.InterpolationConverter, false);
            if (interpolationConverter1 != null)
                return false;

            ItemInstance interpolationConverter2 = target.FindParent(ViewTypes.InterpolationConverter, false);
            if (interpolationConverter2 != null)
                return false;

            // Either result may be null. It is passed to CheckRefConnect as the reference item's
            // view, where null loosens the WindowID library rule.
            ItemInstance sourceMnemo = FindMnemoscheme(source);
            ItemInstance targetMnemo = FindMnemoscheme(target);

            // RefNames are upper-cased once here so they can be compared with the upper-cased
            // OutReferenceRefName below.
            string sourceRefName = source.RefName ?? "";
            string targetRefName = target.RefName ?? "";
            sourceRefName = sourceRefName.ToUpper();
            targetRefName = targetRefName.ToUpper();

            // An event parameter may link only to an item under its own event, and never to
            // another event parameter. The next block applies the same rule when the event
            // parameter is target.
            if (source.ItemType.Is(ViewTypes.EventParam))
            {
                if (target.ItemType.Is(ViewTypes.EventParam))
                    return false;

                var sourceEvent = source.FindParent(ViewTypes.Event, false);
                if (sourceEvent != null)
                {
                    if (!target.HasParent(sourceEvent, false))
                        return false;
                }
            }

            if (target.ItemType.Is(ViewTypes.EventParam))
            {
                if (source.ItemType.Is(ViewTypes.EventParam))
                    return false;

                var targetEvent = target.FindParent(ViewTypes.Event, false);
                if (targetEvent != null)
                {
                    if (!source.HasParent(targetEvent, false))
                        return false;
                }
            }

            // The default result: true only for a variable-to-variable pair. A program parameter
            // whose access type is Constant is refused as target.
            bool isLinkExit = false;

            if (source.ItemType.Is(SchemeTypes.Var))
            {
                if (target.ItemType.Is(SchemeTypes.Var))
                {
                    isLinkExit = true;
                    if (target.ItemType.Is(SchemeTypes.ProgramParam) && target.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == AccessTypes.Constant)
                    {
                        isLinkExit = false;
                    }
                }

            }
            else if (target.ItemType.Is(SchemeTypes.Var))
            {
                if (source.ItemType.Is(SchemeTypes.Var))
                {
                    isLinkExit = true;
                }
            }

            //ReferenceParameter
            if (HasReferenceRefName(source))
            {
                isLinkExit = CheckRefConnect(source, target, sourceMnemo);
            }

            //OutReferenceParameter
            if (sourceRefName == OutReferenceRefName.ToUpper())
            {
                isLinkExit = CheckRefConnect(target, source, sourceMnemo);
            }

            //ReferenceParameter
            if (HasReferenceRefName(target))
            {
                isLinkExit = CheckRefConnect(target, source, targetMnemo);
            }

            //OutReferenceParameter
            if (targetRefName == OutReferenceRefName.ToUpper())
            {
                isLinkExit = CheckRefConnect(source, target, targetMnemo);
            }

            // A usage parameter and a view variable are never linked, whatever the reference
            // checks returned.
            if (source.ItemType.Is(SchemeTypes.UsageParam) && target.ItemType.Is(SelbeLia.View.Common.ViewTypes.ViewVar) ||
                target.ItemType.Is(SchemeTypes.UsageParam) && source.ItemType.Is(SelbeLia.View.Common.ViewTypes.ViewVar))
                return false;


            // The order of the AddLink arguments always puts a reference parameter as AddLink's
            // target and an OutReferenceParameter as its source. Because && short-circuits,
            // AddLink, and therefore creation, runs only when isLinkExit is true.
            if (HasReferenceRefName(target))
            {
                return isLinkExit && AddLink(source, target, createLink, modifier);
            }

            if (targetRefName == OutReferenceRefName.ToUpper())
            {
                return isLinkExit && AddLink(target, source, createLink, modifier);
            }

            if (HasReferenceRefName(source))
            {
                return isLinkExit && AddLink(target, source, createLink, modifier);
            }

            if (sourceRefName == OutReferenceRefName.ToUpper())
            {
                return isLinkExit && AddLink(source, target, createLink, modifier);
            }

            return isLinkExit && AddLink(source, target, createLink, modifier);
        }

        /// <summary>
        /// Checks a reference item (source) against the item it would point to (target).
        /// sourceParent is the reference item's view. The first step refuses the pair if a
        /// connection already leads into the reference item, so it can hold only one link. After
        /// that, the reference item's SubTypeName selects which kinds of target are acceptable. A
        /// SubTypeName not listed is accepted.
        /// </summary>
        private bool CheckRefConnect(ItemInstance source, ItemInstance target, ItemInstance sourceParent)
        {
            var outItem1 = source.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward).FirstOrDefault();
            if (outItem1 != null)
            {
                return false;
            }

            bool res;
            if (source.SubTypeName == "FrameID")
            {
                if (target.SubTypeName == "Frame")
                {
                    res = true;
                }
                else
                {
                    res = false;
                }
            }
            else if (source.SubTypeName == "WindowID")
            {
                // A WindowID may not point to an item under the project's LibraryRoot, unless the
                // reference lies in a view declaration in an object or a view declaration usage.
                if (target.ParentsList.Contains(ItemInstance.ProjectInstance.RootItem["LibraryRoot"]) && (sourceParent == null || (!sourceParent.ItemType.Is(ViewTypes.ViewDeclarationInObject) && !sourceParent.ItemType.Is(ViewTypes.ViewDeclarationUsage))))
                {
                    res = false;
                }
                else if (target.ItemType.Is(ViewTypes.BaseMnemoType) || target.ItemType.Is(ViewTypes.ViewDeclarationInObject) || target.ItemType.Is(ViewTypes.ViewDeclarationInObjectInstance) || target.ItemType.Is(ViewTypes.ViewDeclarationUsage))
                {
                    res = true;
                }
                else
                {
                    res = false;
                }
            }
            else if (source.SubTypeName == "EventID")
            {
                if (target.ItemType.Is(ViewTypes.Event))
                {
                    res = true;
                }
                else
                {
                    res = false;
                }
            }
            else if (source.SubTypeName == "ControlID")
            {
                if (target.ItemType.Is(ViewTypes.ViewUsage))
                {
                    res = true;
                }
                else
                {
                    res = false;
                }
            }
            else if (source.SubTypeName == "ProgramID")
            {
                if (target.ItemType.Is(SchemeTypes.POUType) || target.ItemType.Is(SchemeTypes.POUDeclarationInObject))
                {
                    res = true;
                }
                else
                {
                    res = false;
                }
            }
            else if (source.SubTypeName == "MethodID")
            {
                if (target.ItemType.Is(ViewTypes.Method))
                {
                    res = true;
                }
                else
                {
                    res = false;
                }
            }
            else if (source.SubTypeName == "DataSource" && source.Parent.Parent.SubTypeName == "Frame")
            {
                if (target.ItemType.Is(ViewTypes.BaseMnemoType) || target.ItemType.Is(ViewTypes.ViewDeclarationUsage))
                {
                    if (target != sourceParent)
                    {
                        res = true;
                    }
                    else
                    {
                        res = false;
                        return res;
                    }
                }
                else
                {
                    res = false;
                    return res;
                }

                // Also refused when any descendant of target already has a Reference link to the
                // view that contains this DataSource. The return inside the lambda only ends that
                // one visit; res stays false.
                ItemInstance sourceWindow = source.FindParent(ViewTypes.BaseMnemoType, false);
                if (sourceWindow != null)
                {
                    target.NavigateChilds(item =>
                    {
                        ItemInstance item2 = item.FollowLink(CommonLinks.Reference, LinkDirection.Forward).FirstOrDefault(c => c == sourceWindow);
                        if (item2 != null)
                        {
                            res = false;
                            return;
                        }
                    }, true);
                }
            }
            else
            {
                res = true;
            }


            return res;

        }

        /// <summary>
        /// Returns the nearest ExecMnemoType ancestor. It returns null when IsChild relates that
        /// view to the item's nearest ObjectOrTagBase ancestor, so such items count as having no
        /// view. AddLink refuses to link items without a view, and CanInsertSnapshot allows pasting
        /// for them.
        /// </summary>
        private static ItemInstance FindMnemoscheme(ItemInstance source)
        {
            var sourceMnemo = source.FindParent(ViewTypes.ExecMnemoType, false);
            if (sourceMnemo != null)
            {
                var sourceWindow = source.FindParent(SelbeLiaTypes.ObjectOrTagBase, false);
                if (sourceWindow != null && sourceMnemo.IsChild(sourceWindow))
                {
                    return null;
                }
            }
            return sourceMnemo;
        }

        /// <summary>
        /// Links the item this service is attached to with the dropped data.
        /// </summary>
        protected override bool Connect(ItemInstance data, bool createLink = true, string modifier = "")
        {
            return Connect(ItemInstance, data, createLink, modifier);
        }

        /// <summary>
        /// Opens one undoable transaction for the whole operation. If par's DirectionRole is
        /// Backward, par is linked to data and, unless data is inside an EventAction, data is also
        /// linked to par. If only data is Backward, the same is done with the roles swapped. In
        /// both cases the method returns true whatever CreateLink reported.
        /// </summary>
        public static bool Connect(ItemInstance par, ItemInstance data, bool createLink = true, string modifier = null)
        {
            using (Transaction tr = par.ActionManager.CreateTransaction(
                                    string.Format(Resources.CreateViewLinkService_AddLink_Связать__0__с__1_, par.FullName, data.FullName), true))
            {
                if (par.GetPropertyValue<DirectionRoles>(ViewProperties.DirectionRole) == DirectionRoles.Backward)
                {
                    var writeService = par.GetService<CreateViewLinkService>();
                    writeService.CreateLink(par, data, createLink, modifier);

                    if (data.FindParent(ViewTypes.EventAction, false) == null)
                    {
                        writeService.CreateLink(data, par, createLink, modifier);
                    }

                    tr.Commit();
                    return true;
                }
                else if (data.GetPropertyValue<DirectionRoles>(ViewProperties.DirectionRole) == DirectionRoles.Backward)
                {
                    var writeService = data.GetService<CreateViewLinkService>();
                    writeService.CreateLink(data, par, createLink, modifier);


                    if (par.FindParent(ViewTypes.EventAction, false) == null)
                    {
                        writeService.CreateLink(par, data, createLink, modifier);
                    }


                    tr.Commit();
                    return true;
                }
                else
                {
                    // Bi role: the data-to-par direction is tried first. If it is refused, the
                    // transaction is rolled back and par-to-data is tried. The method returns true
                    // either way. With no role and no service, the transaction is rolled back and
                    // false is returned.
                    var writeService = par.GetService<CreateViewLinkService>();
                    if (writeService != null && par.GetPropertyValue<DirectionRoles>(ViewProperties.DirectionRole) == DirectionRoles.Bi)
                    {
                        if (!writeService.CreateLink(data, par, createLink, modifier))
                        {
                            tr.Rollback();
                            writeService.CreateLink(par, data, createLink, modifier);
                        }

                        tr.Commit();
                        return true;
                    }
                    tr.Rollback();
                }
            }
            return false;
        }

        /// <summary>
        /// The target's view is preferred, then the source's. With no view, or with no ViewService
        /// or connections node, the method returns false. When createLink is false, it only
        /// validates, and returns true once a connections node exists. An expanded-array pair skips
        /// both the duplicate check and the usage rule.
        /// </summary>
        protected override bool AddLink(ItemInstance source, ItemInstance target, bool createLink, string modifier, bool forward = true)
        {
            var sourceMnemo = FindMnemoscheme(target) ?? FindMnemoscheme(source);
            if (sourceMnemo == null)
                return false;

            ViewService serv = sourceMnemo.GetService<ViewService>();
            if (serv != null)
            {
                bool IsArrayExpand = CanAddArrayElement(ref source, ref target);
                if (!IsArrayExpand)
                {
                    if (IsLinkExist(source, target, serv))
                    {
                        return false;
                    }
                    if (!UsageLinkRule(source, target, serv, createLink))
                    {
                        return false;
                    }
                }
                ItemInstance connectionsNode = serv.ConnectionsNode;
                if (connectionsNode != null)
                {
                    if (createLink)
                    {
                        // Adds a new element under the expanded array (the first available child
                        // definition), names it after target using the pattern "{DisplayName}
                        // {Number}", and links the element's ReferenceParameter child to target
                        // through Connect. This path creates no connection item of its own.
                        if (IsArrayExpand)
                        {
                            ChildItemDef def = source.ManagementService.GetAvailableChildDefs(true).FirstOrDefault();
                            var item = source.ManagementService.ExecuteCommand("AddItem", def) as ItemInstance;
                            if (item != null)
                            {
                                item.Parent.ManagementService.SetNewItemName(item, target.DisplayName, "{DisplayName} {Number}");
                                var itemRefName = item.FindChildByRefName(ReferenceRefName);
                                if (itemRefName == null)
                                    return false;
                                Connect(itemRefName, target, true, null);
                            }
                        }
                        else
                        {
                            // When the source is an array typed through LinkHasType and the target
                            // is a scalar, the target's value type is set to the name of the sub
                            // type of the source's sub type. That name is found two ComplexSubType
                            // levels down.
                            var sourceVarType = source.GetService<ValueTypeService>();
                            if (sourceVarType != null && sourceVarType.Config.TypeLink == SchemeLinks.LinkHasType)
                            {
                                var targetVarType = target.GetService<ValueTypeService>();
                                if (targetVarType != null && sourceVarType.IsArray && !targetVarType.IsArray)
                                {
                                    var ComplexSubType = sourceVarType.ComplexSubType;
                                    if (ComplexSubType != null)
                                    {
                                        ValueTypeService ComplexSubTypeService = ComplexSubType.GetService<ValueTypeService>();
                                        if (ComplexSubTypeService != null && ComplexSubTypeService.ComplexSubType != null)
                                        {
                                            targetVarType.ValueTypeString = CompilePOUHlp.GetItemName(ComplexSubTypeService.ComplexSubType, null);
                                        }
                                    }
                                }
                            }

                            using (Transaction tr = ItemInstance.ActionManager.CreateTransaction(

                                    string.Format(Resources.CreateViewLinkService_AddLink_Связать__0__с__1_, source.FullName, target.FullName)))
                            {
                                // The connection item is placed between the two ends: source leads
                                // to it by InLink, and it leads to target by OutLink. IsLinkExist
                                // and GetSourceForTarget walk the same path.
                                ItemInstance conn = ProjectInstance.ManagementService.AddLinkAsItemInstance(connectionsNode, ViewTypes.ViewConnection, SchemeLinks.InLink, SchemeLinks.OutLink, source, target);
                                // With showWindowAlways left false, CreateConverter returns null
                                // here. A converter is therefore created only below, when a unit
                                // format is found.
                                ItemInstance converter = CreateConverter(source, target, conn);

                                //Система единиц
                                string format = ScaleTypeService.GetFormatUnit(source);
                                if (string.IsNullOrEmpty(format))
                                {
                                    var fromTag = source.FindParent(SelbeLiaTypes.Tag, false);
                                    if (fromTag == null) fromTag = source.FindParent(SelbeLiaTypes.Channel, false);
                                    if (fromTag != null)
                                        format = ScaleTypeService.GetFormatUnit(fromTag);
                                }
                                if (!string.IsNullOrEmpty(format))
                                {
                                    // For a Text target in a TextOutput view, the format also
                                    // becomes the initial value of the view's ValueFormat
                                    // parameter.
                                    if (target.SubTypeName == "Text")
                                    {
                                        var service = target.FindService<ViewService>(true);

                                        if (service.ItemInstance.SubTypeName == "TextOutput")
                                        {
                                            var whichProp =
                                                service.ParametersNode.Childs.FirstOrDefault(c => c.SubTypeName == "ValueFormat");
                                            if (whichProp != null)
                                            {
                                                whichProp.SetProperty(SchemeProperties.InitialValue, format);
                                            }
                                        }
                                    }

                                    // createAlways is true, so a converter is inserted under the
                                    // connection if none exists. It then receives the value
                                    // format.
                                    if (converter == null)
                                    {
                                        converter = GetOrCreateConverter(source, target, conn, true);
                                        converter.SetProperty(ViewProperties.ValueFormat, format);
                                    }

                                }
                                // Puts a ProgramID, MethodID or WindowID item back as source, so
                                // the CallProgramAction check below can find it.
                                if (target.SubTypeName == "ProgramID" || target.SubTypeName == "MethodID" || target.SubTypeName == "WindowID")
                                {
                                    ItemInstance temp = target;
                                    target = source;
                                    source = temp;
                                }

                                // Linking a call action's ProgramID to a program rebuilds the
                                // action's parameters. All other children of the action are
                                // deleted. Then one ViewAccessParam is added per program
                                // parameter, copying its name, value type and value. A Constant
                                // parameter is marked Out.
                                if (source.Parent.ItemType.Is(ViewTypes.CallProgramAction) && source.SubTypeName == "ProgramID")
                                {
                                    //Удаляем все остальные правила
                                    foreach (ItemInstance item in source.Parent.OrderedChilds.ToArray())
                                    {
                                        if (item != source)
                                        {
                                            item.ManagementService.Delete(false);
                                        }
                                    }
                                    var targetService = target.GetService<POUTypeService>();
                                    if (targetService != null)
                                    {
                                        foreach (ItemInstance var in targetService.Parameters)
                                        {
                                            ItemInstance t = source.Parent.ManagementService.InsertChild(ViewTypes.ViewAccessParam);
                                            t.DisplayName = var.DisplayName;
                                            var accessType = var.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
                                            if (accessType == AccessTypes.Constant)
                                            {
                                                t.SetProperty(SchemeProperties.InOutAccessTypes, InOutAccessTypes.Out);
                                            }

                                            var targetValueType = var.GetService<ValueTypeService>();
                                            var tValueType = t.GetService<ValueTypeService>();
                                            tValueType.ValueTypeString = targetValueType.ValueTypeString;
                                            tValueType.Value = targetValueType.Value;
                                        }
                                    }
                                }


                                tr.Commit();
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ensures the connection has a non-interpolated converter. Each point maps a source
        /// standard value to the same value on the receiver side. The method returns early when
        /// neither side has standard values, and leaves an existing converter untouched.
        /// </summary>
        private void TryCreateEnumToStringConverter(ItemInstance source, ItemInstance target, ItemInstance createdConnection)
        {
            ObservableCollection<string> sourceValues = null;
            ObservableCollection<string> targetValues = null;
            ValueTypeService sourceService = source.GetService<ValueTypeService>();
            if (sourceService != null && sourceService.ComplexType != null && sourceService.StandartValues != null)
            {
                sourceValues = sourceService.StandartValues;
            }

            ValueTypeService targetService = target.GetService<ValueTypeService>();
            if (targetService != null && targetService.ComplexType != null && targetService.StandartValues != null)
            {
                targetValues = targetService.StandartValues;
            }

            if (sourceValues == null && targetValues == null)
            {
                return;
            }

            ItemInstance converter = createdConnection.OrderedChilds.FirstOrDefault(c => c.ItemType.Is(ViewTypes.InterpolationConverter));
            if (converter == null)
            {
                converter = createdConnection.ManagementService.InsertChild(ViewTypes.InterpolationConverter);
                converter.SetProperty(ViewProperties.SourceInterpolated, false);
                converter.SetProperty(ViewProperties.TargetInterpolated, false);

                foreach (string enumValue in sourceValues)
                {
                    ItemInstance point = converter.ManagementService.InsertChild(ViewTypes.InterpolationPoint);
                    point.FindChildByDisplayName(Resources.CreateViewLinkService_CreateConverter_Источник).SetProperty(SchemeProperties.InitialValue, enumValue);
                    point.FindChildByDisplayName(Resources.CreateViewLinkService_CreateConverter_Приемник).SetProperty(SchemeProperties.InitialValue, enumValue);
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive match. Unlike HasReferenceRefName, it counts OutReferenceParameter
        /// and not ObjectUID.
        /// </summary>
        public static bool IsReference(ItemInstance inst)
        {
            return inst.RefName == ReferenceRefName || inst.RefName == OutReferenceRefName;
        }

        public static bool IsReference(string itemInstanceRefName)
        {
            return itemInstanceRefName == ReferenceRefName || itemInstanceRefName == OutReferenceRefName;
        }

        /// <summary>
        /// Reads the value of the last child of the given point. It returns null if the point is
        /// null, has no children, or that child has no ValueTypeService.
        /// </summary>
        public static object GetDefaultValue(ItemInstance nullPoint)
        {
            if (nullPoint == null)
                return null;
            var point = nullPoint.Childs.LastOrDefault();
            if (point == null)
                return null;

            var service = point.GetService<ValueTypeService>();

            if (service != null)
            {
                return service.Value;
            }
            return null;
        }

        /// <summary>
        /// Writes the string into the ValueString of the point's last child, when that child has a
        /// ValueTypeService. It always returns null.
        /// </summary>
        public static object SetDefaultValue(ItemInstance nullPoint, string value)
        {
            if (nullPoint == null)
                return null;
            var point = nullPoint.Childs.LastOrDefault();
            if (point == null)
                return null;

            var service = point.GetService<ValueTypeService>();

            if (service != null)
            {
                service.ValueString = value;
            }
            return null;
        }

        /// <summary>
        /// An existing converter on the connection is returned unchanged. Otherwise a converter is
        /// inserted when createAlways is true. Its first child point then receives the target's
        /// current value, and points are filled from the two value types. At the end, the target
        /// side is marked interpolated and the source side is not.
        /// </summary>
        private static ItemInstance GetOrCreateConverter(ItemInstance source, ItemInstance target, ItemInstance createdConnection, bool createAlways)
        {
            bool result = true;

            ValueTypeService sourceService = source.GetService<ValueTypeService>();
            ValueTypeService targetService = target.GetService<ValueTypeService>();

            ItemInstance converter = createdConnection.OrderedChilds.FirstOrDefault(c => c.ItemType.Is(ViewTypes.InterpolationConverter));
            if (converter == null)
            {
                if (createAlways)
                    converter = createdConnection.ManagementService.InsertChild(ViewTypes.InterpolationConverter);

                if (sourceService != null && targetService != null)
                {
                    var nullPoint = converter.OrderedChilds.FirstOrDefault();
                    if (nullPoint != null)
                    {
                        SetDefaultValue(nullPoint, targetService.ValueString);
                    }
                    // BOOL to BOOL: runs only while the first point is the converter's only point.
                    // It adds max(count)-1 points, pairing source values in reverse order with
                    // target values in forward order. For example, with two values on each side,
                    // one point is added holding sourceValues[1] and targetValues[0]. The first
                    // point's second child then gets sourceValues[0].
                    if (sourceService.ValueTypeStringST.ToUpper() == "BOOL" && targetService.ValueTypeStringST.ToUpper() == "BOOL")
                    {
                        if (converter.OrderedChilds.LastOrDefault() == nullPoint)
                        {
                            if (converter == null)
                            {
                                converter = createdConnection.ManagementService.InsertChild(ViewTypes.InterpolationConverter);
                            }

                            ObservableCollection<string> sourceValues = sourceService.StandartValues;
                            ObservableCollection<string> targetValues = targetService.StandartValues;

                            for (int i = Math.Max(sourceValues.Count, targetService.StandartValues.Count), j = 0; j < i - 1; j++)
                            {
                                ItemInstance point = converter.ManagementService.InsertChild(ViewTypes.InterpolationPoint);
                                object sourceValue = null; //По умолчанию "неверное значение"
                                object targetValue = null;
                                if (j < sourceValues.Count)
                                {
                                    sourceValue = sourceValues[sourceValues.Count - j - 1];
                                }
                                if (j < targetValues.Count)
                                {
                                    targetValue = targetValues[j];
                                }
                                point.FindChildByDisplayName(Resources.CreateViewLinkService_CreateConverter_Источник).SetProperty(SchemeProperties.InitialValue, sourceValue);
                                point.FindChildByDisplayName(Resources.CreateViewLinkService_CreateConverter_Приемник).SetProperty(SchemeProperties.InitialValue, targetValue);

                            }
                            converter.OrderedChilds.ElementAt(0).OrderedChilds.ElementAt(1).SetProperty(SchemeProperties.InitialValue, sourceValues[0]);

                        }
                    }
                    else if (sourceService.ValueTypeStringST.ToUpper() == "BOOL" && targetService.ValueTypeStringST.ToUpper() != "BOOL")
                    {
                        // BOOL to a non-BOOL type: only the first point's second child is set, to
                        // the target's current value.
                        converter.OrderedChilds.ElementAt(0).OrderedChilds.ElementAt(1).SetProperty(SchemeProperties.InitialValue, targetService.Value);
                    }
                    else if (sourceService.StandartValues != null && targetService.StandartValues != null)
                    {
                        if (converter == null)
                        {
                            converter = createdConnection.ManagementService.InsertChild(ViewTypes.InterpolationConverter);
                        }
                        ObservableCollection<string> sourceValues = sourceService.StandartValues;
                        ObservableCollection<string> targetValues = targetService.StandartValues;

                        // Both sides enumerated: one point per index up to the longer list, with
                        // null for the side that has run out. For example, 3 source values and 2
                        // target values give 3 points, and the third point's target is null.
                        for (int i = Math.Max(sourceValues.Count, targetService.StandartValues.Count), j = 0; j < i; j++)
                        {
                            ItemInstance point = converter.ManagementService.InsertChild(ViewTypes.InterpolationPoint);
                            object sourceValue = null; //По умолчанию "неверное значение"
                            object targetValue = null;
                            if (j < sourceValues.Count)
                            {
                                sourceValue = sourceValues[j];
                            }
                            if (j < targetValues.Count)
                            {
                                targetValue = targetValues[j];
                            }
                            point.FindChildByDisplayName(Resources.CreateViewLinkService_CreateConverter_Источник).SetProperty(SchemeProperties.InitialValue, sourceValue);
                            point.FindChildByDisplayName(Resources.CreateViewLinkService_CreateConverter_Приемник).SetProperty(SchemeProperties.InitialValue, targetValue);
                        }
                    }
                    else if (sourceService.StandartValues != null)
                    {
                        if (converter == null)
                        {
                            converter = createdConnection.ManagementService.InsertChild(ViewTypes.InterpolationConverter);
                        }
                        foreach (string enumValue in sourceService.StandartValues)
                        {
                            ItemInstance point = converter.ManagementService.InsertChild(ViewTypes.InterpolationPoint);
                            point.FindChildByDisplayName(Resources.CreateViewLinkService_CreateConverter_Источник).SetProperty(SchemeProperties.InitialValue, enumValue);
                            // Only the source is enumerated: the receiver side is filled only when
                            // the target type is exactly "STRING". A BOOL value "FALSE" (any case)
                            // becomes "0", and any other value becomes "1".
                            if (targetService.ValueTypeStringST == "STRING")
                            {
                                string targetValue = enumValue.ToString();
                                if (sourceService.ValueTypeStringST.ToUpper() == "BOOL")
                                {
                                    if (targetValue.ToUpper() == "FALSE")
                                    {
                                        targetValue = "0";
                                    }
                                    else
                                    {
                                        targetValue = "1";
                                    }
                                }
                                point.FindChildByDisplayName(Resources.CreateViewLinkService_CreateConverter_Приемник).SetProperty(SchemeProperties.InitialValue, targetValue);
                            }
                        }
                    }
                    else if (targetService.StandartValues != null)
                    {
                        if (converter == null)
                        {
                            converter = createdConnection.ManagementService.InsertChild(ViewTypes.InterpolationConverter);
                        }
                        foreach (string enumValue in targetService.StandartValues)
                        {
                            ItemInstance point = converter.ManagementService.InsertChild(ViewTypes.InterpolationPoint);
                            point.FindChildByDisplayName(Resources.CreateViewLinkService_CreateConverter_Приемник).SetProperty(SchemeProperties.InitialValue, enumValue);
                            // Only the target is enumerated: the source side is filled only when
                            // the source type is exactly "STRING", and then with the same text.
                            if (sourceService.ValueTypeStringST == "STRING")
                            {
                                point.FindChildByDisplayName(Resources.CreateViewLinkService_CreateConverter_Источник).SetProperty(SchemeProperties.InitialValue, enumValue.ToString());
                            }

                        }
                    }
                    else if (!result)
                    {
                        return converter;
                    }
                }
                else if (!result)
                {
                    return converter;
                }

                converter.SetProperty(ViewProperties.SourceInterpolated, false);
                converter.SetProperty(ViewProperties.TargetInterpolated, true);

            }
            return converter;
        }

        /// <summary>
        /// When showWindowAlways is false, the method does nothing and returns null. Otherwise it
        /// gets or creates the converter and opens its editor. The editor type is resolved by
        /// assembly-qualified name at runtime. If that type does not resolve, the converter is
        /// returned without opening a window.
        /// </summary>
        public static ItemInstance CreateConverter(ItemInstance source, ItemInstance target, ItemInstance createdConnection, bool showWindowAlways = false, object owner = null, ItemInstance[] copyTo = null, bool isDialog = false)
        {
            if (!showWindowAlways)
                return null;

            if (!showWindowAlways)
            {
                if (IsReference(source) || IsReference(target))
                    return null;
            }

            ItemInstance converter = GetOrCreateConverter(source, target, createdConnection, showWindowAlways);
            if (!showWindowAlways)
                return converter;


            Type t = TypesManager.Instance.ResolveType("SelbeLia.View.UI.Windows.EditConverterWindow,SelbeLia.View.UI");
            if (t != null)
                OpenConverterWindow(t, converter, source, owner, copyTo, isDialog);
            return converter;
        }

        /// <summary>
        /// The converter's editor window (WPF); apart from CreateConverter, so that links are made where WPF is missing.
        /// </summary>
        private static void OpenConverterWindow(Type t, ItemInstance converter, ItemInstance source, object owner, ItemInstance[] copyTo, bool isDialog)
        {
            // Wraps the converter in a visual instance for the editor, which is then opened
            // through the system UI service, modal when isDialog is true.
            AlvaVio.Framework.Core.DataModel.Instances.VisualInstance instObj =
                AlvaVio.Framework.Core.DataModel.Instances.VisualInstance.CreateVisualInstanceByType(null, "AlvaVio.VarList.Editor.Converter", null, converter, false, false, "", true);

            AlvaVio.Framework.Core.Services.Project.IUIService service = AlvaVio.Framework.Core.Services.System.SystemServices.Instance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
            Window win = AlvaVio.Framework.Core.Services.ObjectFactory.CreateInstance(t) as Window;

            var res = service.OpenWindow(win, isDialog, instObj, owner);

            // When the window closes, the source's connected targets are notified so they pick up
            // the edited converter. Then each copyTo item has its children deleted and receives a
            // copy of the converter.
            win.Closing += (c, e) =>
            {
                win.Closing -= win_Closing;

                // применим конвертер
                ValueTypeService valueTypeService = source.GetService<ValueTypeService>();
                valueTypeService?.NotifyConnectedTargets();

                if (copyTo != null)
                {
                    foreach (var _item in copyTo)
                    {
                        //Сначала удаляем всё лишнее...
                        if (_item.OrderedChilds.Count > 0)
                        {
                            foreach (var x in _item.OrderedChilds.ToArray())
                            {
                                x.ManagementService.Delete(false);
                            }
                        }
                        _item.ManagementService.InsertCopy(converter, true);
                    }
                }
            };
        }

        private static void win_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Accepts every pair; its arguments are not read.
        /// </summary>
        private static bool UsageLinkRule(ItemInstance source, ItemInstance target, ViewService serv, bool createLink)
        {
            return true;
        }

        /// <summary>
        /// Rules for pasting a snapshot under parent. Pasting is always allowed when parent has no
        /// view. If the snapshot's first inner-to-outer OutLink leads to an item in another view,
        /// the paste is refused. The same applies to the first outer-to-inner InLink. An outer item
        /// that is itself a view passes. Only the first link of each kind is checked.
        /// </summary>
        public static bool CanInsertSnapshot(ItemSnapshot snapshot, ItemInstance parent)
        {
            ItemInstance sourceMnemo = FindMnemoscheme(parent);
            if (sourceMnemo == null)
                return true;

            ViewService serv = sourceMnemo.GetService<ViewService>();

            //Source для OUT, Target для IN
            LinkSnapshot outLink = snapshot.Links.FirstOrDefault(linkSnapshot => linkSnapshot.LinkType == SchemeLinks.OutLink && linkSnapshot.InnerType == InnerLinkType.InnerToOuter);
            if (outLink != null)
            {
                ItemInstance outLinkTarget = parent.ProjectInstance.ItemById(outLink.TargetId, RequestMode.WaitRequest);
                if (outLinkTarget != null)
                {
                    ItemInstance sourceMnemoOut = FindMnemoscheme(outLinkTarget);
                    if (sourceMnemoOut != null && sourceMnemoOut != outLinkTarget)
                    {
                        if (serv.ItemInstance != sourceMnemoOut)
                        {
                            return false;
                        }
                        else if (!UsageLinkRule(null, outLinkTarget, serv, false))
                        {
                            return false;
                        }
                    }
                }
            }

            LinkSnapshot inLink = snapshot.Links.FirstOrDefault(linkSnapshot => linkSnapshot.LinkType == SchemeLinks.InLink && linkSnapshot.InnerType == InnerLinkType.OuterToInner);
            if (inLink != null)
            {
                ItemInstance inLinkSource = parent.ProjectInstance.ItemById(inLink.SourceId, RequestMode.WaitRequest);
                if (inLinkSource != null)
                {
                    ItemInstance sourceMnemoIn = FindMnemoscheme(inLinkSource);
                    if (sourceMnemoIn != null && sourceMnemoIn != inLinkSource && serv.ItemInstance != sourceMnemoIn)
                    {
                        return false;
                    }
                }
            }



            return true;
        }

        /// <summary>
        /// Follows each connection leaving source and compares the first item that connection leads
        /// to with target. It detects only a link in the same direction; a link from target to
        /// source is not found. Without a connections node, the method returns false.
        /// </summary>
        private static bool IsLinkExist(ItemInstance source, ItemInstance target, ViewService serv)
        {
            if (serv.ConnectionsNode == null)
            {
                return false;
            }

            var sourceOut = source.FollowLink(SchemeLinks.InLink, LinkDirection.Forward);
            if (sourceOut.FirstOrDefault() != null)
            {
                foreach (var c in sourceOut)
                {
                    var outL = c.FollowLink(SchemeLinks.OutLink, LinkDirection.Forward).FirstOrDefault();
                    if (outL == target)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The converter can be edited only when this service's item is the target of a connection
        /// that has a source, either end is a view variable, and the connection is not filter
        /// read-only.
        /// </summary>
        protected override bool CanEditConverter()
        {
            var out1 = ItemInstance.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward).FirstOrDefault();
            if (out1 == null)
                return false;
            var in1 = out1.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).FirstOrDefault();
            if (in1 == null)
                return false;

            if (in1.ItemType.Is(ViewTypes.ViewVar) || ItemInstance.ItemType.Is(ViewTypes.ViewVar))
            {
                bool readOnly = out1.ManagementService.IsFilterReadOnly(false);
                return !readOnly;
            }
            return false;
        }

        /// <summary>
        /// Walks back from inst to the first connection that leads to it, then back to that
        /// connection's source. It returns null when either step finds nothing.
        /// </summary>
        public static ItemInstance GetSourceForTarget(ItemInstance inst)
        {
            var nullPoint = inst.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward).FirstOrDefault();
            if (nullPoint == null)
                return null;

            var nullPointIn = nullPoint.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).FirstOrDefault();
            return nullPointIn;
        }

        /// <summary>
        /// Missing arguments are filled from this service's item: it becomes the target, its linked
        /// source is looked up, and the connection is the first one from source to target. With
        /// showWindowAlways true, CreateConverter then creates the converter if needed and opens
        /// the editor.
        /// </summary>
        protected override ItemInstance EditConverter(ItemInstance source = null, ItemInstance target = null, ItemInstance connection = null, ItemInstance[] copyTo = null)
        {
            if (source == null)
            {
                source = GetSourceForTarget(ItemInstance);
            }

            if (source == null)
                return null;

            if (target == null)
            {
                target = ItemInstance;
            }

            if (connection == null)
            {
                connection = source.FollowLink(SchemeLinks.InLink, LinkDirection.Forward)
                    .FirstOrDefault(c => c.FollowLink(SchemeLinks.OutLink, LinkDirection.Forward).FirstOrDefault() == target);
            }

            ItemInstance converter = CreateConverter(source, target, connection, true, null, copyTo);
            return converter;
        }

        /// <summary>
        /// The access argument is discarded, and null is always passed to the base.
        /// </summary>
        protected override bool CreateAndSetLink(object commandParameter, AccessTypes? access)
        {
            return base.CreateAndSetLink(commandParameter, null);
        }
    }
}
