/*
 * Static helpers for compiling POUs into ST text. Some build ST identifiers for scheme items,
 * object instance parameters, struct fields and namespaces, often by appending "_ID_" and the item
 * Id. Others turn names back into items: FindGlobalTreeID reads that Id suffix, and
 * FindElementByName searches the tree, user types, library elements and the project cache.
 * ConvertType wraps values in X_TO_Y conversion calls, and GetCompileError turns parser errors
 * into CompileError records. The class holds no state of its own; it reads the per-project
 * ProjectCacheService, the GenerateIDName switch and STTempVarManager.CurrentManager.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Helper;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Messages;
using SelbeLia.Scheme.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelbeLia.Scheme.Properties;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using SelbeLia.Types;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices;
using TranslatorST.DataTypes;
using SelbeLia.Scheme.Services.NameService;
using TranslatorST;
using TranslatorST.Errors;


namespace SelbeLia.Scheme.Services.CompileService
{
    using Resources = SelbeLia.Scheme.Properties.Resources;

    /// <summary>
    /// Функции, выполняющие компиляцию POU
    /// </summary>
    public static class CompilePOUHlp
    {
        public static bool IsHistorizing(ItemInstance attr)
        {
            // Reads only the item's own Historizing flag; linked inputs are not checked here
            // (GetHistorizingSource does that).
            return attr.GetPropertyValue<bool>(SchemeProperties.Historizing);
        }

        /// <summary>
        /// Returns the Id of the first item reached by forward ReadValue links that has Historizing
        /// set, or 0 when there is none. It also returns 0 when attr historizes itself. The path
        /// argument is neither read nor assigned.
        /// </summary>
        public static long GetHistorizingSource(ItemInstance attr, ref string path)
        {
            // An attribute that historizes itself has no separate source, so the links are not
            // followed.
            if (attr.GetPropertyValue<bool>(SchemeProperties.Historizing))
            {
                return 0;
            }
            // Only the first historizing input in link order counts; any later ones are ignored.
            foreach (ItemInstance input in attr.FollowLink(SchemeLinks.ReadValue, LinkDirection.Forward, null))
            {
                if (input.GetPropertyValue<bool>(SchemeProperties.Historizing))
                {
                    return input.Id;
                }
            }
            return 0;
        }

        /// <summary>
        /// Уровень доступа к атрибуту
        /// 1 - Output; 2 - Input; 3 - InOut
        /// </summary>
        public static int GetAccessLevel(ItemInstance attr)
        {
            int attrLevel;
            // Attributes and external channels carry RWAccessType; every other item is classified
            // by AccessType.
            if (attr.ItemType.Is(SchemeTypes.Attribute) || attr.ItemType.Is(SchemeTypes.ExternalChannel))
            {
                RWAccessTypes access = attr.GetPropertyValue<RWAccessTypes>(SchemeProperties.RWAccessType);
                if (access == RWAccessTypes.Read)
                {
                    // Read maps to 1 and Write maps to 2; any other RWAccessTypes value falls
                    // through to 3.
                    attrLevel = 1;
                }
                else if (access == RWAccessTypes.Write)
                {
                    attrLevel = 2;
                }
                else
                {
                    attrLevel = 3;
                }
            }
            else
            {
                AccessTypes accessType = attr.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
                // Only Output gives 1 here, and every other access type gives 3, so this branch
                // never returns 2.
                attrLevel = accessType == AccessTypes.Output ? 1 : 3;
            }
            return attrLevel;
        }

        /// <summary>Список атрибутов внутреннего типа плат из списка каналов IO-модуля </summary>
        /// <param name="modulesChannels">Спискок каналов IO-модуля</param>
        public static List<ItemInstance> GetModulesAttrs(List<ItemInstance> modulesChannels)
        {
            List<ItemInstance> moduleAttrs = new List<ItemInstance>();
            // Channel order is kept, and each channel's system attributes stay together in the
            // result.
            foreach (ItemInstance channel in modulesChannels)
                moduleAttrs.AddRange(GetChannelAttrs(channel));

            return moduleAttrs;
        }

        /// <summary>Список системных атрибутов внутреннего типа канала</summary>
        /// <param name="channel">Канал IO-модуля</param>
        public static List<ItemInstance> GetChannelAttrs(ItemInstance channel)
        {
            // Keeps the Attribute children that ItemTypeChecker.IsChannelSystemAttr accepts; a
            // channel with none adds nothing.
            return channel.GetChildElements(SchemeTypes.Attribute, false).Where(ItemTypeChecker.IsChannelSystemAttr).ToList();
        }

        /// <summary>
        /// Appends "&lt;prefix&gt;Id := &lt;Id&gt;" to an initializer list. Example: on an empty
        /// builder, prefix "Src" and Id 42 give "SrcId := 42"; a second call with "Dst" and Id 7
        /// then adds ", DstId := 7". A null param leaves the builder untouched.
        /// </summary>
        public static void AddParamIDPath(StringBuilder initVars, ItemInstance param, string prefix)
        {
            if (param == null)
                return;

            if (initVars.Length > 0)
                initVars.Append(", ");

            initVars.Append(string.Format("{0}Id := {1}", prefix, param.Id));
        }

        public static bool NeedGenerateIDName(ItemInstance inst)
        {
            if (inst == null)
                return false;
            // The global GenerateIDName switch disables Id-suffixed names for every item type at
            // once.
            if (!BaseCachedFormService.GenerateIDName)
                return false;
            return ItemTypeChecker.IsProgram(inst) || ItemTypeChecker.IsObjectProgram(inst)
                || ItemTypeChecker.IsObjectInstance(inst);
        }

        /// <summary>
        /// Builds the ST variable name of an item: the name with dots turned into underscores,
        /// passed through ToST, then "_ID_" and the Id. isGlobal drops the suffix; getUngroupedName
        /// false uses DisplayName instead. For an item under an object instance the result is
        /// "&lt;instance&gt;_ID_&lt;instanceId&gt;.&lt;param&gt;_ID_&lt;paramId&gt;", where param
        /// is the instance-side counterpart found by GetParamFromObjectType.
        /// </summary>
        public static string GetAtrVar(ItemInstance inst, bool getUngroupedName = true
            , bool isGlobal = false)
        {
            var isObjectInstanceAttr = inst.UngroupedParent.ItemType
                .Is(SchemeTypes.ObjectInstance);//не очень красиво, но быстро
            if (isObjectInstanceAttr)
            {
                ItemInstance objInstance = null;
                var param = GetParamFromObjectType(inst, inst.UngroupedParent, ref objInstance);
                var result = inst.UngroupedParent.DisplayName.ToST()
                    + "_ID_" + inst.UngroupedParent.Id + "." + param.UngroupedName.Replace('.', '_').ToST()
                    + "_ID_" + param.Id;
                return result;
            }
            if (getUngroupedName)
                return !isGlobal ? inst.UngroupedName.Replace('.', '_').ToST() + "_ID_" + inst.Id : inst.UngroupedName.Replace('.', '_').ToST();
            else
                return inst.DisplayName.Replace('.', '_').ToST() + "_ID_" + inst.Id;
        }

        /// <summary>Возвращает параметр экземпляра объекта, соответствующий параметру типа объекта</summary>
        /// <remarks>Если параметр par не является параметром экземпляра объекта, например, он описан в POU экземпляра объекта, то возвращается null.</remarks>
        /// <param name="par">Параметр типа объекта</param>
        public static ItemInstance GetParamFromObjectType(ItemInstance par)
        {
            // Returns null unless the ungrouped parent is an object instance, as the remarks
            // describe.
            var objInstance = par.UngroupedParent;
            if (!objInstance.ItemType.Is(SchemeTypes.ObjectInstance))
                return null;
            ItemInstance objType = null;
            return GetParamFromObjectType(par, objInstance, ref objType);
        }

        /// <summary>Возвращает параметр экземпляра объекта, соответствующий параметру типа объекта</summary>
        /// <param name="par">Параметр типа объекта</param>
        /// <param name="objInstance">Экземпляр объекта, к которому принадлежит параметр типа объекта</param>
        /// <param name="objType">Опережающая ссылка на тип объекта</param>
        public static ItemInstance GetParamFromObjectType(ItemInstance par, ItemInstance objInstance, ref ItemInstance objType)
        {
            // objType is passed by ref, so the type found on the first call is written back. A
            // caller resolving many parameters of the same instance can reuse it and skip the
            // lookup.
            if (objType == null)
                objType = CompileHelper.GetInstanceTypeItem(objInstance);
            var result = objInstance.FindSameChildByRefName(objType, par);
            return result;
        }
        /// <summary>
        /// Maps a parameter of an object instance to its counterpart in the object type, then
        /// returns that counterpart's path inside the type. Returns null when the instance has no
        /// type or no matching child.
        /// </summary>
        public static string GetParamPathFromObjectInstance(ItemInstance par, ItemInstance objInstance)
        {
            var objType = CompileHelper.GetInstanceTypeItem(objInstance);
            if (objType == null)
                return null;
            var parType = objInstance.FindSameChildByRefName(objType, par);
            if (parType == null)
                return null;
            return GetParamPathFromObjectType(parType, objType);
        }
        /// <summary>Возвращает путь к параметру типа объекта от корня типа.</summary>
        /// <param name="parType">Параметр типа объекта.</param>
        /// <param name="objType">Тип объекта, к которому принадлежит параметр типа объекта.</param>
        public static string GetParamPathFromObjectType(ItemInstance parType, ItemInstance objType)
        {
            var sb = new StringBuilder();
            // TakeWhile stops at objType, so the type and everything above it are left out.
            // Reversing puts the outermost remaining ancestor first, so the path reads from the
            // type root down to parType.
            var itemsForPath = parType.ParentsListWithSelf
                .TakeWhile(item => item != objType)
                .Reverse().ToList();
            foreach (var item in itemsForPath)
            {
                string str;
                // Attributes use the ungrouped name with Id, POU types and POU declarations use
                // WithIdNameService, and program params use the bare display name. Items of any
                // other type add no segment.
                if (item.ItemType.Is(SchemeTypes.Attribute))
                    str = Services.NameService.UngroupedNameWithId.GetNameImpl(item);
                else if (item.ItemType.Is(SchemeTypes.POUType) || item.ItemType.Is(SchemeTypes.POUDeclarationInObject))
                    str = Services.NameService.WithIdNameService.GetNameImpl(item);
                else if (item.ItemType.Is(SchemeTypes.ProgramParam))
                    str = item.DisplayName;
                else
                    continue;
                // Segments are joined with dots; no separator comes before the first one.
                if (sb.Length > 0)
                    sb.Append('.');
                sb.Append(str);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Walks up from a struct field while the items are StructField, adding ".&lt;name&gt;" for
        /// each level. Example: a field X directly inside variable V returns ".X", and varItem ends
        /// as V, the first non-field ancestor. Callers prepend the variable name themselves.
        /// </summary>
        public static String GetFieldName(ItemInstance field, out ItemInstance varItem)
        {
            varItem = field;
            StringBuilder sb = new StringBuilder();
            while (varItem.ItemType.Is(SchemeTypes.StructField))
            {
                sb.Append(".");
                sb.Append(varItem.DisplayName.ToST());
                varItem = varItem.Parent;
            }
            return sb.ToString();
        }

        public static string GetTypeName(ItemInstance inst)
        {
            // A system block with a non-empty SubTypeName uses that name; an empty one falls
            // through to the normal naming below.
            if (ItemTypeChecker.IsSystemBlock(inst))
            {
                string systemType = inst.GetPropertyValue<string>(CommonProperties.SubTypeName);
                if (!string.IsNullOrEmpty(systemType))
                    return systemType;
            }

            if (NeedGenerateIDName(inst))
                return GetAtrVar(inst, false, false);

            return inst.DisplayName.ToST();
        }

        public static string GetItemName(ItemInstance inst, ItemInstance other = null)
        {
            if (inst == null)
                return "";
            // A name cached by ProjectCacheService takes precedence. Without the service or a
            // cached entry, DisplayName is used.
            var projectCache = inst.ProjectInstance.GetService<ProjectCacheService>();
            string name = projectCache?.GetCachedItemName(inst);
            if (name != null)
            {
                return name.ToST();
            }
            name = inst.DisplayName.ToST();
            // For programs compared against another item, both must share the same parent, or an
            // exception naming both full names is thrown. This check runs only on the uncached
            // path.
            if ((ItemTypeChecker.IsProgram(inst)) && (other != null) && (inst.Parent != other.Parent))
                throw new Exception(String.Format(Resources.BaseCachedFormService_GetItemName__0__и__2__находятся_на_разных_уровнях_дерева, inst.FullName,
                                                                                                             other.FullName));
            return name;
        }

        public static string GetFullTypeName(ItemInstance inst, ItemInstance other, bool genId)
        {
            var result = GetItemName(inst, other);
            // The non-short-circuit | evaluates both operands; either one alone adds the
            // "_ID_<Id>" suffix.
            if (NeedGenerateIDName(inst) | genId)
                result += "_ID_" + inst.Id;
            return result;
        }

        /// <summary>
        /// Путь к элементу без последнего идентификатора
        /// </summary>
        public static List<string> GetCurrentNameSpace(ItemInstance inst)
        {
            // Splits the namespace on dots and normalizes each part with ToSTWhiteSpace, giving
            // one list entry per path level.
            var result = GetNamespace(inst).Split('.').Select(s => s.ToSTWhiteSpace()).ToList();
            return result;
        }

        /// <summary>
        /// Checks are ordered: object programs use GetAtrVar, Id-named items use the full name plus
        /// "_ID_&lt;Id&gt;", POU declarations use only their display name, and everything else uses
        /// the full name.
        /// </summary>
        private static string GetNamespace(ItemInstance inst)
        {
            if (ItemTypeChecker.IsObjectProgram(inst))
            {
                return GetAtrVar(inst, true);
            }
            if (NeedGenerateIDName(inst))
            {
                return inst.FullName.ToSTWhiteSpace() + "_ID_" + inst.Id;
            }
            if (inst.ItemType.Is(SchemeTypes.POUDeclaration))
                return inst.DisplayName.ToSTWhiteSpace();
            return inst.FullName.ToSTWhiteSpace();
        }

        public static CompileError GetCompileError(ParserError error, ItemInstance inst)
        {
            int line = 0, column = 0;
            string place = "";
            if (error.Region != null)
            {
                line = error.Region.Line;
                column = error.Region.Column;
                place = Resources.BaseCachedFormService_GetCompileError_Код;
            }
            var CErr = new CompileError
            {
                ErrorMessage = error.ErrorMessage,
                Code = error.GetSTCode,
                Module = inst.FullName,
                ShortModule = inst.DisplayName,
                Declaration = error.Declaration,
                Part = place,
                Place = line + ";" + column,
                Tag = inst
            };
            return CErr;
        }

        
        /// <summary>
        /// Returns the nearest ancestor of the controller type. Failing that, it checks ancestors
        /// of type SelbeLia.Object in ParentsList order and follows the Reference link from each
        /// one's Settings/ControllerRef. The first controller found wins, and null means none is
        /// assigned.
        /// </summary>
        public static ItemInstance GetObjectController(ItemInstance orig)
        {
            if (orig == null)
                return null;
            var controllerType = TypesManager.Instance.GetItemType("SelbeLia.System.Controller");
            var controller = orig.FindParent(controllerType);
            if (controller != null)
                return controller;
            var parentTypes = orig.ParentsList.Where(c => c.ItemType.Is("SelbeLia.Object")).ToArray();
            foreach (var parent in parentTypes)
            {
                var setting = parent["Settings"]["ControllerRef"];
                controller = setting.FollowLink(CommonLinks.Reference, LinkDirection.Forward).FirstOrDefault();
                if (controller != null)
                    return controller;
            }
            return null;
        }



        /// <summary>
        /// Возвращает атрибуты команды Параметры
        /// </summary>
        /// <param name="controller"></param>
        /// <returns></returns>
        public static IEnumerable<ItemInstance> GetGlobalParameters(ItemInstance controller)
        {
            // Returns an empty list, never null, when the controller or its Parameters child is
            // missing.
            if (controller == null)
                return new List<ItemInstance>();

            var parameters = controller.FindChildByRefName("Parameters");

            return parameters == null
                ? new List<ItemInstance>()
                : parameters.UngroupedChilds.OfType(SchemeTypes.Attribute, false);
        }

        /// <summary>
        /// Lookup order: first an "_ID_&lt;Id&gt;" name via FindGlobalTreeID, then a library
        /// namespace from the project cache, then an absolute path from the project root item.
        /// </summary>
        public static ItemInstance FindElementByName(string name, ItemInstance instance, FixNameHandler fixName)
        {
            if (instance == null)
                return null;
            var projectCache = instance.ProjectInstance.GetService<ProjectCacheService>();
            var globalInst = FindGlobalTreeID(name, instance.ProjectInstance) ?? projectCache?.FindLibraryNamespace(name, fixName);
            if (globalInst != null)
                return globalInst;
            return ItemInstance.FindChildByAbsolutePath(instance.ProjectInstance.RootItem, ref name, fixName, false);
        }

        /// <summary>
        /// Resolves a name seen from parent by trying, in order: an Id suffix, direct children, an
        /// absolute path below parent, the instance's UserTypes, cached library elements, and
        /// finally any cached form with that name.
        /// </summary>
        public static ItemInstance FindElementByName(ItemInstance parent, ItemInstance instance, String name, FixNameHandler fixName, ErrorCollection errors)
        {
            if (parent == null)
                return null;
            // Removes the "FuncWrap" marker wherever it occurs, so wrapped function names resolve
            // to their underlying element.
            if (name.Contains("FuncWrap"))
            {
                name = name.Replace("FuncWrap", "");
            }
            var global = FindGlobalTreeID(name, parent.ProjectInstance);
            if (global != null)
                return global;
            // Only findname is normalized by fixName; the original name is still used for the
            // absolute-path search and in the ambiguity message.
            string findname = name; //search without modification                
            fixName(ref findname);

            // Children are matched by RefName after the same fixName normalization, so names that
            // differ only in what fixName changes still match.
            foreach (var child in parent.Childs)
            {
                string childRefname = child.RefName; //search without modification                
                fixName(ref childRefname);
                if (childRefname == findname)
                {
                    return child;
                }
            }

            var childSub = ItemInstance.FindChildByAbsolutePath(parent, ref name, fixName, false);
            if (childSub != null)
                return childSub;

            // User types are searched under instance, not parent.
            var ungroupedUserTypesParent = instance.FindChildByRefName("UserTypes");
            var typeInstance = ungroupedUserTypesParent?.UngroupedChilds.FirstOrDefault(c => { string childRefname = c.RefName; fixName(ref childRefname); return childRefname == findname; } );
            if (typeInstance != null)
                return typeInstance;

            var projectCache = instance.ProjectInstance.GetService<ProjectCacheService>();
            if (projectCache != null)
            {
                var items = projectCache.GetLibraryElements(parent);

                List<Pair<ItemInstance, ItemInstance>> instList = new List<Pair<ItemInstance, ItemInstance>>();
                foreach (Pair<ItemInstance, ItemInstance> item in items)
                {                  
                    string itemRefname = item.Second.RefName;
                    fixName(ref itemRefname);
                    if (itemRefname == findname)
                    {
                        // Only POU types and base data types count; other library items with the
                        // same name are ignored.
                        if (item.Second.ItemType.Is(SchemeTypes.POUType) || item.Second.ItemType.Is(SchemeTypes.BaseDataType))
                        {
                            instList.Add(item);
                        }                       
                    }
                }

                // Exactly one library match is returned. Several matches throw an exception with
                // the count and the first pair's First.RefName, which ends the whole search.
                if (instList.Count == 1)
                {
                    return instList[0].Second;
                }
                if (instList.Count > 1)
                {
                    throw new Exception(string.Format(Resources
                        .BaseCachedFormService_FindElementByName_Элемент__0__объявлен_в__1_____2__раза,
                        findname, instList[0].First.RefName, instList.Count));
                }
            }

            if (projectCache != null)
            {
                // Cached names are compared after AdaptST, so "POU_My_Block" and "My Block" are
                // treated as equal.
                List<ItemInstance> instances = projectCache.FindByCachedName(findname, AdaptST);

                // Iterates over a copy so that items can be removed from instances inside the
                // loop.
                foreach (var item in instances.ToArray())
                {
                    var srv = item.GetService<BaseCachedFormService>();
                    // Discards items that have no BaseCachedFormService, items of plain Object
                    // type, and IO module types.
                    if (srv == null || item.ItemType == SchemeTypes.Object || item.ItemType.Is("SelbeLia.System.IOModuleType")) // Object is not CachedForm
                    {
                        instances.Remove(item);
                    }
                }
                if (instances.Count == 0)
                {
                    return null;
                }
                if (instances.Count == 1)
                {
                    return instances.FirstOrDefault();
                }
                if (instances.Count > 1)
                {
                    // Unlike the library case, duplicates here do not throw; they are reported to
                    // errors when it is given, and null is returned. Tag takes the first entry
                    // already in errors.
                    errors?.Add(SystemMessage.GetMessage(new CompileError(string.Format(Resources.BaseCachedFormService_FindElementByName_В_библиотеках_найдено_несколько_элементов_с_именем__0_, name)) { Tag = errors.FirstOrDefault() }, "SelbeLia.Program.POUType"));
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Example: "Pump_ID_42" splits on '_' into a last part "42", which is looked up by Id in
        /// the project cache. "X_ID_5_a" ends in "a", fails to parse and returns null, as does an
        /// Id that is not in the cache.
        /// </summary>
        public static ItemInstance FindGlobalTreeID(string name, ProjectInstance project)
        {
            //определяет наличие структуры ID_42
            if (name.Contains("_ID_"))
            {
                var split = name.Split('_');
                long id;
                if (long.TryParse(split.Last(), out id))
                {
                    var instance = project.TryGetItemByIdFromCache(id);
                    if (instance != null)
                        return instance;
                }
            }
            return null;
        }

        /// <summary>
        /// FixNameHandler used for cached-name matching: removes every "POU_" and turns underscores
        /// into spaces, so "POU_Main_Loop" becomes "Main Loop".
        /// </summary>
        public static void AdaptST(ref string name)
        {
            if (name.Contains("POU_"))
            {
                name = name.Replace("POU_", "");
            }
            if (name.Contains('_'))
            {
                name = name.Replace('_', ' ');
            }
        }

        /// <summary>
        /// Names the function declaration added for a POU usage. Unwrapped POUs use
        /// ToSTUngroupedID. Wrapped ones without a usage service or declaration get
        /// "&lt;DisplayName&gt;_&lt;Id&gt;". Otherwise the last dotted part of the declaration's
        /// full type name is joined to the POU Id with no separator, e.g. a name ending in "Scale"
        /// and Id 7 give "Scale7".
        /// </summary>
        public static string GetAddedFunctionDeclarationName(ItemInstance pou)
        {
            if (!ItemTypeChecker.IsWrappedFuncUsage(pou))
                return pou.ToSTUngroupedID();
            var pouService = pou.GetService<POUUsageService>();
            if (pouService == null)  
            {
                return pou.DisplayName.ToST() + "_" + pou.Id;
            }
            if (pouService.POUDeclaration == null)
            {
                return pou.DisplayName.ToST() + "_" + pou.Id;
            }
            // GetFullTypeName may still add "_ID_<declaration Id>" when NeedGenerateIDName holds
            // for the declaration.
            var fullname = GetFullTypeName(pouService.POUDeclaration, null, false);
            var splitname = fullname.Split('.');
            return splitname.Last() + pou.Id;
        }

        /// <summary>
        /// Temp variable name = function declaration name + "_" + param name + "_ID_" + param Id; a
        /// null var gives an empty string.
        /// </summary>
        public static string GetTempVarName(ItemInstance pou, ItemInstance var)
        {
            if (var == null)
                return "";
            var FuncDeclName = GetAddedFunctionDeclarationName(pou);
            // Passing null errors and item skips name validation.
            var VarDeclName = GetParamName(var, null, null);
            var name = FuncDeclName + "_" + VarDeclName + "_ID_" + var.Id;
            return name;
        }

        /// <summary>
        /// Validation runs only when both Errors and ItemInstance are given. An invalid name is
        /// still returned after the error is recorded.
        /// </summary>
        public static string GetParamName(ItemInstance param, ErrorCollection Errors, ItemInstance ItemInstance)
        {
            var name = param.UngroupedName.ToST();
            if (Errors != null && ItemInstance != null) // from IC
            {
                if (!IsNorm(name))
                {
                    Errors.Add(SystemMessage.GetMessage(new CompileError(String.Format(Resources.Неверное_имя_переменной, param.DisplayName))
                    {
                        Tag = param,
                        Module = ItemInstance.FullName,
                        ShortModule = ItemInstance.DisplayName,
                        Place = param.DisplayName,
                        Part = Resources.CompileSTService_GetCompileError_Заголовок,
                    }, "SelbeLia.Program.POUType"));
                }
            }
            return name;
        }

        /// <summary>
        /// Builds the name upward until a Parameters or Declarations container is reached. Group
        /// items join with "_" and other blocks with ".". Example: param Speed under group Motor
        /// under block Drive under Parameters gives "Drive.Motor_Speed".
        /// </summary>
        public static string GetFullParameterName(ItemInstance param, ErrorCollection Errors, ItemInstance ItemInstance)
        {
            var block = param;
            var name = block.DisplayName;
            while (true)
            {
                block = block.Parent;
                if (block == null || block.RefName == "Parameters" || block.RefName == "Declarations")
                    break;
                if (block.ItemType.Is(CommonItems.GroupItem))
                    name = block.DisplayName + "_" + name;
                else
                    name = block.DisplayName + "." + name;
                if (Errors != null)
                {
                    if (ItemInstance != null)
                    {
                        // Each ancestor's display name is checked. The message names the
                        // parameter, while Place names the offending ancestor.
                        if (!IsNorm(block.DisplayName))
                        {
                            Errors.Add(SystemMessage.GetMessage(new CompileError(String.Format(Resources.Неверное_имя_переменной, param.DisplayName))
                            {
                                Tag = param,
                                Module = ItemInstance.FullName,
                                ShortModule = ItemInstance.DisplayName,
                                Place = block.DisplayName,
                                Part = Resources.CompileSTService_GetCompileError_Заголовок,
                            }, "SelbeLia.Program.POUType"));
                        }
                    }
                }
            }
            // If the root is reached without finding a container, the built path is dropped and
            // only the display name is returned.
            if (block == null)
                name = param.DisplayName;
            return name;
        }


        /// <summary>
        /// Accepts letters, digits, '_' and space. Char.IsLetterOrDigit also accepts non-Latin
        /// letters, and an empty string passes because All is true on an empty sequence.
        /// </summary>
        private static bool IsNorm(string name)
        {
            return name.All(c => Char.IsLetterOrDigit(c) || c == '_' || c == ' ');
        }

        /// <summary>
        /// Follows two hops: each OutLink's Source, then that item's InLinks. It returns the first
        /// non-null Source found, or null if the chain ends everywhere.
        /// </summary>
        public static ItemInstance FindConnectedOut(ItemInstance inst)
        {
            foreach (var link in inst.Links.Where(c => c.LinkType == SchemeLinks.OutLink))
            {
                var target = link.Source;
                if (target != null)
                {
                    foreach (var link2 in target.Links.Where(c => c.LinkType == SchemeLinks.InLink))
                    {
                        if (link2.Source != null)
                            return link2.Source;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// For each InLink it takes the Target and adds the Target of that item's first OutLink.
        /// Targets without an OutLink are skipped.
        /// </summary>
        public static IEnumerable<ItemInstance> FindConnectedIn(ItemInstance inst)
        {
            var result = new List<ItemInstance>();
            foreach (var link in inst.Links.Where(c => c.LinkType == SchemeLinks.InLink))
            {
                var target = link.Target;
                var link2 = target?.Links.FirstOrDefault(c => c.LinkType == SchemeLinks.OutLink);
                if (link2 != null)
                    result.Add(link2.Target);
            }
            return result;
        }
        

        
        /// <summary>
        /// Returns name unchanged when the target type is empty or ANY, when the types are equal,
        /// or when the target type accepts the source type. Otherwise it returns
        /// "&lt;in&gt;_TO_&lt;out&gt;(name)". STRING[n] counts as STRING, so STRING[20] to STRING
        /// needs no conversion.
        /// </summary>
        public static string ConvertType(ItemInstance instance, String typeinstr, String typeoutstr, String name)
        {

            if (string.IsNullOrEmpty(typeoutstr) || typeoutstr.Contains("ANY"))
                return name;

            if (typeinstr.ToUpper().Contains("STRING["))
                typeinstr = "STRING";
            if (typeoutstr.ToUpper().Contains("STRING["))
                typeoutstr = "STRING";

            var result = false;

            if (string.IsNullOrEmpty(typeinstr))
                return name;
            if (string.IsNullOrEmpty(typeoutstr))
                return name;

            if (typeinstr == typeoutstr)
                return name;

            var intype = TranslatorST.DataTypes.ElementaryType.GetITypeByName(typeinstr);
            var outtype = TranslatorST.DataTypes.ElementaryType.GetITypeByName(typeoutstr);

            // Types unknown to ElementaryType, such as user types, are marked for conversion
            // unless the check below resolves them.
            if (intype == null || outtype == null)
                result = true;

            if (!result && !outtype.IsAssignableFrom(intype))
                result = true;

            if (result)
            {
                if (intype == null && outtype == null)
                {
                    // When both types are unknown, each name is resolved first globally and then
                    // relative to instance's parent. If both resolve to the same item, no
                    // conversion is emitted. If only one type is unknown, the call is always
                    // wrapped.
                    var instanceRead = FindElementByName(typeinstr, instance, AdaptST) ?? FindElementByName(instance.Parent, instance, typeinstr, AdaptST, null);
                    var instanceWrite = FindElementByName(typeoutstr, instance, AdaptST) ?? FindElementByName(instance.Parent, instance, typeoutstr, AdaptST, null);
                    if (instanceRead == instanceWrite)
                        return name;
                }
                return typeinstr + "_TO_" + typeoutstr + "(" + name + ")";
            }
            return name;
        }
        /// <summary>
        /// Замена при связывании двух переменных типо REAL->DINT или Channel FB
        /// </summary>
        /// <param name="instance">Принимающий FB относительно данных</param>
        /// <param name="outinstance">Отдающий FB относительно данных</param>
        /// <param name="typeinstr">Тип принимающего</param>
        /// <param name="typeoutstr">Тип отдающего</param>
        /// <param name="name">Имя перменной</param>
        /// <param name="AddedText">Значение вновь созданной переменной, если происходит доп. преобразование</param>
        /// <param name="AddedDeclarations">Описатель вновь созданной переменной, если происходит доп. преобразование</param>
        /// <returns></returns>
        public static string ConvertType(ItemInstance instance, ItemInstance outinstance, String typeinstr, String typeoutstr, String name
            , ref String AddedText, DeclCollection AddedDeclarations)
        {
            if (string.IsNullOrEmpty(typeoutstr) || typeoutstr.Contains("ANY"))
                return name;

            if (typeinstr.ToUpper().Contains("STRING["))
                typeinstr = "STRING";
            if (typeoutstr.ToUpper().Contains("STRING["))
                typeoutstr = "STRING";

            var result = false;

            if (string.IsNullOrEmpty(typeinstr))
                return name;
            if (string.IsNullOrEmpty(typeoutstr))
                return name;

            if (typeinstr == typeoutstr)
                return name;

            var intype = TranslatorST.DataTypes.ElementaryType.GetITypeByName(typeinstr);
            var outtype = TranslatorST.DataTypes.ElementaryType.GetITypeByName(typeoutstr);

            // A REF_TO target gets the receiving instance's Id as text, or "0" without an
            // instance, before any type comparison.
            if (outtype == ElementaryType.REF_TO)
            {
                if (instance != null)
                {
                    return Convert.ToString(instance.Id);
                }
                return "0";
            }

            if (intype == null || outtype == null)
                result = true;

            if (!result && !outtype.IsAssignableFrom(intype))
                result = true;

            if (result)
            {
                if (intype == null && outtype == null)
                {
                    var instanceRead = FindElementByName(typeinstr, instance, AdaptST) ?? FindElementByName(instance.Parent, instance, typeinstr, AdaptST, null);
                    var instanceWrite = FindElementByName(typeoutstr, instance, AdaptST) ?? FindElementByName(instance.Parent, instance, typeoutstr, AdaptST, null);
                    if (instanceRead == instanceWrite)
                        return name;
                }

                // The access type is read from outinstance, so outinstance must not be null once a
                // conversion is needed.
                var access = outinstance.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);

                // An InOut parameter needs a variable, not an expression, so the converted value
                // is first assigned to a temp variable.
                if (access == AccessTypes.InOut)
                {
                    var TempVarName = STTempVarManager.CurrentManager.GetTempVar();

                    // Declares the temp variable only once per name, even if the manager hands out
                    // the same name again.
                    if (!AddedDeclarations.Contains(TempVarName))
                        AddedDeclarations.Add(new Decl(TempVarName, typeoutstr, null, LocalAccessTypes.Temp, ModifierTypes.NONE));

                    // AddedText is overwritten, not appended. Example with temp T, REAL to DINT
                    // and name x: "T:=REAL_TO_DINT(x);\r\n", and T is returned.
                    AddedText = TempVarName +":="+ typeinstr + "_TO_" + typeoutstr + "(" + name + ");\r\n";
                    return TempVarName;
                }
                else
                {
                    return typeinstr + "_TO_" + typeoutstr + "(" + name + ")";
                }
            }
            return name;
        }
    }
}
