/*
 * Builds the UID that binds an item to its data source, choosing between a locally owned value
 * inside a mnemonic scheme and a value resolved through the configuration callback to a device
 * task. GetUID does the choosing, and GetMnemoUID makes the owner UID for the local case. The data
 * type comes from the item's ValueTypeService when it has one; otherwise GetDataType gets only
 * nulls. Several cases throw InvalidOperationException instead of returning a UID.
 */
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library;
using AlvaVio.Library.LanguageService;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.View.Common;
using SelbeLia.View.Model.DataModel;
using SelbeLia.View.Properties;
using SelbeLia.View.Services;
using System;
using System.Collections.Concurrent;
using System.Windows;
using TranslatorST;
using TranslatorST.Metadata;

namespace SelbeLia.View.Helpers
{
    public partial class TranslateHelper : IDisposable
    {
        public UID GetUID(ItemInstance inst = null, ItemInstance sourceParentMnemo = null, string inoutNotUsed = null, string relativePath = "", LinkDirection? direction = null, bool hasReferences = false, Element parentControl = null)
        {
            if (inst == null)
            {
                // With no item, a placeholder STRING UID on MasterPLC is made; the postfix
                // decrement gives this call the current GeneratorUID and leaves a different value
                // for the next one.
                return new UID(0, GeneratorUID--, "", "MasterPLC", GetDataType(null, "STRING", null));
            }

            ItemInstance instRel = inst;
            long uid = inst.Id;

            bool isResource = inst.ItemType.Is(ViewTypes.Resource);
            if (isResource)
            {
                return new UID(0, uid, relativePath, "Inner", GetDataType(null, "STRING", null));
            }

            string valueTypeStringST = null;
            ItemInstance complexTypeSyntax = null;
            ValueTypeService vts = instRel.GetService<ValueTypeService>();
            if (vts != null)
            {
                complexTypeSyntax = vts.ComplexType;
                valueTypeStringST = vts.ValueTypeStringST;
            }

            ItemInstance mnemo = ViewService.FindParentMnemo(inst);
            IType type = GetDataType(complexTypeSyntax, valueTypeStringST, vts);

            bool isInMnemo = mnemo != null;
            if (isInMnemo) // любой элемент связывает локальный путь и мнемосхему
            {
                // inst and relativePath are both passed by ref, so the checks below and the
                // returned UID see whatever item and path GetPathFromAttributeToStructField
                // leaves.
                if (inst.ItemType.Is(SchemeTypes.StructField))
                    GetPathFromAttributeToStructField(ref inst, ref relativePath);

                // Arguments of events work in specific way : "Parent(Event).SubType(Arguments).Children". In object model 'DevConfig' this is "Parent(Event).Children".            
                if (inst.ItemType.Is(ViewTypes.Event))
                {
                    // For events the UID points at the mnemo itself, with the argument subtype
                    // name put ahead of the path.
                    relativePath = UID.CombinePath(GetSubTypeName(inst, true), relativePath);
                    uid = mnemo.Id;
                }
                else if (sourceParentMnemo != null && inst.ItemType.Is(ViewTypes.ViewVar) && !sourceParentMnemo.IsChild(mnemo))
                {
                    // A ViewVar may only be bound from a source inside its own mnemo; with no
                    // source mnemo this check is skipped.
                    throw new InvalidOperationException(String.Format("Параметр {0} принадлежит другому окну и не может быть связан с {1}", inst.FullNameWithIdType, sourceParentMnemo.FullNameWithIdType));
                }

                return new UID(0, uid, relativePath, "Inner", type)
                {
                    Owner = GetMnemoUID(mnemo)
                };
            }
            else
            {
                // Without ConfigCreatorCallback the UID keeps device 0, the item's own Id and
                // MasterPLC.
                int deviceId = 0;

                string protocolTask = "MasterPLC";

                if (ConfigCreatorCallback != null)
                {
                    // search inst in backref and output node-tree; must be compiled variable or hand parameter
                    ConfigItemDef target = ConfigCreatorCallback.GetItemDef(inst, null, type, direction, false);
                    if (target != null)
                    {
                        // A target with a negative TaskIndex is taken over by the parent control
                        // when that control has a non-zero ObjectId and a non-negative
                        // ServerTaskId; otherwise the target's own id and task index are used,
                        // even if negative.
                        if (target.TaskIndex < 0 && parentControl != null && parentControl.ObjectId != 0 && parentControl.ServerTaskId >= 0)
                        {
                            uid = parentControl.ObjectId;
                            deviceId = parentControl.ServerTaskId;
                        }
                        else
                        {
                            uid = target.ItemId;
                            deviceId = target.TaskIndex;
                        }

                        if (deviceId < 0)
                        {
                            // A negative device id passes only with a parent control whose
                            // ObjectId is non-zero, or when the source mnemo lies under both a
                            // library and an ObjectOrTagBase parent.
                            if (parentControl == null || parentControl.ObjectId == 0)
                            {
                                if (sourceParentMnemo?.FindParent(CommonItems.ExternalOrProjectLibrary, false) == null ||
                                    sourceParentMnemo.FindParent(SelbeLiaTypes.ObjectOrTagBase, false) == null)
                                    throw new InvalidOperationException("Недопустимая ссылка на библиотечный элемент : " + inst.FullNameWithIdType);
                            }
                        }

                        // Screen and ScreenProtocolTask targets switch the task name, other types
                        // stay MasterPLC; a non-empty PathInItem is then put ahead of
                        // relativePath, transliterated as a path for MasterPLC and as a plain
                        // string otherwise.
                        if (target.TaskType == ItemTaskType.Screen) protocolTask = "ScreenTask";
                        else if (target.TaskType == ItemTaskType.ScreenProtocolTask) protocolTask = "ScreenProtocolTask";

                        // go deep for path

                        if (!String.IsNullOrEmpty(target.PathInItem))
                            relativePath = ItemInstance.CombineFullName(protocolTask == "MasterPLC" ? Transliter.TranslitePath(target.PathInItem) : Transliter.TransliteString(target.PathInItem), relativePath);
                    }
                    else throw new InvalidOperationException("Элемент не найден в конфигурации : " + inst.FullNameWithIdType);
                }

                return new UID(deviceId, uid, relativePath, protocolTask, type);
            }
        }

        /// <summary>
        /// Owner UID for a mnemo: only its Id on the Inner task, with no path and no data type.
        /// </summary>
        private static UID GetMnemoUID(ItemInstance mnemo)
        {
            return new UID(0, mnemo.Id, null, "Inner", null);
        }

        public void Dispose()
        {
            
        }
    }
}
