/*
 * Evaluates a user-entered watch expression against live controller data. Bracketed references in
 * the text are resolved from the project's root item into debug subscriptions and replaced by
 * generated parN names. The rewritten text is then compiled with System.Linq.Dynamic.Core into a
 * delegate whose parameters follow the subscription dictionary's order. Reading Value invokes that
 * delegate with each subscription's raw value, and subscription changes and project events raise
 * property-change notifications so a bound view refreshes. Subscriptions exist only while a
 * WatchService is assigned, and they are rebuilt when Expression, Service or the project
 * configuration changes; with exactly one reference the watch can also write or block that item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Controllers.RT.Services.ItemDebug;
using SelbeLia.Scheme.Helper;

namespace SelbeLia.Controllers.RT.Services.ProjectManager
{
    /// <summary>
    /// Name and Expression are the only public properties not marked XmlIgnore, so they are what
    /// XML serialization keeps; the parameterless constructor leaves the watch without a service
    /// until one is assigned.
    /// </summary>
    public class Watch : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Keyed by the generated names par0, par1 and so on. The dictionary's enumeration order
        /// fixes both the lambda's parameter order and the argument order in GetExpressionValue, so
        /// both must enumerate the same unchanged dictionary.
        /// </summary>
        [field: NonSerialized, XmlIgnore] private readonly Dictionary<string, ItemDebugSubscription> ExpressionParameters = new Dictionary<string, ItemDebugSubscription>();
        /// <summary>
        /// Pairs each generated name with its bracketed source text; it is used only to turn parN
        /// back into [text] inside error messages.
        /// </summary>
        [field: NonSerialized, XmlIgnore] private readonly List<KeyValuePair<string, string>> OriginalPars = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Either Func&lt;object, object&gt; when the expression has no references, or a delegate
        /// with one typed parameter per subscription; null means nothing compiled, which Value
        /// reports as the no-value text.
        /// </summary>
        [field: NonSerialized, XmlIgnore] private Delegate _compiledExpr;
        [field: NonSerialized, XmlIgnore] private WatchService _service;
        private string _name;
        private string _expression;
        [field: NonSerialized, XmlIgnore] private string _error = "";

        [XmlIgnore]
        public WatchService Service
        {
            get { return _service; }
            internal set
            {
                // Old subscriptions are torn down and the handler is detached from the old project
                // before switching, so the watch listens to one project; the -= before += keeps a
                // single handler if the same service is assigned again.
                var oldValue = _service;

                RemoveAllSubscription();

                if (oldValue != null && oldValue.ProjectInstance != null)
                    oldValue.ProjectInstance.ProjectEvent -= ProjectInstance_ProjectEvent;

                _service = value;

                if (_service != null)
                {
                    AddExpressionSubscription(_expression);

                    if (Service != null && Service.ProjectInstance != null)
                    {
                        Service.ProjectInstance.ProjectEvent -= ProjectInstance_ProjectEvent;
                        Service.ProjectInstance.ProjectEvent += ProjectInstance_ProjectEvent;
                    }
                }

                NotifyPropertyChanged("Expression");
                NotifyPropertyChanged("CanBlock");
                NotifyPropertyChanged("Value");
                NotifyPropertyChanged("StandartValues");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [XmlIgnore]
        public string Error
        {
            get { return _error; }
            set
            {
                _error = value;
                NotifyPropertyChanged("Error");
            }
        }

        public string Expression
        {
            get { return _expression; }
            set
            {
                // Equal text is ignored, so assigning the same expression does not rebuild
                // subscriptions; with no service the text is only stored and compiled later when
                // Service is set.
                if (_expression != value)
                {
                    RemoveAllSubscription();
                    _expression = value;

                    if (Service != null)
                        AddExpressionSubscription(_expression);

                    NotifyPropertyChanged("Expression");
                    NotifyPropertyChanged("CanBlock");
                    NotifyPropertyChanged("Value");
                }
            }
        }

        [XmlIgnore]
        public string Value
        {
            get { return GetExpressionValue(); }
            set
            {
                // Writes reach the single referenced item only; with zero or several references
                // the assignment does nothing. The current IsBlocked state is passed along with
                // the value.
                if (CanBlock)
                    ExpressionParameters.First().Value.WriteValue(value, IsBlocked);
            }
        }

        [XmlIgnore]
        public bool IsBlocked
        {
            get
            {
                if (CanBlock)
                    return ExpressionParameters.First().Value.IsBlocked;

                return false;
            }
            set
            {
                if (CanBlock)
                    ExpressionParameters.First().Value.IsBlocked = value;
            }
        }

        [XmlIgnore]
        public bool CanBlock
        {
            get
            {
                // Counts resolved references: "[Prog.a] + 1" gives 1 and allows blocking, while
                // "[Prog.a] * [Prog.b]" gives 2 and disables it.
                return ExpressionParameters.Count == 1;
            }
        }

        [XmlIgnore]
        public System.Collections.ObjectModel.ObservableCollection<string> StandartValues
        {
            get
            {
                 if (ExpressionParameters.Count != 1)
                        return null;
                return ExpressionParameters.First().Value.StandartValues;
            }
        }

        /// <summary>
        /// For the service constructor the Service setter has already attached the handler, so the
        /// -= then += pair keeps it attached once; with the parameterless constructor Service is
        /// null and nothing happens.
        /// </summary>
        void Init()
        {
            if (Service != null && Service.ProjectInstance != null)
            {
                Service.ProjectInstance.ProjectEvent -= ProjectInstance_ProjectEvent;
                Service.ProjectInstance.ProjectEvent += ProjectInstance_ProjectEvent;
            }
        }

        public Watch()
        {
            Init();
        }

        public Watch(WatchService service)
        {
            Service = service;
            Init();
        }

        void ProjectInstance_ProjectEvent(object sender, NotifyProjectEventEventArgs e)
        {
            // These actions invalidate debug subscriptions, so they are rebuilt. After the
            // controller stops, the watch stays unsubscribed until Expression or Service
            // changes.
            if (e.Action == NotifyProjectAction.ConfigCreated ||
                e.Action == NotifyProjectAction.DownloadControllerConfig ||
                e.Action == NotifyProjectAction.ControllerStopped ||
                e.Action == NotifyProjectAction.ConfigurationDownloaded)
            {
                RemoveAllSubscription();


                NotifyPropertyChanged("IsBlocked");
                // IsBlocked is raised for all four actions, but ControllerStopped only clears, so
                // Value is not re-raised for it.
                if (e.Action != NotifyProjectAction.ControllerStopped)
                {
                    AddExpressionSubscription(Expression);
                    NotifyPropertyChanged("Value");
                }


            }
        }

        void RemoveAllSubscription()
        {
            // Each subscription is unhooked and disposed, but the dictionary keeps its entries;
            // they are dropped only by the Clear calls in AddExpressionSubscription or Dispose.
            foreach (var d in ExpressionParameters)
            {
                d.Value.PropertyChanged -= subscr_PropertyChanged;
                d.Value.Dispose();
            }
        }

        public List<string> GetWithIn(string str)
        {
            var res = new List<string>();
              // Lazy match up to the first ']', so "[A.b] + [C.d]" yields A.b and C.d, while
              // "[x[0]]" yields x[0; Singleline lets a reference span line breaks.
              var regex = new Regex("\\[(?<val>.*?)\\]", RegexOptions.Singleline | RegexOptions.Compiled);
            var ms = regex.Matches(str);
            foreach (Match m in ms)
                if (m.Success)
                    res.Add(m.Groups["val"].Value);

            return res;
        }

        void AddExpressionSubscription(string expression)
        {
            try
            {
                // State from the previous compile is dropped first; callers dispose the old
                // subscriptions through RemoveAllSubscription before calling this. Empty text then
                // compiles nothing.
                ExpressionParameters.Clear();
                OriginalPars.Clear();
                _compiledExpr = null;

                if (string.IsNullOrEmpty(expression))
                    return;

                var ex = expression;
                var allWithIn = GetWithIn(expression);


                for (int i = 0; i < allWithIn.Count; i++)
                {//processing parameters in []  
                    string inExpr = allWithIn[i];
                    string path;
                    ItemInstance varesult;
                    // item is the item found along the dotted path and varesult the variable; they
                    // are the same instance when every segment matched a child, and path holds the
                    // part not matched as items.
                    var item = ResolveInstance(inExpr, out path, out varesult);

                    var same = item == varesult; // дебаг элемента

                    // An unresolved reference is skipped, so its bracketed text stays in the
                    // string handed to the parser.
                    if (item != null)
                    {
                        if (Scheme.Helper.RefHelper.IsRefItem(item))
                            item = Scheme.Helper.RefHelper.GetValueItem(item);

                        ItemDebugSubscription subscr = null;
                        bool serverSubscr = true;
                        if (!string.IsNullOrEmpty(path) && path.Length >= 2)
                        {
                            // Case-insensitive suffix check: ".X" becomes ".@X" by inserting @
                            // before the last character, e.g. "a.X" to "a.@X", with a BOOL
                            // subscription; ".T" likewise gets TIME; paths already ending in @X or
                            // @T are used unchanged. These bypass the server subscription below.
                            var lexem = path.Substring(path.Length - 2, 2).ToUpper();
                            if (lexem == ".X")
                            {
                                subscr = new ItemDebugSubscription(item, path.Insert(path.Length - 1, "@"), TranslatorST.DataTypes.ElementaryType.BOOL);
                                serverSubscr = false;
                            }
                            else if (lexem == ".T")
                            {
                                subscr = new ItemDebugSubscription(item, path.Insert(path.Length - 1, "@"), TranslatorST.DataTypes.ElementaryType.TIME);
                                serverSubscr = false;
                            }
                            else if (lexem == "@X")
                            {
                                subscr = new ItemDebugSubscription(item, path, TranslatorST.DataTypes.ElementaryType.BOOL);
                                serverSubscr = false;
                            }
                            else if (lexem == "@T")
                            {
                                subscr = new ItemDebugSubscription(item, path, TranslatorST.DataTypes.ElementaryType.TIME);
                                serverSubscr = false;
                            }

                        }
                        // Otherwise a directly matched item that is a parameter of a wrapped
                        // function is subscribed through its parent declaration and debug path,
                        // other directly matched items subscribe to themselves, and items reached
                        // with a remaining path go through VarContextDebugService.
                        if (serverSubscr)
                            if (same)
                                if (Scheme.Services.CompileService.ItemTypeChecker.IsParamInWrappedFunc(varesult))
                                {
                                    var parent = Scheme.Helper.CompileHelper.FindParentTypeOrObjectDeclaration(varesult);
                                    var debugpath = ItemDebugService.GetSubscriptionPath(varesult);
                                    subscr = new ItemDebugSubscription(parent, debugpath, varesult);
                                }
                                else
                                    subscr = new ItemDebugSubscription(item, null, item);
                            else
                                subscr = UI.Services.VarContextDebugService.GetSubscription(item, path, varesult);

                        // A reference that cannot be shown ends the build: _compiledExpr stays
                        // null, so Value shows the no-value text, and Error keeps its previous
                        // text.
                        if (subscr == null || !subscr.CanShowValue)
                            return;

                        // Example: "[Prog.a] + [Prog.b]" becomes "par0 + par1". Replace hits every
                        // occurrence, so a reference written twice is replaced under the first
                        // index, and the later index adds a parameter the text never uses.
                        var replExpr = "par" + i;
                        var origExpr = "[" + inExpr + "]";
                        ex = ex.Replace(origExpr, replExpr);
                        ExpressionParameters.Add(replExpr, subscr);
                        OriginalPars.Add(new KeyValuePair<string, string>(replExpr, origExpr));
                        subscr.PropertyChanged += subscr_PropertyChanged;
                    }
                }

                // Create parameters
                List<System.Linq.Expressions.ParameterExpression> parameters = new List<System.Linq.Expressions.ParameterExpression>();
                foreach (var para in ExpressionParameters)
                {
                    // Each parameter is typed with the subscription's ValueType, so the parser
                    // checks operators against the real value types.
                    parameters.Add(System.Linq.Expressions.Expression.Parameter(para.Value.ValueType, para.Key));
                    var val = para.Value.Value; // dummy get value dor equal signs === != 
                }

                if (parameters.Count == 0)
                {
                    // With no references the original text is parsed as a lambda over one object
                    // argument, so constants like "2*3" still evaluate; GetExpressionValue passes
                    // the expression string as that argument.
                    var lambdaExpr = DynamicExpressionParser.ParseLambda<object, object>(ParsingConfig.Default, false, expression);
                    _compiledExpr = lambdaExpr.Compile();
                }
                else
                {
                    var lambdaExpr = DynamicExpressionParser.ParseLambda(parameters.ToArray(), typeof(object), ex);
                    _compiledExpr = lambdaExpr.Compile();
                }
                Error = "";
            }
            catch (Exception ex)
            {
                _compiledExpr = null;
                string error = ex.Message;
                // Generated names are mapped back, so a message about par0 shows [Prog.a] instead.
                foreach (var par in OriginalPars)
                    error = error.Replace(par.Key, par.Value);

                Error = error;
            }
        }

        /// <summary>
        /// A FormattedValue or Value change on any subscription re-raises Value, which makes
        /// bindings call GetExpressionValue again.
        /// </summary>
        void subscr_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FormattedValue" || e.PropertyName == "Value")
                NotifyPropertyChanged("Value");
            if (e.PropertyName == "IsBlocked")
                NotifyPropertyChanged("IsBlocked");
        }

        string GetExpressionValue()
        {
            try
            {
                // Each guard returns the no-value resource text instead of throwing; values are
                // computed only while the project manager reports Start mode, or when no
                // ProjectManagerService is found.
                if (_compiledExpr == null)
                    return UI.Properties.Resources.Watch_GetExpressionValue_нет_значения;

                if (Service == null)
                    return UI.Properties.Resources.Watch_GetExpressionValue_нет_значения;

                var pm = Service.ProjectInstance.GetService<ProjectManagerService>();
                if (pm != null && pm.ProjectMode != AlvaVio.Framework.Core.DataModel.Instances.ProjectModes.Start)
                    return UI.Properties.Resources.Watch_GetExpressionValue_нет_значения;


                object val = null;
                if (ExpressionParameters.Count == 0)
                {
                    var dlg = (Func<object, object>)_compiledExpr;
                    val = dlg(Expression);
                }
                else
                {
                    var pars = new List<object>();
                    // Arguments follow the same dictionary order used to build the lambda
                    // parameters, and each is the subscription's RawValue.
                    foreach (var par in ExpressionParameters)
                        pars.Add(par.Value.RawValue);
                    val = _compiledExpr.DynamicInvoke(pars.ToArray());
                }

                if (val == null)
                    return UI.Properties.Resources.Watch_GetExpressionValue_нет_значения;

                // A successful evaluation clears any earlier error.
                Error = "";
                return val.ToString();
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                foreach (var par in OriginalPars)
                    error = error.Replace(par.Key, par.Value);
                Error = error;
                return UI.Properties.Resources.Watch_GetExpressionValue_нет_значения;

            }
        }

        /// <summary>
        /// Walks dotted segments through child display names. For "Prog.a.b" from the root, Prog is
        /// a child, so the call recurses on Prog with "a.b"; if a is not a child of Prog, path
        /// becomes "a.b", valueItem comes from GetValueItemByPath on Prog, and Prog is returned. A
        /// single matching segment returns that item as both result and valueItem, with an empty
        /// path. Null or empty input returns null.
        /// </summary>
        public static ItemInstance FindProgramByAbsolutePath(ItemInstance inst, string nodename, out string path, out ItemInstance valueItem) //дебаг айтема через нейм-спейс
        {
            path = "";
            valueItem = null;
            if (inst == null)
                return null;

            if (string.IsNullOrEmpty(nodename))
                return null;

            var prefixes = nodename.Split('.');
            var item = inst.FindChildByDisplayName(prefixes[0], false);
            var subpath = "";
            for (var i = 1; i < prefixes.Length; i++)
            {
                if (subpath != "")
                    subpath += ".";
                subpath += prefixes[i];
            }

            if (item == null)
            {
                if (subpath != "")
                    subpath = "." + subpath;
                if (item == null)
                    path = prefixes[0] + subpath;
                valueItem = GetValueItemByPath(inst, ref path);
                return inst;
            }


            if (prefixes.Length == 1)
            {
                // var об`ект
                path = subpath;
                valueItem = item;
                return item;
            }

            ItemInstance result = FindProgramByAbsolutePath(item, subpath, out path, out valueItem);

            return result;
        }

        /// <summary>
        /// Looks the path up inside a POU declaration: first as a strict path through its type,
        /// then by ungrouped name among the type's declarations and then its parameters, recursing
        /// into the found item for the remaining segments. On return, path holds the part still
        /// unresolved. Without POUDeclarationService or POUTypeService the root is returned with
        /// path unchanged.
        /// </summary>
        static ItemInstance GetValueItemByPath(ItemInstance root, ref string path) // отдает айтем из стартового пути до точки разделения 
        {
            if (root == null)
                return null;
            var pdService = root.GetService<Scheme.Services.POUDeclarationService>();
            if (pdService != null)
            {
                var ptService = (pdService.POUType).GetService<Scheme.Services.POUTypeService>();
                if (ptService != null)
                {
                    // Split before FindStrictPath, which overwrites path through its out argument
                    // even when it finds nothing.
                    string[] subpath = path.Split('.');

                    // попытка пройти по строгому ST-пути
                    var item = FindStrictPath(pdService.POUType, ref path);
                    if (item != null)
                        return item;

                    item = ptService.Declarations.Where(c => c.UngroupedName == subpath[0]).FirstOrDefault();
                    if (item == null)
                        item = ptService.Parameters.Where(c => c.UngroupedName == subpath[0]).FirstOrDefault();

                    if (subpath.Length == 1)
                    {
                        // Вернули локальную var
                        path = "";
                        return item; 
                    }
                    else
                    {
                        var subpathStr = "";
                        for (int i = 1; i < subpath.Length; i++)
                        {
                            if (subpathStr != "")
                                subpathStr += ".";
                            subpathStr += subpath[i];
                        }
                        // If no declaration or parameter matched, item is null and this recursive
                        // call returns null.
                        var resitem = GetValueItemByPath(item, ref subpathStr);
                        path = subpathStr;
                        return resitem;
                    }
                }
            }

            return root;
        }

        /// <summary>
        /// Returns null when the walk fell back to the type itself, that is when the first segment
        /// is not a child of the type; path is rewritten in either case.
        /// </summary>
        static ItemInstance FindStrictPath(ItemInstance pouType, ref string path)
        {
            ItemInstance varesult;
            var item = Watch.FindProgramByAbsolutePath(pouType, path, out path, out varesult);

            if (item == pouType)
                return null;

            return item;
        }

        /// <summary>
        /// Resolution always starts at the project root, and with no service all results are null.
        /// An empty remaining path is normalized to null, and a non-empty one is passed through
        /// ToST.
        /// </summary>
        ItemInstance ResolveInstance(string expr, out string path, out ItemInstance itemVar)
        {
            itemVar = null;
            path = null;

            ItemInstance value = null;
            if (Service != null)
                value = Watch.FindProgramByAbsolutePath(Service.ProjectInstance.RootItem, expr, out path, out itemVar);

            if (path == "")
                path = null;

            if (path != null)
                path = path.ToST();

            return value;
        }

        public void Dispose()
        {
            // Assigning null runs the Service setter, which disposes subscriptions and detaches
            // from project events; the lines after it clear what that leaves.
            Service = null;
            RemoveAllSubscription();
            ExpressionParameters.Clear();
            OriginalPars.Clear();
            _compiledExpr = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
