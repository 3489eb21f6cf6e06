/*
 * Converts model item instances into MS2 objects: permissions with their rights, triggers with
 * setters and nested conditions, binary resources with a detected format and size, and events with
 * parameters and actions. Each translator builds its object under the parent's ID, fills Name or
 * ShortName from the instance Id, takes its ID from GetUID and keeps the instance Id in Tag.
 * Triggers and conditions recurse through "TriggerConditions" children in OrderedChilds order, so
 * the output keeps the model's order. TranslateResource calls GetResourceBytes, which may also
 * return the instance holding the bytes; that instance then decides the saved file name.
 */
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Designer;
using AlvaVio.Framework.UI.Services.Visual.ItemAppearance;
using SelbeLia.Scheme.Common;
using SelbeLia.View.Common;
using SelbeLia.View.Model.DataModel;
using SelbeLia.View.Model.DataModel.Themes;
using SelbeLia.View.Model.Helpers;
using SelbeLia.View.Properties;
using SelbeLia.View.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using TranslatorST.Metadata;
using Trigger = SelbeLia.View.Model.DataModel.Themes.Trigger;
using Condition = SelbeLia.View.Model.DataModel.Themes.Condition;

namespace SelbeLia.View.Helpers {
    /// <summary>
    /// Класс Транслятора MS3-MS2
    /// </summary>
    public partial class TranslateHelper : IDisposable {
        /// <summary>
        /// Перевод разрешения в элемент МС2
        /// </summary>
        /// <param name="permissionInst">Исходный инстанс типа</param>
        /// <param name="parent">Инстанс родителя</param>
        /// <returns>Возвращает объект MS2</returns>
        private Permission TranslatePermission(ItemInstance permissionInst, BaseIDElement parent) {
            // Rights for which TranslateRight returns null are skipped, so Rights can hold fewer
            // entries than the instance has children.
            var resPermission = new Permission(parent.ID, permissionInst.DisplayName);
            resPermission.Name = permissionInst.RefName;
            resPermission.ShortName = permissionInst.Id.ToString();
            foreach (ItemInstance rightInst in permissionInst.Childs) {
                Right newRight = TranslateRight(rightInst);
                if (newRight != null) {
                    resPermission.Rights.Add(newRight);
                }
            }
            // The ID passed to the constructor is replaced here by the UID of the instance.
            resPermission.ID = this.GetUID(permissionInst);
            resPermission.Tag = permissionInst.Id;
            return resPermission;
        }
        /// <summary>
        /// Перевод триггера в элемент МС2
        /// </summary>
        /// <param name="triggerInst">Исходный инстанс типа</param>
        /// <param name="parent">Инстанс родителя</param>
        /// <param name="parentMnemo">Ссылка на инстанс мнемосхемы</param>
        /// <returns>Возвращает объект MS2</returns>
        private Trigger TranslateTrigger(ItemInstance triggerInst, ItemInstance ancestorControl, BaseIDElement parent, ItemInstance parentMnemo = null) {
            // Null input gives a null trigger, so callers must accept null.
            if (triggerInst == null) {
                return null;
            }
            var resTrigger = new Trigger(parent.ID);
            resTrigger.Name = triggerInst.Id.ToString();
            resTrigger.ShortName = triggerInst.Id.ToString();
            // The ID is set before setters and conditions are translated because resTrigger is
            // passed on as their parent and TranslateCondition builds each condition from
            // parent.ID.
            resTrigger.ID = this.GetUID(triggerInst);
            resTrigger.Tag = triggerInst.Id;
            var paramsInst = triggerInst.FindChildByRefName("Parameters");
            if (paramsInst != null) {
                // Setters are only assigned when a "Parameters" child exists; otherwise they keep
                // whatever the Trigger constructor sets.
                resTrigger.Setters = GetActions(paramsInst, triggerInst, ancestorControl, parentMnemo, resTrigger).ToArray();
            }
            var conditionList = new List<Condition>();
            var childConditions = triggerInst.FindChildByRefName("TriggerConditions");
            if (childConditions != null) {
                foreach (var item in childConditions.OrderedChilds) {
                    conditionList.Add(this.TranslateCondition(item, resTrigger, parentMnemo));
                }
            }
            // Conditions is always assigned, as an empty array when there is no
            // "TriggerConditions" child.
            resTrigger.Conditions = conditionList.ToArray();
            return resTrigger;
        }
        /// <summary>
        /// Перевод условия в элемент МС2
        /// </summary>
        /// <param name="conditionInst">Исходный инстанс типа</param>
        /// <param name="parent">Инстанс родителя</param>
        /// <param name="parentMnemo">Ссылка на инстанс мнемосхемы</param>
        /// <returns>Возвращает объект MS2</returns>
        private Condition TranslateCondition(ItemInstance conditionInst, BaseIDElement parent, ItemInstance parentMnemo = null) {
            if (conditionInst == null) {
                return null;
            }
            var resCondition = new Condition(parent.ID);
            resCondition.Name = conditionInst.Id.ToString();
            resCondition.ShortName = conditionInst.Id.ToString();
            // The ID is set before the operand, the value and the nested conditions are
            // translated, because resCondition is their parent.
            resCondition.ID = this.GetUID(conditionInst);
            resCondition.Tag = conditionInst.Id;

            // For a user trigger, the operand comes from the child found by its resource display
            // name. The role comes from the element reached by taking the first OutLink and then
            // the first InLink; if either link is missing, Role stays unset.
            if (conditionInst.ItemType.Is(ViewTypes.UserTrigger)) {
                var userCond = conditionInst.FindChildByDisplayName(SelbeLia.View.Properties.Resources.TranslateHelper_TranslateCondition_Параметр_условия);
                if (userCond != null) {
                    resCondition.Operand = TranslateIndividualParameter(null, userCond, parentMnemo, resCondition);
                    var op2 = userCond.FollowLink(SchemeLinks.OutLink).FirstOrDefault();
                    if (op2 != null) {
                        var op1 = op2.FollowLink(SchemeLinks.InLink).FirstOrDefault();
                        if (op1 != null) {
                            resCondition.Role = this.GetSubTypeName(op1, true);
                        }
                    }
                }
            } else {
                // Any other condition takes its role from its own subtype name.
                resCondition.Role = this.GetSubTypeName(conditionInst, true);
            }

            // The comparer is stored as the name of the CompareLogic enum value, not as a number.
            resCondition.Comparer = conditionInst.GetPropertyValue<CompareLogic>(CommonProperties.CompareType).ToString();

            // The value is the first child whose management service DefId is 1; if there is none,
            // Value is left unset.
            ItemInstance valueInst = conditionInst.Childs.FirstOrDefault((p) => p.ManagementService.DefId == 1);
            if (valueInst != null) {
                resCondition.Value = TranslateIndividualParameter(null, valueInst, parentMnemo, resCondition);
            }
            List<Condition> conditionList = new List<Condition>();
            ItemInstance childConditions = conditionInst.FindChildByRefName("TriggerConditions");
            if (childConditions != null) {
                foreach (var item in childConditions.OrderedChilds) {
                    // Nested conditions recurse with resCondition as parent, so depth follows the
                    // model tree.
                    conditionList.Add(TranslateCondition(item, resCondition, parentMnemo));
                }
            }
            resCondition.Conditions = conditionList.ToArray();
            return resCondition;
        }

