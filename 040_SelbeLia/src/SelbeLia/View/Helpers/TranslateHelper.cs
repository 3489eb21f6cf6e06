/*
 * Converts a project's views, security settings and resources into a Root model and passes it to a
 * code generator that writes its output into a working folder. The constructor prepares that
 * folder and copies build options into the Root. BuildMnemoscheme then fills the Root in a fixed
 * order (resources, project resources, mnemoschemes, operators), chooses the start screen and
 * start mnemoscheme, optionally saves a model log and calls GenerateCode. Messages the generator
 * reports through its WriteLog callback, and any exception caught during the build, collect in one
 * list that is returned to the caller. The type, data type and ignore dictionaries are instance
 * state shared by all translation steps, so one instance serves one build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using AlvaVio.Library;
using AlvaVio.Library.IO;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using SelbeLia.Scheme;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services;
using SelbeLia.View.Common;
using SelbeLia.View.Model.DataModel;
using SelbeLia.View.Model.Interfaces;
using SelbeLia.View.Properties;
using SelbeLia.View.Services;
using TranslatorST;
using TranslatorST.Metadata;
using Root = SelbeLia.View.Model.DataModel.Root;

namespace SelbeLia.View.Helpers
{
    public partial class TranslateHelper : IDisposable
    {
        /// <summary>
        /// Assembly-qualified type name, resolved by HtmlGeneratorType only on first use.
        /// </summary>
        private const string HTML5Codegenerator = "SelbeLia.View.Generators.Html5.Html5CodeGenerator, SelbeLia.View.Generators.Html5";

        public IConfigCreatorCallback ConfigCreatorCallback;

        private readonly string                              _path; 

        private readonly ProjectInstance                     _projectInstance;

        private readonly ItemInstance                        _controller;

        /// <summary>
        /// Filled when the object is constructed and later; BuildMnemoscheme copies its distinct
        /// values into Root.DataTypes.
        /// </summary>
        private readonly Dictionary<string, IType>           _dataTypes = new Dictionary<string, IType>();

        /// <summary>
        /// Copied as an array into Root.ConverterTypes during BuildMnemoscheme.
        /// </summary>
        private readonly List<ConvertationType>              _converterTypes = new List<ConvertationType>();

        /// <summary>
        /// Starts at UInt32.MaxValue in the constructor.
        /// </summary>
        private uint                                         GeneratorUID;

        private readonly Dictionary<long, ItemInstance>      _connectionsToIgnore;
                    
        private readonly Dictionary<long, ItemInstance>      _elementsToIgnore;

        private readonly Dictionary<Parameter, string>       _replaceResourceName;

        public Dictionary<string, string>                    ConnectionsDict = new Dictionary<string, string>();

        /// <summary>
        /// True only while BuildMnemoscheme runs TranslateType on the frame type; it is reset right
        /// after that call.
        /// </summary>
        private bool                                        typeTranslation;

        /// <summary>
        /// Translated type elements keyed by UID. BuildMnemoscheme checks here before translating
        /// the frame type, so an already translated type is reused.
        /// </summary>
        public readonly Dictionary<UID, Element> Types = new Dictionary<UID, Element>();

        private bool                                        skipAddConnectionsDict;

        /// <summary>
        /// The single model that every step fills and the code generator consumes; exposed
        /// read-only through Root.
        /// </summary>
        private readonly Root                                _currentRoot = new Root();

        private readonly BuildOptions                        _options;

        /// <summary>
        /// Null until the first message arrives; read through CodoGeneratorMessages, which creates
        /// it on demand.
        /// </summary>
        private List<SystemMessage>                          _codoGeneratorMessages;

        /// <summary>
        /// Static, so every instance shares one cached generator type once it has been resolved.
        /// </summary>
        private static Type _htmlGeneratorType;

        private readonly Dictionary<long, ItemInstance>      DefferedTypes = new Dictionary<long, ItemInstance>();

        /// <summary>
        /// Found by following SystemRoot and then SecurityRoot under the project root. It is null
        /// when either node is missing, and AddOperators then yields empty operator, group and
        /// permission lists.
        /// </summary>
        private readonly ItemInstance                        _securityRoot;

        private readonly List<Resource>                      _projectResList = new List<Resource>();

        /// <summary>
        /// path is passed by ref so the caller gets back the default folder when it passed an empty
        /// one.
        /// </summary>
        public TranslateHelper(ProjectInstance projectInstance,  ItemInstance controller, ref string path, BuildOptions options)
        {
            _controller = controller;
            _projectInstance = projectInstance;
            _options = options;
            _securityRoot = projectInstance.RootItem.FindChildByRefName("SystemRoot")?.FindChildByRefName("SecurityRoot");

            GeneratorUID = UInt32.MaxValue;
            AddElementaryTypes();
            // A null or empty path falls back to a fixed subfolder of the program temp folder, and
            // that value is written back through ref.
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(ApplicationHlp.ProgramTempFolder, "MasterPLCCodeGenerate");
            // The folder goes through DirectoryHlp.RecreateDir before it is stored as the
            // generator's output directory.
            DirectoryHlp.RecreateDir(path, false);
            _path = path;

            _connectionsToIgnore = new Dictionary<long, ItemInstance>();
            _elementsToIgnore    = new Dictionary<long, ItemInstance>();
            _replaceResourceName = new Dictionary<Parameter, string>();
            _currentRoot.UpdateInterval = options.UpdateHMIInterval;
            _currentRoot.FlashInterval = options.FlashHMIInterval;
            _currentRoot.RequestServerPrefix = options.RequestServerPrefix;
            // FullScreenMode false maps to "Scheme" and true maps to "Browser".
            if(!options.FullScreenMode)
                _currentRoot.FullScreenMode = "Scheme";
            else
                _currentRoot.FullScreenMode = "Browser";
            _currentRoot.ProjectName = _projectInstance.StoreProjectService.ProjectName;
            _currentRoot.BrowserLog = CommonSettings.BrowserLog;
            _currentRoot.Language = options.Language;
            _currentRoot.DisableScale = options.DisableScale;
            _currentRoot.PageAdaptation = options.PageAdaptation;
            _currentRoot.DialogFontName= options.DialogFontName;
            _currentRoot.DialogFontSize= options.DialogFontSize;
            _currentRoot.DialogHeaderSize = options.DialogHeaderSize;
            _currentRoot.RedundancyIP = options.RedundancyIP;
            _currentRoot.MainIP = options.MainIP;
            _currentRoot.WebPort = options.WebPort;
            _currentRoot.OfflineMode = options.OfflineMode;
        }

        /// <summary>
        /// Lazily creates the message list, so a build that reports nothing still returns an empty
        /// array rather than null.
        /// </summary>
        private List<SystemMessage> CodoGeneratorMessages => _codoGeneratorMessages ?? (_codoGeneratorMessages = new List<SystemMessage>());

        public static Type HtmlGeneratorType
        {
            get { return _htmlGeneratorType??(_htmlGeneratorType= TypesManager.Instance.ResolveType(HTML5Codegenerator)); }
        }

        public Root Root => _currentRoot;

        /// <summary>
        /// The setting is compared in upper case, so "html5" or "Html5" returns the cached HTML
        /// generator type. Any other value is treated as a type name and resolved through
        /// TypesManager.
        /// </summary>
        public static Type GetCodogeneratorByController(ItemInstance controller)
        {
            string codegeneratorTypeStr = controller.GetPropertyValue<string>(ViewProperties.CodegeneratorType);
            if (codegeneratorTypeStr.ToUpper() == "HTML5")
            {
                return HtmlGeneratorType;
            }
            return TypesManager.Instance.ResolveType(codegeneratorTypeStr);
        }

        /// <summary>
        /// Converts a generator message into a SystemMessage and attaches the project item named by
        /// SourceID; a SourceID of 0 leaves the source unset. The message is both stored for the
        /// caller and traced.
        /// </summary>
        private void WriteCodeGeneratorLog(ModelBridgeMessageEventArgs e)
        {
            CodeGeneratorMessage msg = new CodeGeneratorMessage(e.Message, e.Tag);
            SystemMessage message = ViewService.GetMessage(msg.Message);
            if (msg.SourceID != 0)
            {
                ItemInstance item = _projectInstance.ItemById(msg.SourceID);
                message.Source = item;
            }
            CodoGeneratorMessages.Add(message);

            TimedTrace.WriteTimed(message.ToString());
        }

        private static void WriteException(ModelBridgeExceptionEventArgs e)
        {
            TimedTrace.WriteException(e.Exception);
        }

        /// <summary>
        /// Exceptions never escape this method: their message is appended to the same list the
        /// generator writes to, and the whole list is returned. Without mainScreen, a synthetic
        /// start screen wrapping a frame item is built; with mainScreen, the existing mnemoscheme
        /// for that item becomes the start screen.
        /// </summary>
        public    SystemMessage[] BuildMnemoscheme(Type codeGeneratorType, List<ItemInstance> listMnemo, ItemInstance startView, 
            Dictionary<string, ResolvedLexeme> resolved, ItemInstance mainScreen = null, string logFile = null, object screenTask = null, ILongOperation longOperation = null)
        {
            try
            {
                bool startScreen = mainScreen == null;
                Element startMnemo = null;
                if (startScreen) 
                {
                    #region create element for START screen
                    // A new element with a fresh UID marked "Inner" serves as the synthetic start
                    // screen.
                    startMnemo = new Element(null) {ID = GetUID(null), Role = "_Shablon_ekrana"};
                    startMnemo.ID.UIDType = "Inner";
                    AlvaVio.Framework.Core.Services.Project.ProjectCache.ProjectCacheService service = startView.ProjectInstance.GetService<AlvaVio.Framework.Core.Services.Project.ProjectCache.ProjectCacheService>();
                    if (service != null)
                    {
                        // Takes the first cached item whose SubTypeName is "Frame". If there is
                        // none, or the cache service is absent, the start screen is left without
                        // child elements.
                        ItemInstance typeHidden = service.GetItemsByName().Where(c=>c.Second.SubTypeName== "Frame").Select(c => c.Second).FirstOrDefault();
                        if (typeHidden != null)
                        {
                            UID typeHiddenUid = GetUID(typeHidden);
                            Element typeHiddenElement;
                            if (!Types.TryGetValue(typeHiddenUid, out typeHiddenElement))
                            {
                                // The flag is set only around this call and cleared immediately
                                // afterwards.
                                typeTranslation = true;
                                typeHiddenElement = TranslateType(typeHidden, "Frame");
                                typeTranslation = false;
                            }

                            List<Resource> localResource = new List<Resource>();
                            // The frame item is translated as an instance parented to startMnemo.
                            // It gets its own resource list, which is not merged into the project
                            // resource list.
                            Element hidden = TranslateModel(typeHidden, typeHidden, localResource, false, _options, startMnemo, null);
                            if (hidden != null)
                            {
                                hidden.TypeID = typeHiddenElement.ID;

                                if (hidden.Parameters != null)
                                {
                                    // Frame size comes from the start view's layout; for example,
                                    // a 1280 by 800 view gives Width "1280" and Height "800".
                                    // SizeToContent is then forced to "1".
                                    double w = startView.GetPropertyValue<double>("Designer.Layout.Width");
                                    double h = startView.GetPropertyValue<double>("Designer.Layout.Height");

                                    Parameter parameter = hidden.Parameters.FirstOrDefault(c => c.Role == "Width");
                                    if (parameter != null)
                                        parameter.Value = w.ToString();
                                    Parameter parameter1 = hidden.Parameters.FirstOrDefault(c => c.Role == "Height");
                                    if (parameter1 != null)
                                        parameter1.Value = h.ToString();
                                    Parameter parameter2 = hidden.Parameters.FirstOrDefault(c => c.Role == "SizeToContent");
                                    if (parameter2 != null)
                                        parameter2.Value = "1";
                                }

                                // A fresh Inner UID is put on the frame instance through
                                // ReplaceUID before it becomes startMnemo's only child.
                                UID uid = GetUID(null);
                                uid.UIDType = "Inner";
                                ReplaceUID(hidden, uid);

                                startMnemo.Elements = new [] { hidden };
                            }
                        }
                    }

                    #endregion

                }

                // The start element lookup reads _currentRoot.Mnemoschemes, so it has to follow
                // AddMnemoschemes.
                AddResources(resolved);
                AddProjectResources(startView?.ProjectInstance);
                AddMnemoschemes(listMnemo);
                AddOperators();
                // The start mnemoscheme is matched by Tag against startView.Id.
                Element startElement = _currentRoot.Mnemoschemes.FirstOrDefault(c => c.Tag == startView.Id);
                if (startElement != null)
                {
                    _currentRoot.StartMnemoscheme = startElement.ID;
                }

                if (startScreen)
                {
                    // The synthetic screen copies the start mnemoscheme's parameters, gets
                    // ProportionType "4", and is inserted at index 0 so it comes first in
                    // Mnemoschemes before being set as StartScreen.
                    CopyParameters(startElement,startMnemo);
                    Parameter parameter1 = startMnemo.Parameters.FirstOrDefault(c => c.Role == "ProportionType");
                    if (parameter1 != null)
                        parameter1.Value = "4";
                    List<Element> list = new List<Element>(_currentRoot.Mnemoschemes);
                    list.Insert(0, startMnemo);
                    _currentRoot.Mnemoschemes = list.ToArray();
                    _currentRoot.StartScreen = startMnemo.ID;
                }
                else
                {
                    // In this case the match is on ID.ItemID against mainScreen.Id instead of on
                    // Tag.
                    Element startElementOutForm =
                        _currentRoot.Mnemoschemes.FirstOrDefault(c => c.ID.ItemID == mainScreen.Id);
                    if (startElementOutForm != null) {
                        _currentRoot.StartScreen = startElementOutForm.ID;
                    }
                }

                // When the start screen and the start mnemoscheme are the same element, only
                // StartScreen keeps the reference.
                if(_currentRoot.StartScreen==_currentRoot.StartMnemoscheme)
                    _currentRoot.StartMnemoscheme = null;


                // Distinct ensures a type object stored under several keys appears only once.
                _currentRoot.DataTypes = _dataTypes.Values.Distinct().ToArray();
                _currentRoot.ConverterTypes = _converterTypes.ToArray();
                if (screenTask != null)
                    _currentRoot.ScreenTasks = new[] {screenTask};
                
                
                // With real-time logging on, the finished model is saved before generation, by
                // default to model_log.xml in the output folder.
                if (LoggingService.EnableRTLog)
                {
                    if (string.IsNullOrEmpty(logFile))
                        logFile = Path.Combine(_path, "model_log.xml");
                    SaveModelLog(logFile, _currentRoot);
                }
                // Generation runs last, so the generator receives the fully populated Root.
                GenerateCode(codeGeneratorType, longOperation);
            }
            catch (Exception e)
            {
                // Messages collected before the failure are kept, and the exception text is
                // appended after them.
                TimedTrace.WriteException(e);
                CodoGeneratorMessages.Add(ViewService.GetMessage(e.Message));
            }
            return CodoGeneratorMessages.ToArray();
        }

        private void GenerateCode(Type codeGeneratorType, ILongOperation longOperation = null)
        {

            // Both callbacks and the output folder are set before Generate, so messages reported
            // during generation reach CodoGeneratorMessages.
            ICodeGenerator codeGenerator = (ICodeGenerator)ObjectFactory.CreateInstance(codeGeneratorType);
            codeGenerator.WriteLog       = WriteCodeGeneratorLog;
            codeGenerator.WriteException = WriteException;
            codeGenerator.OutputDirectory = _path;
            // Reports progress with a fixed label before generation starts.
            longOperation?.Tick("генерация кода");
            codeGenerator.Generate(_currentRoot, longOperation);
            
        }

        /// <summary>
        /// Builds the operator, group and permission lists from the security subtree, always
        /// replacing the three Root collections, even with empty lists.
        /// </summary>
        private void AddOperators()
        {
            List<Operator> operators = new List<Operator>();
            List<Permission> permissions = new List<Permission>();
            List<Group> groups = new List<Group>();

            ItemInstance users = _securityRoot?.FindChildByRefName("Users");
            ItemInstance permission = _securityRoot?.FindChildByRefName("Permissions");
            ItemInstance userGroup = _securityRoot?.FindChildByRefName("UserGroups");
            // NeedLocalNetworkAuth is true exactly when a Users node exists, even if it contains
            // no users.
            if (users == null)
                _currentRoot.NeedLocalNetworkAuth = false;
            else
                _currentRoot.NeedLocalNetworkAuth = true;
            if (users != null)
            {
                foreach (ItemInstance userInstance in users.GetUngrouppedChildElements(ViewTypes.SecurityUser, true))
                {
                    string pass = userInstance.GetPropertyValue<string>(ViewProperties.SecurityAccountPassword);
                    // Each operator takes UID (0, item id), its stored password, its display name
                    // as login and the session time from the build options.
                    Operator op = new Operator(new UID(0,userInstance.Id), null, pass) {Login = userInstance.DisplayName, SessionTime = _options.SessionTime};


                    // The first forward Reference link gives the user's start mnemoscheme as an id
                    // string; without a link the value is left unset.
                    ItemInstance startMnemo = userInstance.FollowLink(CommonLinks.Reference, LinkDirection.Forward).FirstOrDefault();
                    if (startMnemo !=null)
                        op.StartMnemoscheme = startMnemo.Id.ToString();
                    operators.Add(op);
                }
            }
            if (userGroup != null)
            {
                // Only the first SecurityUserGroups child is read. Each of its children becomes a
                // group whose members are the display names of that child's own children.
                ItemInstance group = userGroup.GetChildElements(ViewTypes.SecurityUserGroups, false, 1).First();
                foreach (ItemInstance g in group.Childs)
                {
                    Group gr = new Group(new UID(0, g.Id), null) {GroupName = g.DisplayName};
                    foreach (var ch in g.Childs)
                    {
                        gr.Users.Add(ch.DisplayName);
                    }
                    groups.Add(gr);
                }
            }

            if (permission != null)
            {
                // Each permission collects rights from its children; a child that TranslateRight
                // returns null for is skipped.
                foreach (ItemInstance p in permission.GetChildElements(ViewTypes.SecurityPermission,false,1))
                {
                    Permission pm = new Permission(new UID(0, p.Id), p.RefName);
                    foreach (ItemInstance right in p.Childs)
                    {
                        Right r = TranslateRight(right);
                        if (r !=null)
                            pm.Rights.Add(r);
                    }
                    permissions.Add(pm);
                }
            }

            _currentRoot.Operators = operators.ToArray();
            _currentRoot.Groups = groups.ToList();
            _currentRoot.Permissions = permissions.ToList();
        }

        /// <summary>
        /// Returns null when the item has no forward Reference link. Otherwise the right's UID
        /// points at the referenced item, its name is the item's RefName, and four boolean flags
        /// are copied from the item's properties.
        /// </summary>
        private Right TranslateRight(ItemInstance user)
        {
            ItemInstance propertyRef = user.FollowLink(CommonLinks.Reference, LinkDirection.Forward).FirstOrDefault();
            if (propertyRef == null)
                return null;
            Right right =  new Right(new UID(0, propertyRef.Id), user.RefName);
            right.WriteLog = user.GetPropertyValue<bool>(CommonProperties.WriteLogRight);
            right.Confirmation = user.GetPropertyValue<bool>(CommonProperties.ConfirmationRight);
            right.Disable = user.GetPropertyValue<bool>(CommonProperties.DisableRight);
            right.Enable = user.GetPropertyValue<bool>(CommonProperties.EnableRight);
            return right;
        }


        /// <summary>
        /// True for items whose type is one of the three declaration-in-object types.
        /// </summary>
        private bool IsDeclarationInObject(ItemInstance source)
        {
            return source.ItemType.Is(ViewTypes.ViewDeclarationInObject) || 
                   source.ItemType.Is(ViewTypes.ViewDeclarationInObjectInstance) || 
                   source.ItemType.Is(ViewTypes.JournalDeclarationInObject);
        }
    }
}
