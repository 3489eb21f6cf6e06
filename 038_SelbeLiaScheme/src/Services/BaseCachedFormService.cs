/*
 * Compiles the Structured Text (ST) of a project item and keeps its variable tree and ST header in
 * step with each other. A compile runs CheckHeaderSync, clears Errors, runs TranslateSync and then
 * the static Compile, which parses STFullText while this service acts as the parser's IResolver.
 * Each POU referenced from the text is resolved in ResolveForm, which compiles that item's own
 * service through GetCachedForm and caches the result in the static Resolved dictionary. Parsing,
 * header rebuilds and compiles hold BaseParser.ParserSyncObject, and nested compiles re-enter that
 * lock on the same thread. Errors is mirrored into UIErrors through the UI service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Designer.Common;
using AlvaVio.Library;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Properties;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Scheme.Services.CompileService.Import;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;
using TranslatorST;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.FunctionBlocks;
using TranslatorST.Parser;
using SelbeLia.Scheme.Types;
using DataType = TranslatorST.DataTypes.DataType;
using DesignerProperties = AlvaVio.Framework.Designer.Common.DesignerProperties;

namespace SelbeLia.Scheme.Services
{
    using Resources = SelbeLia.Scheme.Properties.Resources;

    /// <summary>
    /// Abstract base whose defaults return empty text or do nothing; subclasses supply the header,
    /// the full text and the tree/header translation through the protected virtual hooks. It
    /// implements IResolver so the parser can call back into Resolve and FindGlobal while it checks
    /// declarations.
    /// </summary>
    [ServiceRegisterType(typeof(BaseCachedFormService))]
    public abstract class BaseCachedFormService : ItemService, IResolver, INotifyPropertyChanged, IDisposable
    {
        #region Открытые Поля

        public const string ControllerTypeName = "SelbeLia.System.Controller";
        public const string ObjectTypeName = "SelbeLia.Object";
        public const string ModuleTypeName = "SelbeLia.System.IOModuleType";
        public const string ControllerSettingsRefName = "Settings";
        public const string ControllerRef = "ControllerRef";
        public const string ControllerParameters = "Parameters";
        /// <summary>
        /// ResolveForm looks for this text anywhere inside a referenced POU name and sets
        /// NeedToWrap on the target service when it finds it.
        /// </summary>
        public const string FuncWrapName = "FuncWrap";

        public const bool BackgroundParseEnabled = false;

        public const int MaxPOUCount = 10000;
        #endregion

        #region Защищенные поля

        /// <summary>
        /// Read only by CheckSyncHeader: while it is false, the header is overwritten from
        /// stDeclText.
        /// </summary>
        protected bool isUserHeaderDirty; // Ручное исправление ST-текста в ST-окне
        /// <summary>
        /// Set by STHeaderChanged or by subclasses through IsHeaderChanged; it gates
        /// IsSyncRequestNeeded and whether the STToTree command can run.
        /// </summary>
        private bool _isHeaderChanged; // Признак реального исправления ST-текста в ST-окне
        /// <summary>
        /// ResolveForm sets this only for the duration of GetCachedForm and resets it to false in a
        /// finally block.
        /// </summary>
        public bool NeedToWrap; //признак требования обертки FuncWrap
        /// <summary>
        /// Holds the parser from the last CompileSync, which passes it to Compile as the out
        /// argument.
        /// </summary>
        protected BaseParser _parser;

        #endregion

        #region Открытые св-ва

        public bool IsHeaderChanged
        {
            get { return _isHeaderChanged; }
            protected set { _isHeaderChanged = value; }
        }

        /// <summary>
        /// Once this is set, the next compile compares the header with the tree translation and may
        /// show the sync dialog.
        /// </summary>
        public void STHeaderChanged()
        {
            _isHeaderChanged = true;
        }

        /// <summary>
        /// Acts as a re-entry guard for GetCachedForm and CompileSync. The setter raises
        /// PropertyChanged on every assignment, even when the value does not change.
        /// </summary>
        public bool IsCompiling
        {
            get { return _isCompiling; }
            set
            {
                _isCompiling = value;

                NotifyPropertyChanged(nameof(IsCompiling));
            }
        }
        /// <summary>
        /// Compiles this service's text as a dependency of another POU. It returns null while a
        /// compile of this service is already running, so a cycle such as A using B using A stops
        /// at the second A. Here resolver is this service and oldresolver is the caller's resolver,
        /// which Compile restores into the parser afterwards. entryPoint is false, so the shared
        /// Resolved cache is kept.
        /// </summary>
        private ParserInternalForm GetCachedForm(IResolver resolver, IResolver oldresolver, bool isMain)
        {
            if (IsCompiling)
                return null;

            IsCompiling = true;
            try
            {
                // Each Clear and Add raises CollectionChanged, which schedules a UIErrors refresh.
                Errors.Clear();
                // This may throw BreakException when the sync dialog is cancelled; the finally
                // block still resets IsCompiling.
                CheckHeaderSync();

                TranslateSync();

                BaseParser parser;
                foreach (var error in Compile(STFullText, out parser, resolver, oldresolver, isMain, false))
                {
                    Errors.Add(error);
                }

                // The internal form is returned even when errors were added above.
                var innerform = parser.GetInternalForm();
                return innerform;
            }
            finally
            {
                IsCompiling = false;
            }
        }

        protected void InvalidateRequerySuggested()
        {
            // Without a UI service this does nothing; otherwise command enablement is
            // re-evaluated, for example after a rename.
            var uiService = SystemServices.Instance.GetService<IUIService>();
            uiService?.InvalidateRequerySuggested();
        }

        /// <summary>
        /// ParseThread is static, so this value is shared by every instance; ParseSync sets the
        /// field to null when it finishes.
        /// </summary>
        protected static bool AsyncParseStarted
        {
            get { return ParseThread != null; }
        }

        /// <summary>
        /// ResolveForm uses this to decide whether to pass work through the UI service, and
        /// GetFullSTText skips the header sync while it is true.
        /// </summary>
        protected static bool AsyncCompileStarted
        {
            get { return CompileThread != null; }
        }

        /// <summary>
        /// Makes up to 10 abort attempts with a 100 ms sleep after each, so it waits about one
        /// second at most. It stops early once the thread is null or in the Aborted state.
        /// CompileSync catches the resulting ThreadAbortException.
        /// </summary>
        private void KillCompile()
        {
            var counter = 0;

            while (counter < 10 && CompileThread != null && CompileThread.ThreadState != System.Threading.ThreadState.Aborted)
            {
                counter++;
                CompileThread.Abort();
                System.Threading.Thread.Sleep(100);
            }
            // Reset unconditionally so that the CompileSync that follows in the Compile command is
            // not refused by its IsCompiling guard.
            IsCompiling = false;
        }
        #endregion

        #region Защищенные методы

        // 1. Произвести расчет ST-дерева по свободному тексту
        public void TranslateSync()
        {

                // This is the entry point used by the TreeToST command and both compile paths; the
                // work itself happens in the subclass override.
                InternalTranslateSync();


        }

        /// <summary>
        /// The base implementation does nothing.
        /// </summary>
        protected virtual void InternalTranslateSync()
        {

        }

        // 2. Синхронизировать ST-дерево по ST-заголовку
        protected void CheckSyncHeader()
        {
            // Without a manual edit, the header is replaced by the text in stDeclText.
            if (!isUserHeaderDirty) // Если ручного исправления в окне ST не было - обновить текст ST (а то он мог только что сам породиться)
            {
                STHeaderText = stDeclText;
                isUserHeaderDirty = false;
            }
        }
        protected void ParseTimer_Tick()
        {

        }

        /// <summary>
        /// Source text for CheckSyncHeader.
        /// </summary>
        protected string stDeclText;
        /// <summary>
        /// True only while SyncHeader runs. GetFullSTText checks it, so a header rebuild that reads
        /// STFullText does not start another rebuild.
        /// </summary>
        private bool isHeadProcess;

        /// <summary>
        /// Проверка соответствия типов переменных в дереве и записями в ST заголовке
        /// </summary>
        /// <param name="showDialog"></param>
        public void ParseSync(bool showDialog)
        {
            // Holding the parser lock keeps this from overlapping a compile or a header rebuild.
            // The finally block clears the static ParseThread even when the override throws.
            lock (BaseParser.ParserSyncObject)
            {
                try
                {
                    InternalParseSync(showDialog);
                }
                finally
                {
                    ParseThread = null;
                }
            }
        }

        /// <summary>
        /// Проверка соответствия типов переменных в дереве и записями в ST заголовке
        /// </summary>
        /// <param name="showDialog"></param>
        protected virtual void InternalParseSync(bool showDialog)
        {
        }

        /// <summary>
        /// Разбор текста и получение типов из ST текста
        /// </summary>
        /// <param name="text"> Текст ST</param>
        /// <param name="showDialog"><c>true</c> для показа сообщений</param>
        /// <param name="isMainPOUCompiling">Признак POU или DUT</param>
        /// <returns>Список типов, полученных из разбора заголовка</returns>
        protected IDictionary<string, DataType> ParseTypes(string text, bool showDialog, bool isMainPOUCompiling = true)
        {
            // Parses the text on its own, without setting a resolver, and checks the declarations.
            // It returns null on any parser error, and SyncTypesByHeader treats null as nothing to
            // sync. On success it returns the DefiniteTypes of the internal form.
            lock (BaseParser.ParserSyncObject)
            {
                var parser = new BaseParser(text, isMainPOUCompiling);
                parser.Parse();
                parser.CheckDeclare();
                // Errors is cleared after parsing, so on success it ends up empty, and on failure
                // it holds only this parse's errors.
                Errors.Clear();
                var uiService = SystemServices.Instance.GetService<IUIService>();
                if (parser.ParserErrors.Count == 0)
                {
                    // A message box appears only when showDialog is true and a UI service exists.
                    if (uiService != null && showDialog)
                        uiService.Show(Resources.BaseCachedFormService_ParseTypes_Сообщение,
                                Resources.BaseCachedFormService_ParseTypes_Синхронизация_дерева_по_заголовку_ST_успешна__Ошибок_нет, null);
                }
                else
                {
                    if (uiService != null && showDialog)
                        uiService.Show(Resources.BaseCachedFormService_ParseTypes_Предупреждение, Resources.BaseCachedFormService_ParseTypes_, null);
                    foreach (var parserError in parser.ParserErrors)
                        Errors.Add(SystemMessage.GetMessage(this.GetCompileError(parserError), "SelbeLia.Program.POUType"));

                    return null;
                }
                var innerform = parser.GetInternalForm();
                return innerform.DefiniteTypes;
            }
        }

        /// <summary>
        /// Writes each parsed type's details onto Node itself: its initial value, its array
        /// dimensions, its structure fields, its enum values or its subrange bounds.
        /// </summary>
        protected void SyncTypes(ItemInstance Node, IEnumerable<DataType> datatypes)
        {
            foreach (var dataType in datatypes)
            {
                var item = Node;

                // Structures get no initial value of their own; their fields get theirs in the
                // loop below. A null default becomes an empty string.
                if (!(dataType is StructureType))
                {
                    if (dataType.IsOveritedDefaultValue)
                        item.SetProperty(SchemeProperties.InitialValue, dataType.DefaultValue == null ? "" : dataType.DefaultValue.ToString());
                    else
                        item.SetProperty(SchemeProperties.InitialValue, "");
                }

                // For example, a subrange with Begin 1 and Length 10 becomes the pair (1, 11), and
                // SyncArrayTypeByString stores start 1 and length 11 - 1 = 10.
                var arrayType = dataType as ArrayType;
                if (arrayType != null)
                {
                    // Passes each subrange as the pair (Begin, Begin + Length).
                    SyncArrayTypeByString(item, arrayType.subranges.Select(c => new KeyValuePair<long, long>(c.Begin, c.Begin + c.Length)).ToList());
                    item.SetProperty(CommonProperties.SubTypeName, arrayType.TypeOfElementsName);
                }
                else
                {
                    var structureType = dataType as StructureType;
                    if (structureType != null)
                    {
                        // Trims or pads the children to one per field. With 5 children and 3
                        // fields, the last child is removed twice; with 2 children and 4 fields,
                        // two StructField children are inserted. The index-based loop below relies
                        // on the counts then being equal.
                        if (structureType.Fields.Count < item.UngroupedChilds.Count)
                            for (int i = item.UngroupedChilds.Count, j = 0; j < i - structureType.Fields.Count; j++)
                                item.UngroupedChilds.Remove(item.UngroupedChilds.Last());
                        else if (structureType.Fields.Count > item.UngroupedChilds.Count)
                            for (int i = item.UngroupedChilds.Count, j = 0; j < structureType.Fields.Count - i; j++)
                                item.ManagementService.InsertChild(SchemeTypes.StructField);

                        // The i-th field is written to the i-th child: its name, its type through
                        // ValueTypeService, and its initial value, or an empty string when the
                        // default is not overwritten.
                        for (int i = 0; i < structureType.Fields.Count; i++)
                        {
                            KeyValuePair<string, DataType> field = structureType.Fields.ElementAt(i);
                            ItemInstance fieldNode = item.UngroupedChilds[i];
                            fieldNode.SetProperty(CommonProperties.DisplayName, field.Key);
                            fieldNode.GetService<ValueTypeService>().ValueTypeString = field.Value.Name;
                            fieldNode.SetProperty(SchemeProperties.InitialValue, field.Value.IsOveritedDefaultValue ? field.Value.DefaultValue.ToString() : "");
                        }
                    }
                    else
                    {
                        var enumeratedType = dataType as EnumeratedType;
                        if (enumeratedType != null)
                        {
                            // Uses the same trim-or-pad step as for structures, here with
                            // EnumValue children.
                            if (enumeratedType.Elements.Count < item.UngroupedChilds.Count)
                                for (int i = item.UngroupedChilds.Count, j = 0; j < i - enumeratedType.Elements.Count; j++)
                                    item.UngroupedChilds.Remove(item.UngroupedChilds.Last());
                            else if (enumeratedType.Elements.Count > item.UngroupedChilds.Count)
                                for (int i = item.UngroupedChilds.Count, j = 0; j < enumeratedType.Elements.Count - i; j++)
                                    item.ManagementService.InsertChild(SchemeTypes.EnumValue);
                            // Only the display names are written; each enum child takes the
                            // element name at the same position.
                            for (int i = 0; i < enumeratedType.Elements.Count; i++)
                            {
                                string enumValue = enumeratedType.Elements.ElementAt(i);
                                ItemInstance enumNode = item.UngroupedChilds[i];
                                enumNode.SetProperty(CommonProperties.DisplayName, enumValue);
                            }
                        }
                        else
                        {
                            // A subrange stores its Begin and End bounds directly, and the name of
                            // its parent type as the subtype.
                            var subrangeType = dataType as SubrangeType;
                            if (subrangeType != null)
                            {
                                item.SetProperty(SchemeProperties.SubrangeFrom, subrangeType.subrange.Begin);
                                item.SetProperty(SchemeProperties.SubrangeTill, subrangeType.subrange.End);
                                item.SetProperty(CommonProperties.SubTypeName, subrangeType.Parent.Name);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Перерисовка типов из внутренней формы матрицы в ST-дерево
        /// </summary>
        /// <param name="arrayTypeNode">Узел - Дерева</param>
        public static void SyncArrayTypeByString(ItemInstance arrayTypeNode, List<KeyValuePair<long, long>> subranges)
        {
            // Makes the number of Dimension children equal the number of pairs, removing from the
            // end or inserting new ones.
            if (subranges.Count < arrayTypeNode.UngroupedChilds.Count)
                for (int i = arrayTypeNode.UngroupedChilds.Count, j = 0; j < i - subranges.Count; j++)
                    arrayTypeNode.UngroupedChilds.Remove(arrayTypeNode.UngroupedChilds.Last());
            else if (subranges.Count > arrayTypeNode.UngroupedChilds.Count)
                for (int i = arrayTypeNode.UngroupedChilds.Count, j = 0; j < subranges.Count - i; j++)
                    arrayTypeNode.ManagementService.InsertChild(SchemeTypes.Dimension);
            // Each pair is (start, end); the stored length is end minus start, so (0, 8) gives
            // start 0 and length 8.
            for (int i = 0; i < subranges.Count; i++)
            {
                var dimensionSubrange = subranges[i];
                ItemInstance dimensionNode = arrayTypeNode.UngroupedChilds[i];
                dimensionNode.SetProperty(SchemeProperties.DimensionStart, dimensionSubrange.Key);
                dimensionNode.SetProperty(SchemeProperties.DimensionLength, dimensionSubrange.Value - dimensionSubrange.Key);
            }
        }
        /// <summary>
        /// A null dictionary, meaning the parse failed, leaves the tree unchanged. Otherwise,
        /// children whose ST names match no type's Name are deleted first, and then the types are
        /// synced.
        /// </summary>
        protected virtual void SyncTypesByHeader(ItemInstance inst, IDictionary<string, DataType> types)
        {
            if (types == null)
                return;

            DeleteUnknownNodes(inst, types.Select(c => c.Value.Name).ToArray());

            // добавляем все от нижележащих типов
            SyncTypes(inst, types.Values);
        }
        /// <summary>
        /// Static core of compilation, run entirely under the parser lock; nested calls from
        /// ResolveForm re-enter it on the same thread. entryPoint marks the top-level call: it
        /// clears Resolved at the start, adds the errors of every resolved dependency, and detaches
        /// the resolver at the end. taskPlace sets CurrentExecutePlace for the duration of the
        /// call.
        /// </summary>
        public static ErrorCollection Compile(string text, out BaseParser parser, IResolver resolver,
                                               IResolver oldresolver, bool isMain, bool entryPoint, ExecutePlaces? taskPlace = default(ExecutePlaces?))
        {
            lock (BaseParser.ParserSyncObject)
            {
                // Nested calls from GetCachedForm pass no task place, so the value set by the
                // outer call stays in effect for the dependencies.
                if (taskPlace.HasValue)
                    CurrentExecutePlace = taskPlace.Value;

                parser = new BaseParser(text, isMain);

                try
                {
                    // Clearing the cache only at the top level lets the cache span the whole tree
                    // of nested compiles, so each referenced POU key is compiled once per
                    // top-level compile.
                    if (entryPoint)
                        Resolved.Clear();

                    parser.Parse();
                    // The resolver is set between Parse and CheckDeclare, so name lookups made
                    // while checking declarations go through Resolve and FindGlobal.
                    parser.SetResolver(resolver);
                    parser.CheckDeclare();

                    var innerform = parser;

                    var errors = new ErrorCollection();

                    foreach (var item in innerform.ParserErrors)
                        errors.Add(SystemMessage.GetMessage(resolver.GetCompileError(item), "SelbeLia.Program.POUType"));

                    if (entryPoint)
                    {
                        // Dependencies compiled during this call keep their own Errors; these are
                        // added so the result covers the whole tree.
                        foreach (var resol in Resolved)
                        {
                            var serv = resol.Value.ItemInstance.GetService<BaseCachedFormService>();
                            if (serv!=null)
                                foreach (var er in serv.Errors)
                                    errors.Add(er);
                        }
                    }
                    // Puts the caller's resolver back on this parser; at the top level oldresolver
                    // is null.
                    parser.SetResolver(oldresolver);
                    return errors;
                }
                catch (BreakException)
                {
                    // Rethrown so that a cancelled sync dialog aborts the whole compile chain
                    // instead of being reported as a compile error.
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other exception becomes a single error, tagged with the resolver's
                    // Instance when the resolver is a ServiceBase.
                    TimedTrace.WriteException(ex);
                    InstanceBase item = null;
                    ServiceBase serviceBase = resolver as ServiceBase;
                    if (serviceBase != null)
                        item = serviceBase.Instance;

                    var errors = new ErrorCollection();
                    errors.Add(SystemMessage.GetMessage(new CompileError { ErrorMessage = Resources.BaseCachedFormService_Compile_Неизвестная_ошибка_компиляции_ + ex.Message, Tag = item }, "SelbeLia.Program.POUType"));
                    return errors;
                }
                finally
                {
                    if (entryPoint)
                        parser.SetResolver(null);
                    // This runs for every call that passed a task place, so the static field is
                    // null again after that call returns.
                    if (taskPlace.HasValue)
                        CurrentExecutePlace = null;
                }
            }
        }

        /// <summary>
        /// Runs the action directly when invoke is false or no UI service exists. Otherwise it
        /// hands the action to the UI service at Background priority.
        /// </summary>
        protected static void Invoke(Action method, bool invoke)
        {
            if (!invoke)
            {
                method();
                return;
            }
            var uiService = SystemServices.Instance.GetService<IUIService>();
            if (uiService == null)
            {
                method();
                return;
            }
            uiService.Invoke(method, DispatcherPriority.Background);
        }
        /// <summary>
        /// Компиляция ST-дерева в ST-таблицу
        /// </summary>
        /// <param name="syncinvoked"></param>
        public void CompileSync(object syncinvoked)
        {
            // Checked before taking the lock, so a second request on this instance returns at
            // once. The Compile command passes a non-null argument, so its hooks run directly on
            // the calling thread. A null argument routes AsyncCompileStarting, TranslateSync and
            // AsyncCompileCompleted through the UI service.
            if (IsCompiling)
                return;

            // Set before waiting for the lock, so another call that arrives during the wait is
            // refused too. On success AsyncCompileCompleted resets it; each catch resets it on
            // failure.
            IsCompiling = true;

            lock (BaseParser.ParserSyncObject)
            {
                try
                {
                    var invoke = syncinvoked == null;
                    CheckHeaderSync();

                    // The order matters: Errors is cleared before translating and compiling, so
                    // errors from an earlier run do not mix with new ones.
                    Invoke(AsyncCompileStarting, invoke);
                    Invoke(TranslateSync, invoke);

                    // This is a top-level compile with this service as resolver and no task place;
                    // the result waits in errs until AsyncCompileCompleted copies it into Errors.
                    errs = Compile(STFullText, out _parser, this, null, true, true);

                    Invoke(AsyncCompileCompleted, invoke);
                }
                catch (BreakException)
                {
                    IsCompiling = false;
                }
                catch (ThreadAbortException)
                {
                    IsCompiling = false;
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(ex);
                    IsCompiling = false;
                }
                finally
                {
                    CompileThread = null;
                }
            }
        }

        /// <summary>
        /// A cancelled dialog, an unmatched answer or the lack of a UI service yields null, and
        /// that aborts the compile through BreakException. Otherwise the chosen TreeToST or
        /// STToTree command runs; STToTree gets a null parameter and so shows its result dialog.
        /// </summary>
        private void CheckHeaderSync()
        {
            if (!IsSyncRequestNeeded())
                return;

            string dialogResult = ShowSyncDialog();

            if (dialogResult == null)
                throw new BreakException(ItemInstance);

            ExecuteCommand(dialogResult, null);
        }

        /// <summary>
        /// A sync is needed only after a header edit, and only when the edited header differs from
        /// the header translated from the tree. Reading STHeaderText can itself fill in an empty
        /// header.
        /// </summary>
        private bool IsSyncRequestNeeded()
        {
            if (!IsHeaderChanged)
                return false;

            var translatedHeader = GetTranslatedHeader();

            return translatedHeader != STHeaderText;
        }

        /// <summary>
        /// The dialog's buttons are the keys of _dialogResultToCommand. Cancel maps to null, so it
        /// ends in the same way as having no UI service.
        /// </summary>
        private string ShowSyncDialog()
        {
            var uiService = SystemServices.Instance.GetService<IUIService>();

            if (uiService == null)
                return null;

            string result =
                uiService.ShowDialog(
                                     Resources.BaseCachedFormService_CheckSyncHeader_Объявления_переменных_в_дереве_и_текст_Заголовка_ST_в_легенде_отличаются_ +
                                     "\n" + ItemInstance.FullName, _dialogResultToCommand.Keys.ToArray(), null, null, TextAlignment.Center);

            string command;
            if (!_dialogResultToCommand.TryGetValue(result, out command))
                return null;

            return command;
        }


        #region Работа с ошибками компиляции

        #region Приватные поля

        /// <summary>
        /// Backing field for Errors, created on first access.
        /// </summary>
        private ErrorCollection _errors;
        /// <summary>
        /// Copy of Errors that is rebuilt for the UI.
        /// </summary>
        private ErrorCollection _UIerrors;

        public ErrorCollection Errors
        {
            get
            {
                // Created once and subscribed once, so every later change reaches
                // _errors_CollectionChanged.
                if (_errors == null)
                {
                    _errors = new ErrorCollection();
                    _errors.CollectionChanged += _errors_CollectionChanged;
                }
                return _errors;
            }
        }

        public ErrorCollection UIErrors
        {
            get { return GetErrors(); }
        }

        protected ErrorCollection GetErrors()
        {
            return _UIerrors ?? (_UIerrors = new ErrorCollection());
        }

        /// <summary>
        /// Every change schedules UpdateUIErrors through LazyInvoke; without a UI service, UIErrors
        /// is not refreshed.
        /// </summary>
        private void _errors_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var uiService = SystemServices.Instance.GetService<IUIService>();

            uiService?.LazyInvoke(UpdateUIErrors);
        }

        /// <summary>
        /// Rebuilds the whole mirror through the UI service instead of applying each change one at
        /// a time.
        /// </summary>
        private void UpdateUIErrors()
        {
            Invoke(() =>
            {
                UIErrors.Clear();
                foreach (var error in Errors)
                {
                    UIErrors.Add(error);
                }
            }, true);
        }
        #endregion
        #endregion
        #region Редактирование ST-текста

        #region ST-текст

        /// <summary>
        /// Reading this property has a side effect: an empty header is replaced with the tree
        /// translation, which is then stored through SetSTHeader.
        /// </summary>
        public string STHeaderText
        {
            get
            {
                string text = GetSTHeader();
                // При его появлении - синхронизируем ST-текст с деревом
                if (string.IsNullOrEmpty(text))
                {
                    text = GetTranslatedHeader();
                    SetSTHeader(text);
                }

                return text;
            }
            set { SetSTHeader(value); }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Base defaults: the algorithm text is a lone ";", an empty ST statement; the header
        /// getters give empty text, and SetSTHeader discards its value.
        /// </summary>
        protected virtual string TranslateALGText()
        {
            return ";";
        }
        protected virtual string GetTranslatedHeader()
        {
            return "";
        }

        protected virtual string GetAddedHeader()
        {
            return "";
        }
        protected virtual string GetSTHeader()
        {
            return "";
        }

        protected virtual void SetSTHeader(string value) { }

        #endregion

        #endregion

        #region Методы

        /// <summary>
        /// Полный ST текст
        /// </summary>
        public virtual string STFullText
        {
            get
            {
                return GetFullSTText();
            }
        }

        /// <summary>
        /// Rebuilds the header from the tree unless a compile thread is set or a header rebuild is
        /// already running. The base version then returns empty text.
        /// </summary>
        protected virtual string GetFullSTText()
        {
            if (!AsyncCompileStarted && !isHeadProcess)
                SyncHeader();

            return "";
        }

        protected virtual void ItemInstance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only DisplayName changes are handled: bindings to STFullText and Errors are
            // refreshed, and command states are re-queried.
            if (e.PropertyName == "DisplayName")
            {
                NotifyPropertyChanged("STFullText");
                NotifyPropertyChanged("Errors");
                InvalidateRequerySuggested();
            }
        }

        protected virtual void ItemInstance_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {

        }

        protected virtual void ItemInstance_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {

        }

        protected virtual void ItemInstance_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {

        }
        #endregion

        #region Команды

        /// <summary>
        /// Maps the localized button texts of the sync dialog to command names for ExecuteCommand;
        /// Cancel maps to null.
        /// </summary>
        private readonly Dictionary<string, string> _dialogResultToCommand = new Dictionary<string, string>
            {
                { Resources.BaseCachedFormService_CheckSyncHeader_Синхронизировать_текст_заголовка_по_дереву, "TreeToST" },
                { Resources.BaseCachedFormService_CheckSyncHeader_Синхронизировать_дерево_по_тексту_заголовка, "STToTree" },
                { Resources.Cancel_Отмена, null },
            };

        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            // Compile is unavailable for external POUs. GotoLine needs a parameter that parses as
            // an int, and STToTree is offered only after the header has been edited.
            switch (command)
            {
                case "Compile":
                    var isExternalPOU = ItemTypeChecker.IsExternalPOU(ItemInstance);
                    return !isExternalPOU;
                case "GotoLine":
                    if (commandParameter == null)
                        return false;
                    int line;
                    return int.TryParse(commandParameter.ToString(), out line);
                case "GotoPos":
                    if (commandParameter == null)
                        return false;
                    return true;
                case "TreeToST":
                    return true;

                case "STToTree":
                    return IsHeaderChanged;

                case "DuplicateItems":
                    var clipboard = ItemInstance?.ProjectInstance.GetService<ClipboardService>();
                    return clipboard != null && clipboard.CanExecuteCommand(command, commandParameter);

                case "ApplicationCommands.Paste":
                case "PasteInheritedItem":

                    var managementService = ItemInstance?.ManagementService;
                    return managementService != null && managementService.CanExecuteCommand(command, commandParameter);
                case "SelbeLia.Program.Import":
                    return true;
                default:
                    return base.CanExecuteCommand(command, commandParameter);
            }
        }

        public override object ExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                case "DuplicateItems":
                    if (ItemInstance == null)
                        return false;
                    var clipboard = ItemInstance.ProjectInstance.GetService<ClipboardService>();
                    return clipboard?.ExecuteCommand<IEnumerable<ItemInstance>>(command, commandParameter, true);
                case "ApplicationCommands.Paste":
                case "PasteInheritedItem":

                    var managementService = ItemInstance.ManagementService;
                    if (managementService == null)
                        return null;
                    var items = managementService.ExecuteCommand<IEnumerable<ItemInstance>>(command, commandParameter, true);
                    if (items == null) return null;

                    // One item or none counts as a single parent; in that case each item is added
                    // to list again and the bounds are recomputed.
                    var list = items.ToList();
                    bool singleParent = list.Count <= 1;

                    // Shifts each pasted item right by the width of the group. For items at X 10
                    // with width 20 and at X 50 with width 30, minX is 10, maxX is 80, so they
                    // move to 80 and 120.
                    double minX = list.Min(c => c.GetPropertyValue<double>("Designer.Layout.X"));
                    double maxX = list.Max(c => c.GetPropertyValue<double>("Designer.Layout.Width") + c.GetPropertyValue<double>("Designer.Layout.X"));
                    foreach (var item in items)
                    {
                        if (singleParent)
                        {
                            list.Add(item);
                            minX = list.Min(c => c.GetPropertyValue<double>("Designer.Layout.X"));
                            maxX = list.Max(c => c.GetPropertyValue<double>("Designer.Layout.Width") + c.GetPropertyValue<double>("Designer.Layout.X"));
                        }
                        item.SetProperty("Designer.Layout.X", maxX - minX + item.GetPropertyValue<double>("Designer.Layout.X"));
                    }
                    return items;

                case "GotoLine":
                    if (commandParameter == null)
                        return null;
                    int line;
                    // A parameter that is not an integer returns null without moving the caret.
                    if (int.TryParse(commandParameter.ToString(), out line))
                    {
                        GotoLine(line);
                        return true;
                    }
                    return null;
                case "GotoPos":
                    if (commandParameter == null)
                        return false;
                    GotoPos(commandParameter.ToString());
                    return true;
                case "Compile":
                    // Stops any compile thread that is still running and clears IsCompiling, then
                    // compiles synchronously on this thread because the argument is not null.
                    KillCompile();
                    CompileSync(true);

                    var uiService2 = SystemServices.Instance.GetService<IUIService>();

                    if (uiService2 != null)
                    {
                        // The result is judged from Errors, which AsyncCompileCompleted has filled
                        // by the time control returns here.
                        if (Errors.Count != 0)
                        {
                            uiService2.ActivateLegendPanel("AlvaVio.Legend.CompileErrors");
                            uiService2.Show(Resources.BaseCachedFormService_ParseTypes_Предупреждение, Resources.BaseCachedFormService_ExecuteCommand_, null);
                        }
                        else
                            uiService2.Show(Resources.BaseCachedFormService_ParseTypes_Сообщение,
                                Resources.BaseCachedFormService_ExecuteCommand_Компиляция_успешна__Ошибок_нет, null);
                    }
                    return true;
                case "TreeToST":
                    TranslateSync();
                    return true;

                case "STToTree":

                    // The dialog is shown unless a bool parameter turns it off; CheckHeaderSync
                    // passes null, so the dialog is shown there.
                    bool showDialog = true;

                    if (commandParameter is bool)
                        showDialog = (bool)commandParameter;
                    ParseSync(showDialog);
                    return true;
                case "SelbeLia.Program.Import":
                    ProgramImport();
                    return true;
                default:
                    return base.ExecuteCommand(command, commandParameter);
            }
        }

        private void ProgramImport()
        {
            // The import runs inside one undo transaction: it is committed after a successful
            // import, and rolled back and reported if anything throws.
            using (Transaction transact = ItemInstance.ActionManager.CreateTransaction("Импорт программы"))
            {
                try
                {
                    var uiService = SystemServices.Instance.GetService<IUIService>();
                    var fileName = uiService.ChooseFile("Unity Pro XSY (.XSY)|*.XSY");

                    if (string.IsNullOrEmpty(fileName))
                        return;

                    // The extension check is case-insensitive because of ToUpper; a file with
                    // another extension commits the transaction with no changes.
                    if (fileName.ToUpper().EndsWith(".XSY"))
                    {
                        var unityFile = XmlSerializerCache.Load<UnityProXSYFile>(fileName);

                        unityFile.Import(this);
                    }
                    transact.Commit();
                }
                catch (Exception ex)
                {
                    var uiService1 = SystemServices.Instance.GetService<IUIService>();
                    uiService1.Show("Ошибка импортирования",
                        "Ошибка : " + ex.Message, ex);
                    transact.Rollback();
                }
            }
        }

        public void GotoLine(int line)
        {
            ItemInstance.SetProperty(DesignerProperties.CaretPosition, line + ";0;0");
        }

        public void GotoPos(string Pos)
        {
            ItemInstance.SetProperty(DesignerProperties.CaretPosition, Pos);
        }
        #endregion



        /// <summary>
        /// Deletes each child whose ST-form display name matches none of the names, comparing
        /// case-insensitively. A matched name is removed from the working list, so of two children
        /// with the same name and one matching name, the second is deleted. Children are
        /// snapshotted first so that deleting during the loop is possible, and only children that
        /// allow deletion are removed.
        /// </summary>
        protected static void DeleteUnknownNodes(ItemInstance Node, IEnumerable<string> vars)
        {
            var variables = vars.ToList();
            foreach (ItemInstance itemInstance in Node.Childs.ToArray())
            {
                string name = itemInstance.DisplayName.ToST();

                string foundedVar = variables.FirstOrDefault(c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase));
                if (foundedVar == null)
                {
                    if (itemInstance.ManagementService.CanDelete())
                        itemInstance.ManagementService.Delete(false);
                }
                else
                    variables.Remove(foundedVar);
            }
        }
        protected virtual void AsyncCompileStarting()
        {
            Errors.Clear();
        }

        protected virtual void AsyncCompileCompleted()
        {
            // Copies the errors from the last Compile into Errors, which in turn refreshes
            // UIErrors.
            CompileThread = null;

            foreach (SystemMessage error in errs)
                Errors.Add(error);
            IsCompiling = false;

        }

        public string GetFullTypeName(ItemInstance inst, bool genId)
        {
            return CompilePOUHlp.GetFullTypeName(inst, this.ItemInstance, genId);
        }

        /// <summary>
        /// Virtual, and used by ParseTypes directly and by Compile through the resolver, so an
        /// override changes how both report errors.
        /// </summary>
        public virtual CompileError GetCompileError(ParserError error)
        {
            return CompilePOUHlp.GetCompileError(error, this.ItemInstance);
        }

        #region Перегрузка класса IResolver


        /// <summary>
        /// When set, ResolveForm calls it for every resolution of a cached non-system POU, passing
        /// the referenced item, the referencing item, the error list and the cached form.
        /// </summary>
        public static ResolveCheckDelegate Check;

        /// <summary>
        /// Standard function block names rejected in screen tasks; the set below holds names
        /// rejected in controller tasks.
        /// </summary>
        private static readonly HashSet<string> StandartFBsOnlyControllerTask = new HashSet<string>();
        private static readonly HashSet<string> StandartFBsOnlyScreenTask = new HashSet<string>();
        static BaseCachedFormService()
        {
            // ArchiveProc is allowed only in controller tasks; PlaySound and GET_CURRENT_USERNAME
            // are allowed only in screen tasks.
            StandartFBsOnlyControllerTask.Add("ArchiveProc");
            StandartFBsOnlyScreenTask.Add("PlaySound");
            StandartFBsOnlyScreenTask.Add("GET_CURRENT_USERNAME");
        }

        /// <summary>
        /// Parser callback; any errors found while resolving go into this service's Errors.
        /// </summary>
        public object Resolve(object namespaceID, string pou, bool isNamespace, out object pouID)
        {
            return ResolveForm(namespaceID, ref pou, ItemInstance, this, Errors, out pouID, isNamespace);
        }

        /// <summary>
        /// Global lookup without a namespace: the searched name comes from nameSpace.
        /// </summary>
        public object FindGlobal(string nameSpace, out object pouID)
        {
            return ResolveForm(null, ref nameSpace, ItemInstance, this, Errors, out pouID);
        }



        public List<string> GetCurrentNameSpace()
        {
            return CompilePOUHlp.GetCurrentNameSpace(ItemInstance);
        }
        /// <summary>
        /// Looks pou up, inside the namespace item if one is given, otherwise globally. Instances
        /// of POU declarations are rejected. External items are checked against the current task
        /// place, and standard FB or function names return null. A self-reference returns the item
        /// without compiling it. For other non-namespace, non-system items that have this service,
        /// the item's compiled form is built once per key and returned from Resolved.
        /// </summary>
        public static object ResolveForm(object namespaceID,
            ref string pou, ItemInstance itemInstance, IResolver resolver, ErrorCollection errors, out object pouID, bool isNamespace = false)
        {
            var nameSpaceInst = namespaceID as ItemInstance;
            var instance = nameSpaceInst != null
                       ? CompilePOUHlp.FindElementByName(nameSpaceInst, itemInstance, pou, CompilePOUHlp.AdaptST, errors)
                       : CompilePOUHlp.FindElementByName(pou, itemInstance, CompilePOUHlp.AdaptST);

            // Referencing an instance declaration is reported as an invalid call, and null is
            // returned with a null pouID.
            if (instance != null && instance.ItemType.Is(SchemeTypes.POUDeclaration))
            {
                var ErrMsg = string.Format(Resources.BaseCachedFormService_ResolveForm_Недопустимый_вызов_экземпляра__0__из_ФБ, itemInstance.DisplayName);
                CompileError.AddError(itemInstance, errors, ErrMsg);
                pouID = null;
                return null;
            }
            if (instance != null && instance.GetPropertyValue<bool>(SchemeProperties.IsExternalProperty))
            {
                if (CurrentExecutePlace == ExecutePlaces.ScreenTask)
                    if (StandartFBsOnlyControllerTask.Contains(pou))
                    {
                        CompileError.AddError(itemInstance, errors, "Недопустимое использование " + pou + " в задаче экрана (" + itemInstance.DisplayName + ")");
                        pouID = null;
                        return null;
                    }

                if (CurrentExecutePlace == ExecutePlaces.ControllerTask)
                    if (StandartFBsOnlyScreenTask.Contains(pou))
                    {
                        CompileError.AddError(itemInstance, errors, "Недопустимое использование " + pou + " в задаче сервера (" + itemInstance.DisplayName + ")");
                        pouID = null;
                        return null;
                    }


                // Standard FB and function names give null for both the result and pouID.
                if (StandartFB.StandartFBs.ContainsKey(pou) || StandartFunction.StandardFunctions.ContainsKey(pou))
                {
                    pouID = null;
                    return null;
                }
            }
            pouID = instance;
            // Returning here keeps a POU that names itself from compiling itself again.
            if (instance == itemInstance)
                return instance;

            if (instance != null)
            {
                var serv = instance.GetService<BaseCachedFormService>(); ;

                if (!isNamespace && serv != null)
                {
                    if (!ItemTypeChecker.IsSystemObject(instance))
                    {
                        var isFuncWrap = pou.Contains(FuncWrapName);
                        // The key joins the name text and the instance Id, so a name containing
                        // FuncWrap and a plain name give separate cache entries for the same item.
                        var cacheId = pou + instance.Id;

                        if (!Resolved.ContainsKey(cacheId))
                        {
                            // GenerateIDName is switched off while a CompileDataTypeService is
                            // compiled, and the finally block restores the saved value even when
                            // that compile throws.
                            bool wasGenerateIDName = GenerateIDName;
                            if (serv is CompileDataTypeService)
                                GenerateIDName = false;
                            serv.NeedToWrap = isFuncWrap;
                            ParserInternalForm parserInternalForm;
                            try
                            {
                                // serv acts as its own resolver, and the current resolver is
                                // passed so the parser can be handed back to it afterwards.
                                parserInternalForm = serv.GetCachedForm(serv, resolver, false);
                            }
                            finally
                            {
                                serv.NeedToWrap = false;
                                GenerateIDName = wasGenerateIDName;
                            }

                            // The dependency's errors join the caller's list, through the UI
                            // service while a compile thread is set.
                            Invoke(() =>
                            {
                                foreach (var error in serv.Errors)
                                {
                                    errors.Add(error);
                                }
                            }, AsyncCompileStarted);
                            // A null form, as when serv is already compiling further up the chain,
                            // returns the instance and caches nothing.
                            if (parserInternalForm == null)
                            {
                                return instance;
                            }

                            // The key is checked again because nested resolutions during
                            // GetCachedForm may have added it already.
                            if (Resolved.ContainsKey(cacheId))
                                Resolved[cacheId].ParserInternalForm = parserInternalForm;
                            else
                                Resolved.Add(cacheId, new ResolvedLexeme(instance, parserInternalForm));
                        }

                        if (Check != null)
                            Invoke(() =>
                            {
                                Check(instance, itemInstance, errors, Resolved[cacheId].ParserInternalForm);
                            }, AsyncCompileStarted);
                        return Resolved[cacheId].ParserInternalForm;
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Tries the attribute itself, then its Value child, then its parent. A struct field found
        /// this way is replaced by the structure that contains it.
        /// </summary>
        public static ItemInstance GetSystemAttrSource(ItemInstance attrItem, ErrorCollection errors = null)
        {
            var refVal = attrItem.FindChildByRefName("Value");
            var isRef = refVal != null;

            var res = GetConnectedPout(attrItem, errors);
            if (res == null && isRef)
                res = GetConnectedPout(refVal, errors);
            if (res == null)
                res = GetConnectedPout(attrItem.Parent, errors);
            if (res != null && res.ItemType.Is(SchemeTypes.StructField))
                res = res.Parent;

            return res;
        }

        /// <summary>
        /// Follows the ReadValue and Reference links and keeps only items that can supply a value.
        /// When an error list is given, more than one match adds an error, and the first match is
        /// used either way. A tag resolves to its Value child and a channel to its Input child.
        /// </summary>
        public static ItemInstance GetConnectedPout(ItemInstance item, ErrorCollection errors = null)
        {
            if (item == null)
                return null;

            var res = item.FollowLink(SchemeLinks.ReadValue)
                .Concat(item.FollowLink(CommonLinks.Reference))
                .Where(IsOutputItem).ToArray();

            if (errors != null && res.Length > 1)
            {
                string msg =
                    string.Format(
                        Resources.BaseCachedFormService_GetConnectedPout__0__имеет_большего_одного_отношения_передачи_данных,
                        item.DisplayName);
                CompileError.AddError(item, errors, msg);
            }

            var target = res.FirstOrDefault();
            if (target == null)
                return null;

            if (target.ItemType.TypeName == "SelbeLia.Tag")
                return target.FindChildByRefName("Value");
            if (target.ItemType.TypeName == "SelbeLia.System.Channel")
                return target.FindChildByRefName("Input");
            return target;
        }

        /// <summary>
        /// Tags always qualify; channels qualify when their access is Input or InOut, program
        /// parameters when it is Output or InOut, and attributes and struct fields always do.
        /// </summary>
        static bool IsOutputItem(ItemInstance item)
        {
            if (item.ItemType.TypeName == "SelbeLia.Tag")
                return true;
            if (item.ItemType.TypeName == "SelbeLia.System.Channel")
            {
                AccessTypes accessType = item.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
                return accessType == AccessTypes.Input || accessType == AccessTypes.InOut;
            }
            if (item.ItemType.Is(SchemeTypes.ProgramParam))
            {
                AccessTypes accessType = item.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);

                return accessType == AccessTypes.Output || accessType == AccessTypes.InOut;
            }
            return item.ItemType.Is(SchemeTypes.Attribute) || item.ItemType.Is(SchemeTypes.StructField);

        }

        /// <summary>
        /// Returns true when inst, or any of its ancestors, is one of the tasks that currentTask
        /// references through forward Reference links. For example, a variable inside a task that
        /// currentTask links to returns true.
        /// </summary>
        public bool CheckCrossThread(ItemInstance inst, ItemInstance currentTask)
        {
            var linkedTasks = currentTask.FollowLink(CommonLinks.Reference, LinkDirection.Forward).ToList();
            if (linkedTasks.Count > 0)
                foreach (var linkedTask in linkedTasks)
                {
                    var parent = inst;
                    while (parent != null)
                    {
                        if (parent == linkedTask)
                            return true;
                        parent = parent.Parent;
                    }
                }
            return false;
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(String name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// The base implementation releases nothing.
        /// </summary>
        public virtual void Dispose()
        {

        }
        #endregion
        /// <summary>
        /// Синхронизировать ST-заголовок по ST-дереву, при работе скрипта
        /// </summary>
        protected virtual void SyncHeader()
        {
            // Setting the flag before taking the lock stops GetFullSTText from starting a nested
            // rebuild while the new header is computed.
            isHeadProcess = true;
            try
            {
                lock (BaseParser.ParserSyncObject)
                {
                    STHeaderText = GetTranslatedHeader();
                }
            }
            finally
            {
                isHeadProcess = false;
            }
        }


        #region Защищенный конструктор
        /// <summary>
        /// Защищенный конструктор
        /// </summary>
        protected BaseCachedFormService() : base() { }
        #endregion

        #region Static

        /// <summary>
        /// Shared by all instances and cleared at the start of every top-level compile; keys are
        /// the referenced name joined with the item Id.
        /// </summary>
        public static readonly Dictionary<string, ResolvedLexeme> Resolved = new Dictionary<string, ResolvedLexeme>();
        /// <summary>
        /// ResolveForm switches this off around data type compiles and then restores it.
        /// </summary>
        public static bool GenerateIDName = false;
        #endregion

        /// <summary>
        /// Static thread fields, shared by all instances; ParseSync and CompileSync set them to
        /// null when they finish.
        /// </summary>
        private static Thread ParseThread;
        private static Thread CompileThread;
        private bool _isCompiling;
        /// <summary>
        /// Set by Compile when a task place is given and read by ResolveForm to enforce the
        /// task-only function blocks.
        /// </summary>
        private static ExecutePlaces? CurrentExecutePlace;
        /// <summary>
        /// Result of the last CompileSync, kept until AsyncCompileCompleted copies it into Errors.
        /// </summary>
        private ErrorCollection errs;

        #endregion
    }
}