        /// <summary>
        /// Получить байтовое представление ресурса
        /// </summary>
        private byte[] GetResourceBytes(ItemInstance inst, ref ItemInstance resInstance, bool GetTreeIcon) {

            // On null input resInstance is left as passed in.
            if (inst == null) return null;

            byte[] ret;
            // For tree icons the Icon property is tried first and the icon file from IconHelper is
            // the fallback. resInstance is not touched on this path, so the file name is built
            // from inst.Id. Otherwise the default resource property may report its source through
            // resInstance, and a value that is not a byte array becomes null through the as cast.
            if (GetTreeIcon) {
                ret = inst.GetPropertyValue<byte[]>(CommonProperties.Icon);
                if (ret == null) {
                    var file = IconHelper.GetIconFileForItem(inst);
                    if (!string.IsNullOrEmpty(file))
                        ret = File.ReadAllBytes(file);
                }
            }
            else
                ret = inst.GetPropertyValue(AlvaVio.Framework.UI.Services.Visual.ItemAppearance.ResourceService.DefaultResourceProperty, ref resInstance) as byte[];
            return ret;

        }

        /// <summary>
        /// Перевод ресурса
        /// </summary>
        /// <param name="inst">Исходный инстанс типа</param>
        /// <param name="parent">Ссылка а родительский инстанс МС2</param>
        /// <param name="GetTreeIcon">Нужно ли конвертировать ресурс для иконки</param>
        /// <returns>Возвращает объект МС2</returns>
        private Resource TranslateResource(ItemInstance inst, BaseIDElement parent, bool GetTreeIcon) {
            Resource res;

            if (parent != null)
                res = new Resource(parent.ID);
            else
                res = new Resource();

            // The name is a transliteration of FullName.
            res.Name = Translite(inst.FullName);
            res.ShortName = inst.Id.ToString();
            // Tree icons get a fresh UID with no argument, so they do not share the ID of the same
            // instance's ordinary resource.
            if (GetTreeIcon) {
                res.ID = this.GetUID();
            }
            else {
                res.ID = this.GetUID(inst);
            }
            res.Tag = inst.Id;

            ItemInstance resInstance = null;
            byte[] value = GetResourceBytes(inst, ref resInstance, GetTreeIcon);

            // With no bytes the method returns null, even though a UID has already been taken.
            if (value == null)
                return null;

            // The stored width and height win unless either is 0. For example, w=0 and h=32 makes
            // the PNG or GIF be decoded, and a 64x48 first frame gives OriginalSize 64x48. Only
            // PNG and GIF get an OriginalSize.
            var w = inst.GetPropertyValue<double>(CommonProperties.ResourceWidth);
            var h = inst.GetPropertyValue<double>(CommonProperties.ResourceHeight);
            string postfix = "";
            // Checks run in this order and the first match wins; bytes matching none leave
            // ResourceFormat at its default.
            if (ResourceHelper.IsPng(value)) {
                res.ResourceFormat = "PNG";
                if (w == 0 || h == 0) {
                    using var ms = new MemoryStream(value);
                    var s = new PngBitmapDecoder(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                    if (s.Frames != null && s.Frames.Count > 0) {
                        var fr = s.Frames[0];
                        res.OriginalSize = new Size(fr.PixelWidth, fr.PixelHeight);
                    }
                }
                else {
                    res.OriginalSize = new Size(w, h);
                }
            }
            else if (ResourceHelper.IsGif(value)) {
                res.ResourceFormat = "GIF";
                if (w == 0 || h == 0) {
                    using var ms = new MemoryStream(value);
                    var s = new GifBitmapDecoder(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                    if (s.Frames != null && s.Frames.Count > 0) {
                        var fr = s.Frames[0];
                        res.OriginalSize = new Size(fr.PixelWidth, fr.PixelHeight);
                    }
                }
                else {
                    res.OriginalSize = new Size(w, h);
                }
            }
            else if (ResourceHelper.IsMP4(value)) {
                res.ResourceFormat = "MP4";
            }
            else if (ResourceHelper.IsMPEG(value)) {
                res.ResourceFormat = "MPG";
            }
            else if (ResourceHelper.IsSvg(value)) {
                res.ResourceFormat = "SVG";
                var service = inst.GetService<ResourceService>();
                // If SVG conversion throws, an error is logged and the original bytes are kept.
                // The hash is taken of whichever bytes remain and becomes a "-hash" postfix on the
                // file name.
                try {
                    value = service.GetSVGBytes(value);
                }
                catch (Exception) {
                    WriteCodeGeneratorLog(new ModelBridgeMessageEventArgs("Ошибка трансляции ресурса " + inst.DisplayName, ModelBridgeMessageTypes.Error, inst.Id));
                }
                var renderer = inst.ProjectInstance.GetService<RendererService>();
                postfix = "-" + renderer.CalculateHash(value);
            }
            else if (ResourceHelper.IsOGG(value)) {
                res.ResourceFormat = "OGG";
            }
            else if (ResourceHelper.IsWebm(value)) {
                res.ResourceFormat = "WEBM";
            }
            else if (ResourceHelper.IsWav(value)) {
                res.ResourceFormat = "WAV";
            }
            else if (ResourceHelper.IsMp3(value)) {
                res.ResourceFormat = "MP3";
            }
            else if (ResourceHelper.IsCab(value)) {
                res.ResourceFormat = "CAB";
            }
            // A non-empty ResourceType property overrides the detected format, including the file
            // extension and the MP3/WAV/CAB naming rule below.
            var suppressedResType = inst.GetPropertyValue<string>(CommonProperties.ResourceType);
            if (!string.IsNullOrEmpty(suppressedResType)) {
                res.ResourceFormat = suppressedResType;
            }
            // File names follow the source. Without resInstance the name is "<inst.Id>.<format>".
            // Audio and CAB use resInstance.DisplayName. Everything else uses resInstance.Id plus
            // the postfix, which is only non-empty for SVG, e.g. "<Id>-<hash>.SVG".
            if (resInstance == null)
                res.FileNameToSave = inst.Id + "." + res.ResourceFormat;
            else if (res.ResourceFormat == "MP3" || res.ResourceFormat == "WAV" || res.ResourceFormat == "CAB")
                res.FileNameToSave = resInstance.DisplayName + "." + res.ResourceFormat;
            else
                res.FileNameToSave = resInstance.Id + postfix + "." + res.ResourceFormat;
            // Value holds the converted bytes for SVG and the raw bytes otherwise.
            res.Value = value;
            return res;
        }

        /// <summary>
        /// Получить элемент МС2 по UID
        /// </summary>
        /// <param name="type">UID - входная переменная</param>
        /// <returns>Возвращает элемент МС2 (при неудаче - null)</returns>
        private Element GetType(UID type) {
            // A null UID or a missing key both give null, since TryGetValue leaves the out value
            // at default on a miss.
            Element resType = null;
            if (type != null) {
                this.Types.TryGetValue(type, out resType);
            }
            return resType;
        }

        /// <summary>
        /// Перевод события
        /// </summary>
        /// <param name="inst">Исходный инстанс типа</param>
        /// <param name="parent">Ссылка на родительский инстанс</param>
        /// <param name="parentMnemo">Ссылка на инстанс мнемосхемы</param>
        /// <returns>Возвращает объект МС2</returns>
        private Event TranslateEvent(ItemInstance ownerControl, ItemInstance inst, ItemInstance ancestorControl, ItemInstance parentMnemo, BaseIDElement parent, ItemInstance objInstance = null) {

            // Outside type translation, an event with no children is dropped; during type
            // translation it is still emitted.
            if (typeTranslation == false)
                if (inst.OrderedChilds.Count == 0)
                    return null;

            var handlerInst = inst;
            Event res = new Event(parent.ID);
            res.ShortName = res.Name = handlerInst.Id.ToString();
            res.ID = this.GetUID(handlerInst);
            res.Tag = handlerInst.Id;

            // Role is the handler's subtype name, the same lookup that conditions use.
            res.Role = this.GetSubTypeName(handlerInst, true);

            ItemInstance paramsInst = handlerInst.FindChildByRefName("Parameters");
            if (paramsInst != null) {
                bool ignore = false;
                List<Parameter> results = new List<Parameter>();
                // Every parameter is translated and null results are skipped. The connection check
                // stops once any parameter reports at least one connection from
                // GetParamConnections.
                foreach (var expInst in paramsInst.OrderedChilds) {
                    var res1 = TranslateParameter<Parameter>(ownerControl, ancestorControl, expInst, parentMnemo, res);
                    if (ignore == false) {
                        var connectionObject = GetParamConnections(expInst, ancestorControl, ownerControl);
                        if (connectionObject != null) {
                            if (connectionObject.Count > 0)
                                ignore = true;
                        }
                    }
                    if (res1 != null)
                        results.Add(res1);
                }
                // Results is only assigned when at least one parameter was translated.
                if (results.Count != 0)
                    res.Results = results.ToArray();


                // A handler whose only child is its parameter list, with no connected parameters,
                // carries nothing and is dropped. A connected parameter keeps the event even
                // without actions.
                if (handlerInst.OrderedChilds.Count == 1 && handlerInst.OrderedChilds[0] == paramsInst && ignore == false)
                    return null;
            }

            // Actions are gathered from the whole handler instance, with objInstance passed
            // through to GetActions.
            res.Actions = GetActions(handlerInst, ownerControl, ancestorControl, parentMnemo, res, objInstance).ToArray();

            return res;
        }
    }
}
