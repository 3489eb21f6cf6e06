/*
 * Generates Structured Text for archiving the historizing attributes of an object task: block
 * declarations go into a caller's DeclCollection and the call statements come back as text.
 * TranslateArchiveCalls first filters the attributes through GetArchiveDeclarationSettings. That
 * drops non-historizing tags and tags the protocol adapter archives itself. It also turns tags
 * read from a historizing tag on another controller into entries of the configuration's remote
 * data block archive. Each remaining attribute gets one "ArchiveProc" declaration, named after its
 * variable with "_A" appended, whose parameters come from the tag's archive template.
 * GetArchiveCalls then emits one call line per attribute. Declarations are added to the collection
 * before the call text is returned, so callers must read the collection afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.Services.Item.ScaleType;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Controllers.Adapters;
using SelbeLia.Controllers.Adapters.Archives;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Controllers.Services.SystemBaseItem;
using SelbeLia.Scheme;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices;
using SelbeLia.Scheme.Services.CompileService.InitValueService;
using SelbeLia.Scheme.Services.NameService;
using SelbeLia.Scheme.Types;
using SelbeLia.Types;

namespace SelbeLia.Controllers.Services.CompileService
{
    public class CompileArchiveService
    {
        private readonly ControllerConfiguration _config;
        private readonly ItemInstance _taskItem;
        /// <summary>
        /// Stays null unless the task item passed to the constructor is a Protocol whose system
        /// service exposes a historizing adapter; while null, no tag is skipped as internally
        /// archived.
        /// </summary>
        private IHistorizingControlInstanceAdapter _adapter;
        private readonly IParamInitValueService _paramInitValueService = new ParameterInitValueService();
        private readonly INameService _paramNameService = new RefNameService();

        /// <summary>
        /// Both arguments may be null; with a null config, remote-archive registration is skipped.
        /// </summary>
        public CompileArchiveService(ControllerConfiguration config, ItemInstance taskItem = null)
        {
            _config = config;
            _taskItem = taskItem;

            if (_taskItem != null && _taskItem.ItemType.Is(SelbeLiaTypes.Protocol))
            {
                _adapter = _taskItem.GetService<SystemBaseItemService>()?.AdapterInstance as IHistorizingControlInstanceAdapter;
            }
        }

        /// <summary>
        /// Appends "&lt;name&gt;&lt;init text&gt;" for one parameter; a parameter whose init text
        /// comes out empty contributes nothing to the list.
        /// </summary>
        private void AddParamInit(ItemInstance param, List<string> initList, ErrorCollection errors)
        {
            var parambuilder = new StringBuilder();
            _paramInitValueService.WriteInitialValue(param, parambuilder, errors, true);
            if (parambuilder.Length == 0) return;
            var curr = _paramNameService.GetName(param);
            var item = curr + parambuilder;
            initList.Add(item);
        }

        /// <summary>
        /// Returns either an empty string or a suffix starting with ", UseArchiveParams := True, "
        /// that is appended inside the block's initializer.
        /// </summary>
        private string GetArchiveParamsInitValue(ItemInstance item, ErrorCollection errors)
        {
            var scaleTypeService = item.GetService<ScaleTypeService>();

            // Если у тега не указан шаблон архивного бока то параметры не нужны.
            var archiveTemplateType = scaleTypeService?.ArchiveTemplateType;
            // A tag without an archive template type gets no parameters at all, so its block uses
            // its own defaults.
            if (archiveTemplateType == null)
                return string.Empty;

            // получаем список параметров из типа архивного блока
            var parameters = POUTypeService.GetParameters(archiveTemplateType);

            // получаем список параметров из тега
            var archiveTemplateSettings = scaleTypeService.Config.ArchiveTemplateSettingsLocalPath.FindOne(item, null);
            // No settings node on the tag means every template parameter keeps its default value.
            var attrParams = archiveTemplateSettings?.Childs.ToList() ?? new List<ItemInstance>();

            // формируем список для вызова архивного блока с параметрами из тега если они есть
            // или с параметрами заданными по умодчанию
            var archPars = new List<ItemInstance>();
            // Order follows the template; each template parameter is replaced by the tag's child
            // with the same RefName when one exists, and tag children unknown to the template are
            // ignored. Example: template parameters A and B, tag override for B only, gives [A
            // from template, B from tag].
            foreach (var par in parameters)
            {
                var attrPar = attrParams.FirstOrDefault(p => p.RefName == par.RefName);
                archPars.Add(attrPar ?? par);
            }

            var paramList = new List<string>();
            foreach (var par in archPars)
            {
                AddParamInit(par, paramList, errors);
            }

            // If every parameter produced empty init text the joined result is empty and no
            // UseArchiveParams flag is emitted.
            var result = CompileHelper.AggregateStatementList(paramList,", ");
            if (!string.IsNullOrEmpty(result))
                return $", UseArchiveParams := True, {result}";

            return string.Empty;
        }

        /// <summary>
        /// Only object tasks get archive code; for any other place nothing is declared and an empty
        /// string is returned. isExternal is applied to every selected attribute alike.
        /// </summary>
        public string TranslateArchiveCalls(DeclCollection declCollection, List<ItemInstance> attrs, ExecutePlaces taskPlace, bool isGlobal, ErrorCollection Errors, bool isExternal = false, ItemInstance objectTypeItem = null)
        {
            // Реальный код для архивных объектов будет такой (Уже исчиcленный VarName = Value):
            // _Value_A(Value:=_Value);

            if (taskPlace != ExecutePlaces.ObjectTask)
                return string.Empty;

            // This list is reused below to build the calls, so declarations and calls cover the
            // same attributes.
            var archiveDeclarations = GetArchiveDeclarationSettings(attrs, isExternal);
            foreach (var archivDeclaration in archiveDeclarations)
            {
                var attr = archivDeclaration.Attr;

                var parname = CompilePOUHlp.GetAtrVar(attr, true, isGlobal);
                // Block name is the attribute variable plus "_A", e.g. "Level" gives "Level_A";
                // GetArchiveCalls derives the same name independently.
                var blockName = GetArchiveBlockName(parname);
                // Skips attributes whose block is already declared, so repeated calls on one
                // collection do not duplicate declarations, although the call statement is still
                // emitted.
                if (!declCollection.Contains(blockName))
                {
                    // External blocks are flagged here, and GetArchiveCalls passes them no Value.
                    var externalAttribute = archivDeclaration.IsExternal ? ", IsExternal := True" : string.Empty;
                    var paramsString = GetArchiveParamsInitValue(attr, Errors);
                    var atrSettings = attr.GetPropertyValue<ModifierTypes>(SchemeProperties.ModifierType);
                    // Inside an object type the Id is the runtime ObjectId variable plus a
                    // transliterated Path; otherwise it is the attribute id as a LINT literal.
                    // Example: attribute id 42, full name "Tank.Level", internal, no parameters
                    // gives ":= (Id := LINT#42, Name := 'Tank.Level')".
                    declCollection.Add(new Decl(
                                    blockName,
                                    "ArchiveProc",
                                    objectTypeItem != null //сбор архива в объекте большие индексы из-за больших id объектов, нельзя в int
                                    ? @":= (Id := ObjectId, Path := '" + AlvaVio.Library.LanguageService.Transliter.TransliteIdent(UngroupedNameWithId.GetNameImpl(attr))
                                        + "', Name := '" + attr.FullName + "'" + externalAttribute + paramsString + ")"
                                    : $":= (Id := LINT#{attr.Id}, Name := '{attr.FullName}'{externalAttribute}{paramsString})",
                                    default(LocalAccessTypes),
                                    atrSettings));
                }
            }

            // выбранные атрибуты передаются в обработку компилятору
            return GetArchiveCalls(archiveDeclarations, isGlobal);
        }

        /// <summary>
        /// Produces one line per declaration: internal attributes become "Level_A(Value:=Level);"
        /// and external ones "Level_A();".
        /// </summary>
        private static string GetArchiveCalls(List<ArchiveDeclarationSettings> archiveDeclarations, bool isGlobal)
        {
            var statementBuilder = new StringBuilder();

            foreach (var archivDeclaration in archiveDeclarations)
            {
                var attr = archivDeclaration.Attr;

                var varName = CompilePOUHlp.GetAtrVar(attr, true, isGlobal);
                var blockName = GetArchiveBlockName(varName);
                var isInternal = !archivDeclaration.IsExternal;
                var code = isInternal ? "Value:=" + varName : string.Empty;
                statementBuilder.AppendLine(blockName + "(" + code + ");");
            }

            return statementBuilder.ToString();
        }

        /// <summary>
        /// Returns the attributes that need a local archive block; remotely archived sources are
        /// registered as a side effect instead of returned.
        /// </summary>
        private List<ArchiveDeclarationSettings> GetArchiveDeclarationSettings(List<ItemInstance> historAttrs, bool isExternal)
        {
            var archiveDeclarations = new List<ArchiveDeclarationSettings>();
            foreach (var item in historAttrs)
            {
                // Если тег не архивируемый - пропускаем.
                if (!CompilePOUHlp.IsHistorizing(item))
                    continue;

                // Если тег должен обабатываться в источнике значения - пропускаем
                if (_adapter != null && _adapter.IsInternalHistorizing(item))
                    continue;

                // Non-null only when the tag has exactly one read link and its source sits on a
                // different controller.
                var otherReadAttr = GetReadAttrFromOtherController(item);

                var compileParams = new ArchiveDeclarationSettings { Attr = item, IsExternal = isExternal };
                // When the source tag on the other controller is archived, the local tag gets no
                // block of its own; a remote source that is not historizing falls through and is
                // archived locally.
                if (otherReadAttr != null && CompilePOUHlp.IsHistorizing(otherReadAttr.Value.Source.Item))
                {
                    // Если тег архивируемый - то получаем тег из другого контроллера и регистрируем его для сбора архива.
                    var readItem = otherReadAttr.Value.Source;
                    var controller = AdapterUtils.GetItemController(readItem.Item);

                    // Если с контроллером, содержащим прочитанный тег, установлена связь (уже была проверка раньше, но лучше перепроверить)
                    if (_config != null)
                    {
                        // Looks up the connection pins for the source controller, reading that
                        // controller's configuration lazily through the supplied delegate.
                        var pins = _config.OtherControllerConnections.GetControllerPins(controller.Id, () => controller.GetService<ControllerConfigurationService>().Config);

                        var remoteDataBlockArchive = _config.GetRemoteDataBlockArchive();
                        // The entry maps the remote controller index and the source item id to the
                        // local attribute id.
                        remoteDataBlockArchive.items.Add(new RemoteDataBlockConfig.RemoteItemDef
                        {
                            controllerIndex = pins.Index,
                            remoteId = readItem.Item.Id,
                            localId = item.Id
                        });
                    }
                }
                else
                {
                    archiveDeclarations.Add(compileParams);
                }
            }

            return archiveDeclarations;
        }

        /// <summary>
        /// Wraps the single linked read item together with a self-link carrying the item's task,
        /// then lets CheckSameController decide; zero or several links, or a same-controller
        /// source, give null.
        /// </summary>
        private ReadStruct? GetReadAttrFromOtherController(ItemInstance item)
        {
            var dataLinks = AdapterUtils.GetLinkedReadItems(item, SchemeTypes.Attribute, _config);
            if (dataLinks.Count != 1)
                return null;

            // Проверка, с других контроллеров читается атрибут или нет.
            var itemTask = AdapterUtils.FindItemTask(_config, item);
            var curProjectItem = new ReadStruct(dataLinks[0],
                new AdapterUtils.DataLink(item, item, string.Empty)
                { ItemTask = itemTask });
            if (!AdapterUtils.CheckSameController(curProjectItem))
                return curProjectItem;

            return null;
        }

        /// <summary>
        /// Keeps only the attributes that CompilePOUHlp reports as historizing, in their original
        /// order.
        /// </summary>
        private List<ItemInstance> GetHistorizingAttrs(List<ItemInstance> attrs)
        {
            return attrs.Where(CompilePOUHlp.IsHistorizing).ToList();
        }

        private static string GetArchiveBlockName(string parname)
        {
            return parname + "_A";
        }

        /// <summary>
        /// Walks ungrouped parents upward until the context item or the root, keeping display names
        /// of Object-typed ancestors only. Example: Level under object Tank under object Plant,
        /// with context Plant, gives "Tank.Level".
        /// </summary>
        private static string GetPath(ItemInstance current, ItemInstance contextItem)
        {
            var lst = new List<string> { current.DisplayName };
            while (true)
            {
                var parent = current.UngroupedParent;
                if (parent == null || contextItem == parent)
                    break;
                if (parent.ItemType.Is(SchemeTypes.Object))
                    lst.Add(parent.DisplayName);
                current = parent;
            }
            lst.Reverse();
            return CompileHelper.AggregateStatementList(lst, ".");
        }
    }
}
