/*
 * Builds the runtime configuration for one controller item and writes its support files into a
 * per-controller working folder. CreateConfig holds the parser lock and replaces the previous
 * ControllerConfiguration. It creates the controller, protocol, module and archive adapters by
 * reflection from item properties, and builds ST program text for every task and compiles it. It
 * also generates HMI screens and report templates, then saves VMInfo.json, ProjInfo.json and the
 * _files.xml list. One ErrorCollection is shared with each new configuration and receives the
 * errors from the build stages, so HasErrors describes the latest build. A `resolved` lexeme
 * dictionary is passed by ref through protocol, task and screen generation so later stages see
 * forms resolved earlier. The service passes itself to the ST parser as the IResolver.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using AlvaVio.Library;
using AlvaVio.Library.IO;
using AlvaVio.Library.Extensions;
using AlvaVio.Library.Extensions.Simple;
using AlvaVio.Library.Linq;
using AlvaVio.Library.Persistence;
using AlvaVio.Library.LanguageService;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using PropertyInstance = FB.TreeStruct.Properties.PropertyInstance;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Inheritance;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.SelbeLia;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Controllers.Adapters;
using SelbeLia.Controllers.Adapters.Archives;
using SelbeLia.Controllers.Adapters.ChannelsMaps;
using SelbeLia.Controllers.Adapters.Protocols;
using SelbeLia.Controllers.Adapters.Requests;
using SelbeLia.Controllers.Services.CompileUsageService;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Pins;
using SelbeLia.Report.Common;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext;
using SelbeLia.Scheme.Services.NameService;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Scheme.Types;
using SelbeLia.Types;
using SelbeLia.View.Common;
using SelbeLia.View.Helpers;
using SelbeLia.View.Model.DataModel;
using SelbeLia.View.Model.Helpers;
using SelbeLia.View.Services;
using SelbeLia.View.Types;
using SelbeLiaDL = global::Controllers;
using Modules = SelbeLia.Controllers.Adapters.Modules;
using global::Controllers.Configuration;
using global::Controllers.Configuration.ExtraBlockConfig;
using global::Controllers.Ports;
using global::Controllers.RT.ControllerFeatures;
using FB.TreeStruct.Properties;
using TranslatorST;
using TranslatorST.Errors;
using TranslatorST.Metadata;
using TranslatorST.Parser;
using Opc.Ua.Com;

namespace SelbeLia.Controllers.Services.ConfigurationService
{
	using SelbeLia.Controllers.Services.ConfigurationService.VMInfo;

	///<summary>
	///Сервис конфигурации контроллера 
	///</summary>
	[AlvaVio.Framework.Core.Services.ServiceDefinition(typeof(ControllerConfigurationServiceConfig))]
	public class ControllerConfigurationService : AlvaVio.Framework.Core.Services.Item.ItemService, INotifyPropertyChanged, IResolver, IDisposable
	{
		/// <summary>
		/// Configuration built by the latest CreateConfig. It is disposed before a rebuild unless
		/// it is also RtConfig, and it is disposed with the service.
		/// </summary>
		private ControllerConfiguration _config;
		/// <summary>
		/// Configuration held for runtime use. It can be the same object as _config, so both
		/// CreateConfig and the RtConfig setter check for that before disposing.
		/// </summary>
		private ControllerConfiguration _rtConfig = null;

		/// <summary>
		/// Created lazily by the Errors getter. The same instance is assigned into each new
		/// ControllerConfiguration, so configuration code and this service add to one list.
		/// </summary>
		private ErrorCollection _errors;


		/// <summary>
		/// Copied into each new configuration. When true, CreateConfig uses DebugControllerInstance
		/// whatever instance type the item names, and the HMI browser title gets the controller
		/// name appended.
		/// </summary>
		public bool ImitationMode = false;

		/// <summary>
		/// коллекция дополнительных файлов (ключ - локальное имя в папке cfg, значение - полное имя файла)
		/// </summary>
		public readonly Dictionary<string, string> AdditionalFiles = new Dictionary<string, string>();

		/// <summary>
		/// Declares controller-level global parameters in GetSTCode. Those declarations go into the
		/// collection emitted after END_PROGRAM.
		/// </summary>
		readonly SelbeLia.Scheme.Services.CompileService.DeclarationServices.IDeclarationAdder _paramDeclarationAdder =
			new SelbeLia.Scheme.Services.CompileService.DeclarationServices.InternalParameterDeclarationAdder(true);

		/// <summary>
		/// Declares parameters of objects assigned to a task into the collection that is placed
		/// inside PROGRAM MAIN.
		/// </summary>
		readonly SelbeLia.Scheme.Services.CompileService.DeclarationServices.IDeclarationAdder _objectParamDeclarationAdder =
			new SelbeLia.Scheme.Services.CompileService.DeclarationServices.ObjectInternalParameterDeclarationAdder();

		/// <summary>
		/// Both file names are written under the cfg folder and registered as additional files
		/// under the local path cfg/&lt;name&gt;.
		/// </summary>
		const string VMInfoFileName = "VMInfo.json";
		const string ProjInfoFileName = "ProjInfo.json";

		/// <summary>
		/// Возвращает текущую конфигурацию контроллера (при ее отсутствии создает новую)
		/// </summary>
		public ControllerConfiguration Config { get { if (_config == null) { this.CreateConfig(); } return _config; } }
		/// <summary>
		/// Возвращает текущую конфигурацию контроллера (в том числе null при отсутствии компиляции проекта).
		/// </summary>
		public ControllerConfiguration CurrentConfig
		{
			// Unlike Config, this returns the field as it is and never starts a build.
			get { return _config; }
		}


		/// <summary>
		/// Получение существующей или создание новой конфигурации контроллера 
		/// </summary>
		/// <returns></returns>
		public ControllerConfiguration GetOrCreateConfig()
		{
			// A runtime configuration takes priority. Otherwise a full build always runs, even
			// when _config already exists, and the previous _config is replaced.
			if (this.RtConfig != null)
				return this.RtConfig;
			this.CreateConfig();
			return _config;

		}


		///<summary>
		/// Ошибки и предупреждения компиляции системы
		///</summary>
		public ErrorCollection Errors
		{
			// Created on first access so callers never see null, even before any build.
			get { return _errors ?? (_errors = new ErrorCollection()); }
			set
			{
				// Raises PropertyChanged so bound views refresh when the whole collection is
				// replaced.
				_errors = value;
				NotifyPropertyChanged("Errors");
			}
		}

		/// <summary>
		/// Содержит значение - имеет ли контроллер ошибки компиляции
		/// </summary>
		public bool HasErrors
		{
			get
			{
				// Only Error-type messages count, so a build that produced warnings alone still
				// makes CreateConfig return true.
				var e = Errors.FirstOrDefault(c => c.Type == MessageType.Error);
				return e != null;
			}
		}

		/// <summary>
		/// Содержит значение - имеет ли контроллер предупреждения компиляции
		/// </summary>
		public bool HasWarnings
		{
			get
			{
				var e = Errors.FirstOrDefault(c => c.Type == MessageType.Warning);
				return e != null;
			}
		}

		///<summary>
		/// Возвращает путь к папке где находятся результаты компиляции контроллера
		///</summary>
		public string FolderPath
		{
			get
			{
				// The display name is passed through GetValidFolderName because it becomes a
				// directory name. For project "Plant" the result is
				// WorkingFolder/Debug_Plant/<that folder name>.
				string name = PathHlp.GetValidFolderName(ItemInstance.DisplayName);
				return Path.Combine(ApplicationHlp.WorkingFolder, "Debug_" + ProjectInstance.Name, name);
			}
		}

		public ControllerConfiguration RtConfig
		{
			get { return _rtConfig; }
			set
			{
				// Clearing the property disposes the old runtime configuration only when _config
				// does not also refer to it, so a shared object stays usable through _config.
				if (value == null && _config != _rtConfig)
					_rtConfig?.Dispose();
				_rtConfig = value;
			}
		}

		void AddReports(ItemInstance reportsItem, string folder)
		{
			// Each report is saved as JSON into the folder. Only when the file exists is it
			// registered as cfg/templates/<transliterated name>, and the reports feature is
			// switched on only by reports that produced a file.
			foreach (ItemInstance report in reportsItem.GetUngrouppedChildElements(SelbeLia.Report.ReportTypes.Report, true))
			{
				var path = ReportHlp.SaveToJsonRt(report, folder);
				if (File.Exists(path))
				{
					string filename = Transliter.TransliteChars(Path.GetFileName(path));
					string localName = Path.Combine("cfg", "templates", filename);

					_config.AddAdditionalFiles(localName, path);
					_config.FeaturesManager.SetUseFeature(FeatureOptions.PLC_OPTION_REPORTS);
				}
			}
		}

		///<summary>
		/// Выполняет построение конфигурационных параметров контроллера
		///</summary>
		public bool CreateConfig(ILongOperation parentlongOperation = null)
		{

			var longMsg = SelbeLia.Controllers.Properties.Resources.LongOperationMessage_проверка_конфигурации_проекта;

			// The project save checkpoint and the BeforeCreateConfig event both come before any
			// working folder is touched.
			ProjectInstance.FireSaveCheckpoint();

			//Записываем в журнал сообщение о начале построения конфигурации
			ProjectInstance.InvokeProjectEvent(new NotifyProjectEventEventArgs(ItemInstance,
						NotifyProjectAction.BeforeCreateConfig));

			// Progress is reported as a nested operation of 8 steps, or through a stub when there
			// is no parent operation. Each Tick advances it with a stage label.
			using (var longOperation = LongOperationsHelper.StartNestedOrStub(parentlongOperation, 8, longMsg, false))
			{
				longOperation.Tick("Запрос элементов проекта");
				global::FB.TreeStruct.ConfigManager.Disable(); //отключаем калбэки

				// All project items are loaded before any traversal, so the FindChildByRefName and
				// child enumeration calls below work on a complete tree.
				ProjectInstance.RequestAllItems();
				longOperation.Tick("Добавление задач ФБ");
				var folder = FolderPath;
				// The temp folder is recreated only when RT logging is on. SaveControllerConfig
				// writes its debug files there under the same condition, and the HMI log file path
				// points into it.
				if (LoggingService.EnableRTLog)
				{
					DirectoryHlp.RecreateDir(Path.Combine(folder, "temp"), false);
				}
				var projectConfigPath = Path.Combine(folder, "cfg");
				// The cfg folder is recreated on each build, and every file written below
				// (templates, VMInfo.json, ProjInfo.json, _files.xml) goes into it.
				DirectoryHlp.RecreateDir(projectConfigPath, false);

				// The whole build runs under the shared parser lock, with LockThread marking the
				// owning thread. CreateScreenTask locks the same object again from this thread,
				// which Monitor-based lock allows.
				lock (BaseParser.ParserSyncObject)
				{
					BaseParser.LockThread = Thread.CurrentThread;
					// The old configuration is disposed only when it is not also the runtime
					// configuration, which may still be in use.
					if (_config != null && _config != RtConfig)
						_config.Dispose();
					// The collection is cleared rather than replaced, so anything bound to Errors
					// keeps the same instance.
					Errors.Clear();

					// Controller tasks are translated with the Lua settings. CreateScreenTask
					// switches to the JS settings temporarily and restores this value in its
					// finally block.
					Settings.GetTranslationSettings = STtoLua.LuaSettings.GetTranslationSettings;

					// The new configuration shares this service's Errors collection, so errors
					// added during configuration building land in the list that HasErrors reads.
					_config = new ControllerConfiguration
					{
						Errors = Errors,
						ProjectInstance = this.ProjectInstance,
						ControllerInstance = ItemInstance,
						ImitationMode = ImitationMode
					};

					try
					{
						var instanceTypeName = ItemInstance.GetPropertyValue<string>(CommonProperties.SubTypeName);
						var instClassName = ItemInstance.GetPropertyValue<string>(CommonProperties.InstanceTypeName);
						// When the item names no instance class, or in imitation mode, the debug
						// controller adapter is used instead.
						if (instClassName == null || ImitationMode)
						{
							instClassName = typeof(Adapters.DebugControllerInstance).AssemblyQualifiedName;
						}
						// The controller adapter is created by reflection with the subtype name as
						// its only constructor argument. A type that cannot be resolved makes the
						// call throw, and the generic catch below records that error against the
						// controller item.
						var controllerInstance = (SelbeLiaDL.ControllerTypes.ControllerInstance)Activator.CreateInstance(Type.GetType(instClassName), new object[] { instanceTypeName });
						_config.Instance = controllerInstance;
						// The back-reference is set before the legacy properties are applied and
						// before any later stage reads the configuration through the instance.
						_config.Instance.CurrentConfig = _config;
						// Copies values from the item's Settings group, and from its ancestors
						// first, onto the adapter's properties.
						SetLegacyProperties(ItemInstance, _config.Instance);

						_config.PreCreateExtraBlocks();
						_config.ControllerName = ItemInstance.DisplayName;

						_config.VMInfo = new VMInformation(_config);
						// The item Id is narrowed to int for the binary configuration.
						_config.ControllerBinaryID = (int)ItemInstance.Id;

						var encoding = new ASCIIEncoding();
						// The password is always 8 bytes. An empty setting gives 8 zero bytes,
						// "abc" gives its 3 ASCII bytes plus 5 zero bytes, and a 10-character
						// password keeps only its first 8 bytes. ASCIIEncoding replaces non-ASCII
						// characters with '?'.
						var password = string.IsNullOrEmpty(CommonSettings.RemotePassword) ? new byte[8] : encoding.GetBytes(CommonSettings.RemotePassword);
						if (password.Length < 8)
						{
							password = password.Concat(new byte[8 - password.Length]).ToArray();
						}
						else if (password.Length > 8)
						{
							password = password.SubArray(0, 8);
						}
						_config.ProjectPassword = password;
						// Both external access flags are reset to false on every build.
						_config.EnableExternalAccess = false;
						_config.EnableAddExternalAccessParam = false;

						//Получаем корень библиотек
						var libraryRoot = ProjectInstance.RootItem.FindChildByRefName("LibraryRoot");
						//Добавляем задачу для них
						_config.LibraryTaskConfig = new POUTaskConfig(_config, libraryRoot, -1, ItemTaskType.Program);
						// The library root gets a program task with index -1. Mapping it in
						// RootToTask binds items under the libraries to that task.
						_config.RootToTask.Add(libraryRoot, _config.LibraryTaskConfig);

						//Добавление const
						_config.AddGlobalPin(PinIDInItem.Null, typeof(bool), false, null);
						// Collects lexemes resolved during ST compilation. It is passed by ref
						// through protocols, POU tasks and screens, and only keys not yet present
						// are added.
						Dictionary<string, SelbeLia.Scheme.Services.ResolvedLexeme> resolved = new Dictionary<string, SelbeLia.Scheme.Services.ResolvedLexeme>();

						// Добавляем системные протоколы
						longOperation.Tick(SelbeLia.Controllers.Properties.Resources.LongOperationMessage_Генерация_мнемосхем);
						// System protocols are processed first. The next statement reads
						// EthernetProtocol, which only a System-category Ethernet protocol sets,
						// and GetBuildOptions later reads it when screens are built.
						ItemInstance protocols = ItemInstance.FindChildByRefName("Protocols");
						if (protocols != null)
						{
							foreach (var protocolItem in protocols.GetUngrouppedChildElements(SelbeLiaTypes.Protocol))
							{
								// Only protocols under the Protocols folder are kept in
								// SystemProtocols. Those added further down create tasks, but
								// their instances are not stored.
								var protocol = AddProtocolWithModules(protocolItem, ref resolved);
								if (protocol != null)
								{
									_config.SystemProtocols.Add(protocol);
								}
							}

						}
						// False when no Ethernet system protocol was found.
						_config.DisableIncomingRequests = _config.EthernetProtocol?.DisableIncomingRequests ?? false;
						// Controller POU tasks are added before the resource task and before the
						// controller's own and IO-port protocols.
						AddPOUTasks(ref resolved);

						_config.Tasks.Add(CreateResourceTask());


						// Protocols placed directly under the controller item.
						foreach (var pr in ItemInstance.GetUngrouppedChildElements(SelbeLiaTypes.Protocol))
						{
							AddProtocolWithModules(pr, ref resolved);
						}

						var ioports = ItemInstance.FindChildByRefName("IOPorts");
						if (ioports != null)
						{
							foreach (var pr in ioports.GetUngrouppedChildElements(SelbeLiaTypes.Protocol))
							{
								AddProtocolWithModules(pr, ref resolved);
							}
						}

						// General tasks are added after every protocol task.
						_config.AddGeneralTasks();

						// добавляем задачу для обеспечения подключений контроллеров
						_config.Tasks.Add(new SelbeLiaDL.Configuration.OtherControllerConnections.TaskOtherControllerConnection(_config, null));


						//генерация мнемосхем						
						longOperation.Tick(SelbeLia.Controllers.Properties.Resources.LongOperationMessage_Генерация_мнемосхем);
						string path = Path.Combine(folder, "htdocs");

						// Screens are generated only when the static IncludeHMI switch is on.
						// Reports are generated either way.
						if (ControllerConfiguration.IncludeHMI)
						{
							GenerateMnemoschemes(path, Path.Combine(folder, "temp", "model_log.xml"), ref resolved, longOperation);
						}

						GenerateReports(projectConfigPath);

						// Files registered on the service are copied into each new configuration,
						// with key as local name and value as full path.
						foreach (var kvp in AdditionalFiles)
						{
							_config.AddAdditionalFiles(kvp.Key, kvp.Value);
						}

						// Inner references are resolved only after every task above has been
						// added.
						foreach (var task in Config.Tasks)
						{
							task.ResolveInnerReferences();
						}

						// Создаем карту для доступа к контроллеру с SCADA сервера
						var extAccessMap = ItemInstance.FindChildByRefName("ExtAccessChannelsMap");
						// When the map creates a task, a PLC connection sized to its parameter
						// count is registered. The map is also saved as ext_channels.xml in htdocs
						// and registered under the HMI folder.
						if (extAccessMap != null)
						{
							ExtAccessChannelsMap channelsMap = new ExtAccessChannelsMap { HostItem = extAccessMap };
							channelsMap.CreateConfig(_config);
							if (channelsMap.TaskCreated)
							{
								_config.AddPLCConnection(channelsMap.CreatedTask.TaskParams.Length);
								Directory.CreateDirectory(path);
								string filepath = Path.Combine(path, "ext_channels.xml");
								channelsMap.SaveAsXml(filepath);
								_config.AddAdditionalFiles(Path.Combine(_config.AdditionalFolderHMI, "ext_channels.xml"), filepath);
							}
						}

						// VMInfo is built after tasks and references are in place, then saved into
						// cfg and registered as an additional file.
						_config.VMInfo.Create();

						var vmInfoPath = Path.Combine(projectConfigPath, VMInfoFileName);
						_config.VMInfo.SaveVMInfo(vmInfoPath);
						_config.AddAdditionalFiles(Path.Combine("cfg", VMInfoFileName), vmInfoPath);

						// Archives and events archives are created for their side effects only.
						// Their adapters register themselves in CreateSystemInstance through
						// CreateConfig, and the returned objects are not kept.
						var archives = ItemInstance.FindChildByRefName("Archives");
						if (archives != null)
						{
							foreach (ItemInstance item in archives.GetUngrouppedChildElements(SelbeLiaTypes.Archive))
							{
								CreateSystemInstance(item);
							}
							foreach (ItemInstance item in archives.GetUngrouppedChildElements(SelbeLiaTypes.EventsArchive))
							{
								CreateSystemInstance(item);
							}
						}

						// Streams are generated per POU task only after all protocols, screens and
						// archives have had the chance to add pins.
						foreach (var pou in _config.POUTaskConfigs.Values)
						{
							pou.ConfigCreator.GenerateStream();
						}

						// Pins are sorted first, and each task is told afterwards, because
						// AfterGlobalArrayCreated works with the final global pin array.
						_config.SortPinsArray();

						foreach (var task in Config.Tasks)
						{
							task.AfterGlobalArrayCreated();
						}

						// Extra blocks are created first, and the additional file list is written
						// as _files.xml at this point in the build.
						_config.CreateExtraBlocks();
						XmlSerializerCache.Save(_config.AdditionalFilesList, Path.Combine(projectConfigPath, "_files.xml"));

						//Опции и параметры устаревшего механизма расширений
						_config.ExtraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.ContollerUsedFeatures, (int)_config.FeaturesManager.UsedFeatures);
						_config.ExtraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.ContollerUsedFeatureParams, _config.FeaturesManager.UsedFeatureParamsArray);

						// Must run before CreateProjInfo, which reads ProjectVersion and
						// ProjectChange back from ExtraBlockProps.
						AddConfigProperties(Config.ExtraBlockProps);

						// добавление файла с информацией о проекте
						Simply.Try(() =>
						{
							CreateProjInfo();

							// ProjInfo.json is written into cfg after CreateProjInfo has filled
							// _config.ProjInfo.
							string projInfopath = Path.Combine(projectConfigPath, ProjInfoFileName);
							SaveProjInfo(projInfopath);
							_config.AddAdditionalFiles(Path.Combine("cfg", ProjInfoFileName), projInfopath);
						});
					}
					catch (BreakException ex)
					{
						// A failing stage stops the rest of the build. Break and config exceptions
						// are reported against the item they carry, any other exception against
						// the controller. The ConfigCreated event still fires and the method
						// returns false.
						Errors.AddError(ex.Message, ex.Instance, MessageType.Error, "SelbeLia.Program.POUType");
					}
					catch (ConfigException ex)
					{
						Errors.AddError(ex.Message, ex.Instance, MessageType.Error, "SelbeLia.Program.POUType");
					}
					catch (Exception ex)
					{
						Errors.AddError(ex, ItemInstance);
					}
					// LockThread is cleared before the lock is released, including after an
					// exception has been caught.
					BaseParser.LockThread = null;
				}

                // запись, что конфигурация построена
                ProjectInstance.InvokeProjectEvent(new NotifyProjectEventEventArgs(ItemInstance, NotifyProjectAction.ConfigCreated));

				// True only when the collection holds no Error-type message.
				return !HasErrors;
			}
		}

		// создаем информацию для файла с информацией о проекте
		private void CreateProjInfo()
		{
			// Parses a date string back and reformats it with milliseconds. Text that does not
			// parse gives an empty string rather than an exception.
			string FormatDate(string input)
			{
				var converted = DateTime.TryParse(input, out DateTime res);
				if (!converted)
				{
					return string.Empty;
				}
				string str = res.ToDateTimeStringWithMilliseconds();
				return str;
			}

			var result = new SelbeLia.Controllers.Services.ConfigurationService.ProjInfo.ProjInfo()
			{
				ProjectName = ProjectInstance.Name,
				NodeName = ItemInstance.DisplayName
			};
			
			// A missing property becomes an empty string, so both version entries are always
			// written.
			string verNumber =
				_config.ExtraBlockProps.GetProperty<string>(ExtraBlockProps.PropertyIDs.ProjectVersion, null)
				?? string.Empty;

			string strChangeVer =
				_config.ExtraBlockProps.GetProperty<string>(ExtraBlockProps.PropertyIDs.ProjectChange, null)
									?? string.Empty; 

			string formattedDate = FormatDate(strChangeVer) ?? string.Empty;

			result.VersionEditsInfo.Add("Номер версии", verNumber ?? "");

			result.VersionEditsInfo.Add("Дата последнего изменения", formattedDate ?? "");

			ControllerFeaturesManager featuresManager = _config.FeaturesManager;

			// Adds one row per option, keyed by the enum member's Description attribute, with the
			// value "True" or "False". Each listed member must carry a DescriptionAttribute,
			// because attributes[0] is read without a check.
			void AddOption(FeatureOptions optionValue)
			{
				bool isUsed = featuresManager.UsedFeatures.HasFlag(optionValue);
				Type featureOptionType = typeof(FeatureOptions);
				var memInfo = featureOptionType.GetMember(optionValue.ToString());
				object[] attributes = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
				string descr = ((DescriptionAttribute)attributes[0]).Description;
				string useInPLC = isUsed.ToString();
				result.OptionsParametersInfo.Add(descr, useInPLC);
			}

			// Adds one row per parameter, keyed by its Description attribute. An unused parameter
			// gives an empty value, and a value of 5 gives "5".
			void AddParameter(FeatureParameters parameterValue)
			{
				int? param = null;

				if (featuresManager.UsedParameters.ContainsKey(parameterValue))
				{
					param = featuresManager.UsedParameters[parameterValue];
				}

				Type featureParameterType = typeof(FeatureParameters);
				var memInfo = featureParameterType.GetMember(parameterValue.ToString());
				object[] attributes = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
				string descr = ((DescriptionAttribute)attributes[0]).Description;

			// The description text is the key, and the value is the parameter's decimal text or an
			// empty string.
			result.OptionsParametersInfo.Add(
					descr, 
					param?.ToString() ?? string.Empty);
			}

			AddOption(FeatureOptions.OperatorsMessage);
			AddOption(FeatureOptions.PLC_OPTION_REPORTS);
			AddOption(FeatureOptions.OpcUA);
			AddOption(FeatureOptions.OpcUAAnonymous);

			AddParameter(FeatureParameters.IP2);
			AddParameter(FeatureParameters.IP3);
			AddParameter(FeatureParameters.IP5);
			AddParameter(FeatureParameters.IP4);
			AddParameter(FeatureParameters.WebsocketTimeoutSec);
			AddParameter(FeatureParameters.PLC_cycle_time);
			AddParameter(FeatureParameters.PLC_context_size);
			AddParameter(FeatureParameters.HDP_PortNumber);
			AddParameter(FeatureParameters.FastCgiCacheValidationDuration);
			AddParameter(FeatureParameters.DstViewMNEM);
			AddParameter(FeatureParameters.DstViewEVN);
			AddParameter(FeatureParameters.TimeZoneDiff);

			// The result is stored on the configuration, where SaveProjInfo reads it.
			_config.ProjInfo = result;
		}

		// сохранение файла с информацией о проекте
		private void SaveProjInfo(string path)
		{
			// The path is overwritten on each build. The JSON is written as a single line followed
			// by a line break.
			using (var writer = new StreamWriter(path))
			{
				var result = JsonSerializerHlp.WriteToString(_config.ProjInfo, false, false);
				writer.WriteLine(result);
			}
		}

		void GenerateReports(string projectConfigPath)
		{
			// All reports are written into cfg/templates under the project config path.
			var templates = Path.Combine(projectConfigPath, "templates");

			// The visualization group may be absent, and the null-conditional calls then skip this
			// source.
			ItemInstance reports = ViewService.GetVisualizationGroup(ItemInstance)?.FindChildByRefName("Reports");
			if (reports != null)
			{
				AddReports(reports, templates);
			}

			reports = ItemInstance.FindChildByRefName("Reports");
			if (reports != null)
			{
				AddReports(reports, templates);
			}

			// Object instances contribute the reports of their instance type. The set ensures each
			// type's reports are added once, however many instances share it.
			var addedObjectTypes = new HashSet<ItemInstance>();
			foreach (var pair in POUConfigCreatorHlp.GetAllControllerObjects(ItemInstance))
			{
				if (pair.Item1.ItemType.Is(SelbeLiaTypes.ObjectInstance))
				{
					var instanceType = CompileHelper.GetInstanceTypeItem(pair.Item1);
					if (instanceType != null)
					{
						addedObjectTypes.Add(instanceType);
					}
				}
				else
				{
					// Any other controller object contributes reports from its own
					// Resources/Reports folder, if there is one.
					reports = pair.Item1.FindChildByRefName("Resources")?.FindChildByRefName("Reports");
					if (reports != null)
					{
						AddReports(reports, templates);
					}
				}
			}
			foreach (var obj in addedObjectTypes)
			{
				reports = obj.FindChildByRefName("Resources")?.FindChildByRefName("Reports");
				if (reports != null)
				{
					AddReports(reports, templates);
				}
			}
		}

		void AddConfigProperties(ExtraBlockProps extraBlockProps)
		{
			// These properties are always written: project name and id, controller name and IDE
			// version. The others are added only when present.
			var project = _itemInstance.ProjectInstance;
			extraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.ProjectName, project.Name);
			extraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.ProjectId, project.ProjectId);
			extraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.ControllerName, _itemInstance.DisplayName);
			extraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.IDEVersion, ApplicationHlp.AssemblyVersion);
			var prjInfo = project.StoreProjectService.GetOrCreateProjectInfo();
			if (prjInfo.ProjectVersion != null)
			{
				extraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.ProjectVersion, prjInfo.ProjectVersion);
			}
			if (prjInfo.ProjectChange.HasValue)
			{
				// The change time is stored in round-trip ("o") format with the invariant culture.
				// CreateProjInfo parses it back for display.
				extraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.ProjectChange, prjInfo.ProjectChange.Value.ToString("o", CultureInfo.InvariantCulture));
			}
			var rtCommandLine = _itemInstance.GetPropertyValue<string>(SelbeLiaProperties.RTCommandLine);
			if (!string.IsNullOrEmpty(rtCommandLine))
			{
				extraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.RTCommandLine, rtCommandLine);
			}
			var portNames = _itemInstance.GetPropertyValue<string>(SelbeLiaProperties.SerialPortNameTemplate);
			if (!string.IsNullOrEmpty(portNames))
			{
				extraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.SerialPortNameTemplate, portNames);
			}
			var wdtTimeout = _itemInstance.GetPropertyValue<TimeSpan>(SelbeLiaProperties.WDTTimeout);
			// The watchdog timeout is stored in whole milliseconds, so 2.5 seconds becomes 2500.
			extraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.WDTTimeout, (int)wdtTimeout.TotalMilliseconds);

		}

		/// <summary>
		/// Получает параметры из хост-объекта контроллера в зависимости от его типа
		/// </summary>
		/// <param name="controller"></param>
		/// <returns></returns>
		public BuildOptions GetBuildOptions(ItemInstance controller)
		{
			BuildOptions options = null;

			// Panel HMI projects take display settings from the first page under ObjectRoot. Other
			// projects take them from the controller's main screen, and the defaults below apply
			// when there is none.
			if (controller.ProjectInstance.ProjectType.Is(SelbeLiaTypes.PanelHMIProject))
			{
				var objectRoot = ItemInstance.ProjectInstance.RootItem.FindChildByRefName("ObjectRoot");
				var pageItem = objectRoot.OrderedChilds.First();

				var pageProps = pageItem;

				var flashTime = pageProps.GetPropertyValue<int>(ViewProperties.FlashTime);
				var sessionTime = pageProps.GetPropertyValue<int>(ViewProperties.SessionTime);
				var dpi = pageProps.GetPropertyValue<double>(ViewProperties.DPI);
				var relativewitdh = pageProps.GetPropertyValue<bool>("Designer.Layout.WidthType");
				var relativeheight = pageProps.GetPropertyValue<bool>("Designer.Layout.HeightType");
				var fullscreen = pageProps.GetPropertyValue<bool>(ViewProperties.FullScreen);
				var proportionType = pageProps.GetPropertyValue<ProportionTypes>("Designer.Layout.ProportionType");
				var pageAdaptation = pageProps.GetPropertyValue<bool>(ViewProperties.PageAdaptation);
				var disableScale = pageProps.GetPropertyValue<bool>(ViewProperties.DisableScale);
				var fontName = pageProps.GetPropertyValue<string>("Designer.Font.Name");
				var fontSize = pageProps.GetPropertyValue<double>("Designer.Font.Size");
				var headerSize = pageProps.GetPropertyValue<double>(ViewProperties.DialogHeaderHeight);
				var language = pageProps.GetPropertyValue<string>(ViewProperties.Language);

				var systemRoot = ItemInstance.ProjectInstance.RootItem.FindChildByRefName("SystemRoot");
				var rootPanel = systemRoot?.FindChildByRefName("RootPanel");

				// The update interval comes from the MainTask period of the root panel, or is 0
				// when the project has no root panel.
				int periodTask = 0;
				if (rootPanel != null)
				{
					var mainTask = rootPanel.FindChildByRefName("Tasks/MainTask");
					periodTask = mainTask.GetPropertyValue<int>(SchemeProperties.TaskPeriod);
				}

				options = new BuildOptions
				{
					UpdateHMIInterval = periodTask,
					FlashHMIInterval = flashTime,
					SessionTime = sessionTime,
					DPI = dpi,
					RelativeWitdh = relativewitdh,
					RelativeHeight = relativeheight,
					FullScreenMode = fullscreen,
					ProportionType = proportionType,
					DialogFontName = fontName,
					DialogFontSize = fontSize,
					DialogHeaderSize = headerSize,
					Language = language,
					DisableScale = disableScale,
					PageAdaptation = pageAdaptation
				};
			}
			else
			{
				var view = ViewService.GetMainScreen(controller);
				if (view != null)
				{
					var updateHMIInterval = view.GetPropertyValue<int>(ViewProperties.UpdateTime);
					var flashHMIInterval = view.GetPropertyValue<int>(ViewProperties.FlashTime);
					var sessionTime = view.GetPropertyValue<int>(ViewProperties.SessionTime);
					var dpi = view.GetPropertyValue<double>(ViewProperties.DPI);
					var relativeWitdh = view.GetPropertyValue<bool>("Designer.Layout.WidthType");
					var relativeHeight = view.GetPropertyValue<bool>("Designer.Layout.HeightType");
					var fullScreenMode = view.GetPropertyValue<bool>(ViewProperties.FullScreen);
					var proportionType = view.GetPropertyValue<ProportionTypes>("Designer.Layout.ProportionType");
					var disableScale = view.GetPropertyValue<bool>(ViewProperties.DisableScale);
					var pageAdaptation = view.GetPropertyValue<bool>(ViewProperties.PageAdaptation);
					var fontName = view.GetPropertyValue<string>("Designer.Font.Name");
					var fontSize = view.GetPropertyValue<double>("Designer.Font.Size");
					var headerSize = view.GetPropertyValue<double>(ViewProperties.DialogHeaderHeight);
					var language = view.GetPropertyValue<string>(ViewProperties.Language);

					options = new BuildOptions
					{
						UpdateHMIInterval = updateHMIInterval,
						FlashHMIInterval = flashHMIInterval,
						SessionTime = sessionTime,
						DPI = dpi,
						RelativeHeight = relativeHeight,
						RelativeWitdh = relativeWitdh,
						FullScreenMode = fullScreenMode,
						ProportionType = proportionType,
						DisableScale = disableScale,
						PageAdaptation = pageAdaptation,

						DialogFontName = fontName,
						DialogFontSize = fontSize,
						DialogHeaderSize = headerSize,
						Language = language
					};
				}


			}
			
			// установка настроек
			if (options == null)
			{
				// Fallback values used when no screen supplied settings.
				options = new BuildOptions()
				{
					UpdateHMIInterval = 1000,
					FlashHMIInterval = 1000,
					SessionTime = 10,
					DPI = 72d,
					RelativeHeight = false,
					RelativeWitdh = false,
					FullScreenMode = false,
					ProportionType = ProportionTypes.No,
					DisableScale = false,
					PageAdaptation = true,
					DialogFontName = "Arial",
					DialogFontSize = 12d,
					DialogHeaderSize = 20d,
					Language = "ru"
				};
			}

			// An Ethernet address of 0 gives an empty prefix, and address 5 gives "/5".
			options.RequestServerPrefix = (Config.EthAddress == 0) ? "" : "/" + Config.EthAddress;
			options.RedundancyIP = Config.RedundancyTask?.RedundancyIP;
			// Reads the Ethernet system protocol recorded by AddProtocolWithModules, so the system
			// protocols must have been processed already.
			options.MainIP = Config.EthernetProtocol.MainIPAddress;
			options.WebPort = Config.EthernetProtocol.WebPort;

			return options;
		}

		private void GenerateMnemoschemes(string path, string logFile, ref Dictionary<string, SelbeLia.Scheme.Services.ResolvedLexeme> resolved, ILongOperation longOperation = null)
		{
			// A set, so a view reached both directly and through links is built once.
			HashSet<ItemInstance> allViews = new HashSet<ItemInstance>();
			ItemInstance defaultScreen = null;
			ItemInstance mainScreen = null;

			if (ItemInstance.ProjectInstance.ProjectType.Is(SelbeLiaTypes.PanelHMIProject))
			{
				var objectRoot = ItemInstance.ProjectInstance.RootItem.FindChildByRefName("ObjectRoot");
				if (objectRoot != null)
				{
					// In panel projects the first ObjectRoot child becomes the default screen.
					// mainScreen stays null there, so no screen task is created.
					defaultScreen = objectRoot.OrderedChilds.FirstOrDefault();
					ItemInstanceCollection objectViews = objectRoot.ManagementService.GetLinearChilds(
						true,
						ViewTypes.ExecMnemoType,
						false);
					objectViews.Each(w => allViews.Add(w));
				}
			}
			else
			{
				// Получаем корневую мнемосхему контроллера
				mainScreen = ViewService.GetMainScreen(ItemInstance);
				if (mainScreen != null)
				{
					allViews.Add(mainScreen);
					// Просматриваем связь Reference с прямой целью
					defaultScreen = mainScreen.FollowLink(CommonLinks.Reference, LinkDirection.Forward).FirstOrDefault();
					if (defaultScreen == null)
					{
						// А если цель не найдена, то просматриваем обратную связь Reference - вдруг кто-то делает на это мнемосхему ссылку, тогда используем ее.
						defaultScreen = mainScreen.FollowLink(CommonLinks.Reference, LinkDirection.Backward).FirstOrDefault();
					}
					else
					{
						//Если заданная в узле мнемосхема найдена, то также в список добавляется
						allViews.Add(defaultScreen);
					}
				}

				//Получаем мнемосхемы для данного узла
				ItemInstanceCollection objectViews = ViewService.GetObjectViews(ItemInstance);
				if (defaultScreen == null)
				{
					//Если заданная в узле мнемосхема не найдена - используем первую из списка данного контроллера
					defaultScreen = objectViews.FirstOrDefault();
				}
				objectViews.Each(w => allViews.Add(w));

				//Получаем мнемосхемы для каждого объекта данного контроллера (если они имеются)
				var allControllerObjects = POUConfigCreatorHlp.GetAllControllerObjects(ItemInstance);
				// Only controller objects of Object type contribute their own views here.
				foreach (var obj in allControllerObjects.Where(o => o.Item1.ItemType.Is(SelbeLiaTypes.Object)))
				{
					ItemInstanceCollection viewObj = ViewService.GetObjectViews(obj.Item1);
					viewObj.Each(w => allViews.Add(w));
				}
			}


			//Получаем ссылки на мнемосхемы для каждой окна
			foreach (var view in allViews.ToArray())
			{
				AddLinkedWindows(allViews, view);
			}

			if (defaultScreen == null)
			{
				var itemsWithWindows = POUConfigCreatorHlp.GetItemsWithScreenExecution(ItemInstance);

				// With no default screen and nothing assigned to a screen task, HMI generation is
				// skipped silently.
				if (itemsWithWindows.IsEmpty())
				{
					return;
				}

				foreach (var item in itemsWithWindows)
				{
					// Each item assigned to a screen task gets a warning, not an error, so the
					// build can still succeed without HMI.
					Errors.AddError(item.ShortName + " назначен в задачу экрана, но в узле " + ItemInstance.ShortName + " нет экрана.", item, MessageType.Warning, "SelbeLia.Program.POUType");
				}

				return;
			}

			Type t = TranslateHelper.GetCodogeneratorByController(ItemInstance);
			BuildOptions options = GetBuildOptions(ItemInstance);

			using (TranslateHelper trans = new TranslateHelper(ItemInstance.ProjectInstance, ItemInstance, ref path, options))
			{
				// Full screen is on when either the screen options or the global client setting
				// request it.
				_config.FullScreen = options.FullScreenMode || CommonSettings.ClientFullScreen;
				_config.BrowserTitle = ItemInstance.ProjectInstance.Name;
				if (_config.ImitationMode)
				{
					_config.BrowserTitle += " (" + ItemInstance.DisplayName + ")";
				}

				// The translator calls back into the configuration while it builds screens.
				trans.ConfigCreatorCallback = _config;
				object screenTask = null;
				// A screen task is built only when a main screen exists. CreateScreenTask may
				// still return null when the screen has nothing to run.
				if (mainScreen != null)
				{
					screenTask = CreateScreenTask(trans, mainScreen, ref resolved);
				}
				ItemInstance visualizationGroup = ViewService.GetVisualizationGroup(ItemInstance);
				ItemInstance dataSources = visualizationGroup?.FindChildByRefName("HMIDataSources");
				// Each system request under HMIDataSources becomes a protocol task. The root's
				// array is set only when at least one exists.
				if (dataSources != null)
				{
					List<ProtocolTask> progTasks = new List<ProtocolTask>();
					foreach (var protocolItem in dataSources.GetUngrouppedChildElements(SelbeLiaTypes.SystemRequest))
						progTasks.Add(CreateHMIProtocolTask(trans, protocolItem));
					if (progTasks.Count > 0)
						trans.Root.ProtocolTasks = progTasks.ToArray();
				}

				longOperation?.Tick("построение мнемосхем");
				// The collected views are built with the default and main screens and the shared
				// resolved lexemes. The returned messages are copied into Errors below.
				SystemMessage[] messages = trans.BuildMnemoscheme(t, allViews.ToList(), defaultScreen, resolved,
					mainScreen, logFile, screenTask, longOperation);
				// A null root means nothing was generated. The messages are not copied and the
				// output path is not registered.
				if (trans.Root == null)
				{
					return;
				}

				foreach (SystemMessage mes in messages)
				{
					Errors.Add(mes);
				}

				if (trans.Root.Operators != null)
				{
					// The operators block is stored under the fixed key "Operators" and replaces
					// any earlier one.
					_config.DataBlocks["Operators"] = new OperatorsBlockConfig(
						trans.Root.Operators, trans.Root.StartMnemoscheme);
				}
			}
			// The path is passed by ref to TranslateHelper and may have been changed there. A
			// non-empty result is registered under the HMI folder.
			if (!string.IsNullOrEmpty(path))
			{
				_config.AddAdditionalFiles(_config.AdditionalFolderHMI, path);
			}
		}

		///<summary>
		/// Выполняет построение параметров системных запросов HMI сервера
		///</summary>
		public ProtocolTask CreateHMIProtocolTask(TranslateHelper trans, ItemInstance protocolItem)
		{
			// генерация экземпляра
			BaseRequest requestInstance = (BaseRequest)CreateSystemInstance(protocolItem);
			// The task id is built from the protocol item's id and a fixed "ScreenProtocolTask"
			// label.
			var screenTask = new ProtocolTask
				{
					ID = new UID(0, 0, protocolItem.Id.ToString(), "ScreenProtocolTask")
				};
			screenTask.ProtocolType = protocolItem.GetPropertyValue<string>(CommonProperties.SubTypeName);
			ProtocolTask result = screenTask;

			List<Parameter> parms = new List<Parameter>();

			// Only direct Attribute children of the request become parameters. Ones the translator
			// returns as null are dropped.
			foreach (ItemInstance paramItem in protocolItem.GetChildElements(SchemeTypes.Attribute, false, 1))
			{
				var parm = trans.TranslateParameter<Parameter>(null, null, paramItem, null, result);
				if (parm != null)
					parms.Add(parm);
			}
			result.Parameters = parms.ToArray();
			return result;
		}

		private object CreateScreenTask(TranslateHelper trans, ItemInstance screen, ref Dictionary<string, SelbeLia.Scheme.Services.ResolvedLexeme> resolved)
		{
			// The screen task uses index 0 and the Screen task type, and item ids are translated
			// to paths for the browser side.
			POUTaskConfig screenTask = new POUTaskConfig(_config, screen, 0, ItemTaskType.Screen)
			{
				TranslateItemIdToPath = true
			};
			lock (BaseParser.ParserSyncObject)
			{
				// checkIfEmpty is true here, so a screen with no parameters and no optional
				// programs yields null and no task.
				string code = GetSTCode(screen, ExecutePlaces.ScreenTask, out var internalForm, screenTask, ref resolved, true);
				if (code == null)
				{
					return null;
				}

				// GetSTCode always wraps the task code in PROGRAM MAIN, so that program is always
				// the entry point.
				TranslatorST.FunctionBlocks.Program mainProgram = internalForm.DefinitePrograms["MAIN"];
				ITranslationSettings oldSettings = Settings.GetTranslationSettings;
				try
				{
					internalForm.SetResolver(this);
					// JS settings and this resolver apply only during translation. The finally
					// block restores the previous settings, normally the Lua ones CreateConfig
					// set, and removes the resolver.
					Settings.GetTranslationSettings = STtoJS.JSSettings.GetTranslationSettings;

					screenTask.CodeGenerator = STtoJS.JSSettings.GetTranslationSettings.CreateCodeGenerator();
					STtoJS.JSTask programm = (STtoJS.JSTask)internalForm.Translate();

					// Each external source becomes a parameter whose id is the written field, with
					// a Backward connection to the field it reads.
					foreach (var kvp in screenTask.ItemToExternalSource)
					{
						TaskParameter param = new TaskParameter();
						AdapterUtils.DataLink readStruct = kvp.Value.Source;
						AdapterUtils.DataLink writeStruct = kvp.Value.Target;
						param.ID = trans.GetUID(writeStruct.Item, null, "outer", writeStruct.FieldNameWithoutDot);
						param.Connections = new ParameterConnection[]{new ParameterConnection
						{
							Direction = ConnectionDirection.Backward,
							Target = trans.GetUID(readStruct.Item, null, "outer", readStruct.FieldNameWithoutDot)
						}};

						programm.Metadata.Parameters.Add(param);
					}


					// Each referenced item becomes a parameter whose id is the source field, with
					// a Forward connection to the target field. It is the mirror of the loop
					// above.
					foreach (var readStruct in screenTask.ReferencedItems.Values.Ungroup())
					{
						TaskParameter param = new TaskParameter();
						AdapterUtils.DataLink readInfo = readStruct.Source;
						AdapterUtils.DataLink writeStruct = readStruct.Target;
						param.ID = trans.GetUID(readInfo.Item, null, "outer", readInfo.FieldNameWithoutDot);
						param.Connections = new ParameterConnection[]{new ParameterConnection
						{
							Direction = ConnectionDirection.Forward,
							Target = trans.GetUID(writeStruct.Item, null, "outer", writeStruct.FieldNameWithoutDot)
						}};

						programm.Metadata.Parameters.Add(param);
					}

					return programm;
				}
				finally
				{
					internalForm.SetResolver(null);
					Settings.GetTranslationSettings = oldSettings;
				}
			}
		}

		/// <summary>
		/// Рекурсивно добавляет в список все мнемосхемы, ссылающиеся на view или которые ссылаются на view.
		/// </summary>
		/// <param name="list">Список инстанций ExecMnemoType.</param>
		/// <param name="view">Инстанция ExecMnemoType или её объявление (ViewDeclarationUsage и тп.).</param>
		static void AddLinkedWindows(HashSet<ItemInstance> list, ItemInstance view)
		{
			// Follows every view connection inside the view, whatever its direction, and adds the
			// windows at both ends.
			ItemInstanceCollection refs = view.ManagementService.GetLinearChilds(
				true,
				ViewTypes.ViewConnection,
				false);

			foreach (ItemInstance win in refs)
			{
				ItemConnectionService service = win.GetService<ItemConnectionService>();

				var viewSource = GetMnemoForInstance(service.Source);
				// HashSet.Add returns false for a view already present. This stops the recursion
				// on cycles, so each view is expanded only once.
				if (viewSource != null && list.Add(viewSource))
				{
					AddLinkedWindows(list, viewSource);
				}

				var viewTarget = GetMnemoForInstance(service.Target);
				if (viewTarget != null && list.Add(viewTarget))
				{
					AddLinkedWindows(list, viewTarget);
				}
			}

			// добавляем мнемосхемы на дополнительных окнах
			var viewService = view.GetService<ViewService>();
			if (viewService?.ElementsNode != null)
			{
				foreach (var elementItem in viewService.ElementsNode.GetChildElements(ViewTypes.ViewUsage, false, 1))
				{
					// Additional windows are the declarations that ViewUsage elements point to. A
					// reference to an object-instance declaration is mapped to the matching item
					// in object instances.
					var viewCandidate = elementItem.FollowLink(CommonLinks.Reference, LinkDirection.Forward).FirstOrDefault(
						t => t.ItemType.Is(ViewTypes.ViewDeclarationUsage) || t.ItemType.Is(ViewTypes.ViewDeclarationInObject) || t.ItemType.Is(ViewTypes.ViewDeclarationInObjectInstance));

					if (viewCandidate?.ItemType.Is(ViewTypes.ViewDeclarationInObjectInstance) == true)
					{
						viewCandidate = ItemXPath.FindSame(viewCandidate, SelbeLiaTypes.ObjectInstance);
					}

					if (viewCandidate != null && list.Add(viewCandidate))
					{
						AddLinkedWindows(list, viewCandidate);
					}
				}
			}
		}

		static ItemInstance GetMnemoForInstance(ItemInstance win)
		{
			// The comparison with true also turns a null window into the null result.
			if (win?.ItemType.Is(ViewTypes.ViewDeclarationInObjectInstance) == true)
			{
				// если мнемосхема задана через инстанцию объекта, находим
				// эквивалентные инстанции от остальных инстанций, что создает нужный эффект для переключения
				// мнемосхем на объектах
				return ItemXPath.FindSame(win, SelbeLiaTypes.ObjectInstance);
			}

			if (win?.ItemType.Is(ViewTypes.ExecMnemoType) == true)
			{
				return win;
			}

			return null;
		}

		/// <summary>
		/// The protocol item's placement picks the port and task. A serial port group gives an RS
		/// port, a System Ethernet driver sets the controller-wide network options, and anything
		/// else gets a controller task or a virtual serial port. The protocol instance is returned
		/// even when no task is created.
		/// </summary>
		private ProtocolInstance AddProtocolWithModules(ItemInstance protocolItem, ref Dictionary<string, SelbeLia.Scheme.Services.ResolvedLexeme> resolved)
		{
			var driverId = protocolItem.GetPropertyValue<int>(SelbeLiaProperties.DriverId);
			var protocolInstance = (ProtocolInstance)CreateSystemInstance(protocolItem);

			var settings = protocolItem.FindChildByRefName("Settings/Port");
			string subType = protocolItem.GetPropertyValue<string>(CommonProperties.SubTypeName);
			bool internalOnly = false;

			TaskController taskConfig = null;

			var parent = protocolItem.GetPropertyValue<string>(SelbeLiaProperties.ParentCategory);

			//Добавления задачи для межконтроллерного взаимодействия
			if (protocolInstance is SelbeLiaDL.Ports.ProtocolUpLevel)
			{
				// An up-level protocol uses its task period as both the read timeout and the
				// period for other-controller exchange.
				_config.Instance.ReadTimeout = protocolItem.GetPropertyValue<int>(SchemeProperties.TaskPeriod);
				_config.Instance.OtherControllerPeriod = _config.Instance.ReadTimeout;
			}

			if (settings != null && settings.ItemType.Is(CommonItems.GroupItem) && !(protocolInstance is IEthernetSystemProtocol))
			{
				var serialPort = new RSInstance();
				protocolInstance.PortInstance = serialPort;
				serialPort.Type = new RSType { TypeID = "" };
				serialPort.CurrentProtocol = protocolInstance;

				SetLegacyPropertiesFromGroup(serialPort, settings);
				// Serial ports outside the IOPorts category get a port but no task.
				if (parent == "IOPorts")
				{
					taskConfig = new TaskSerial(_config, serialPort);
				}
			}
			else if (parent == "System")
			{
				if (protocolInstance is IEthernetSystemProtocol driver)
				{
					// If several System Ethernet drivers exist, the last one processed becomes the
					// configuration's Ethernet protocol.
					Config.EthernetProtocol = driver;

					var ethernetInstance = new EthernetInstance(null);
					protocolInstance.PortInstance = ethernetInstance;
					ethernetInstance.Type = new SelbeLiaDL.Ports.PortType();
					ethernetInstance.ProtocolInstances = new ProtocolInstance[] { protocolInstance };
					ethernetInstance.MainIPAddressString = driver.MainIPAddress;

					if (driver.AllowOPCUA)
					{
						Config.ExtraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.AllowOPCUA, true);
						// The OPC UA port is written only when it is non-zero. The password is
						// written only together with a non-empty user name.
						if (driver.OPCUAPort != 0)
						{
							Config.ExtraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.OPCUAPort, driver.OPCUAPort);
						}

						if (!string.IsNullOrEmpty(driver.OPCUAUsername))
						{
							Config.ExtraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.OPCUAUsername, driver.OPCUAUsername);
							if (driver.OPCUAPassword != null)
							{
								Config.ExtraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.OPCUAPassword, driver.OPCUAPassword);
							}
						}
					}

					if (driver.ModbusTCPPort != 0)
					{
						Config.ExtraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.ModbusTCPPort, driver.ModbusTCPPort);
					}

					// The byte format is stored only when it differs from the 0_1_2_3_4_5_6_7
					// order.
					if (driver.ModbusBytesFormat != SelbeLiaDL.Protocols.ModbusMaster.Modbus8BFormat._0_1_2_3_4_5_6_7)
					{
						Config.ExtraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.ModbusBytesFormat, driver.ModbusBytesFormat);
					}

					Config.ExtraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.ModbusTCPMaxSessions, driver.ModbusTCPMaxSessions);
					Config.ExtraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.ModbusTCPIdleTimeout, (int)driver.ModbusTCPIdleTimeout.TotalMilliseconds);

					if (driver.AllowIEC104)
					{
						Config.ExtraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.AllowIEC104, true);
						Config.ExtraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.IEC104Port, driver.IEC104Port);
						Config.ExtraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.IEC104_ASDU, driver.IEC104_ASDU);
						Config.ExtraBlockProps.AddProperty(ExtraBlockProps.PropertyIDs.IEC104_SendPeriodical, (int)driver.IEC104_SendPeriodical.TotalMilliseconds);
					}

					var controllertype = (SelbeLiaDL.ControllerTypes.ControllerType)_config.Instance.Type;
					if (driver.MaxUdpPacket != 0)
					{
						controllertype.EthernetMaxContextSize = driver.MaxUdpPacket;
						// The parameter limit follows from the packet size. A MaxUdpPacket of 1024
						// gives (1024 - 40) / 24 = 41 parameters.
						controllertype.EthernetMaxNumberOfParameters = (driver.MaxUdpPacket - 40) / 24;
					}

					// Autostart, auto-load and web port are copied to the debug controller only
					// outside imitation mode.
					if (_config.Instance is Adapters.DebugControllerInstance debugController
						&& !_config.ImitationMode)
					{
						debugController.AutostartPLC = driver.AutoStartPLC;
						if (driver.DisableAutoLoadConfig)
						{
							debugController.DisableAutoLoadConfig = true;
						}
						debugController.WebPort = driver.WebPort;
					}
				}
			}
			else
			{
				if (parent == "Internal")
				{
					if (subType == "InternalChannels")
					{
						ResourceTask resourceTask = _config.ResourceTask;
						foreach (var module in protocolItem.GetUngrouppedChildElements(SelbeLiaTypes.IOModule))
						{
							foreach (ItemInstance channel in module.GetUngrouppedChildElements(SelbeLiaTypes.Channel, true))
							{
								AddResourcePin(resourceTask, channel);
							}
						}
						// Internal channel protocols feed the resource task directly, so their
						// modules are not added as task modules below.
						internalOnly = true;
					}

					if (driverId == 0)
					{
						taskConfig = new TaskController(_config);
					}
				}

				// Any protocol that still has no task gets a serial task over a virtual port.
				if (taskConfig == null)
				{
					taskConfig = new TaskSerial(_config, new SelbeLiaDL.Ports.VirtualPort.VirtualPortInstance("", protocolInstance));
				}
			}

			if (taskConfig != null)
			{
				taskConfig.Period = protocolItem.GetPropertyValue<int>(SchemeProperties.TaskPeriod);
				taskConfig.Priority = protocolItem.GetPropertyValue<int>(SchemeProperties.TaskPriority);

				// Driver id 30 takes the channel path. It counts used TagBase children as PLC
				// connections and always adds a system POU task.
				bool useChannels = driverId == 30;
				bool useSystemPou = false;
				if (useChannels)
				{
					useSystemPou = true;
					var cnannelQuantity = protocolItem.GetChildElements(
						SelbeLiaTypes.TagBase, false, 0)
							.Count(AdapterUtils.ChannelIsUsed);
					Config.AddPLCConnection(cnannelQuantity, subType);
					var protocolSubtype = subType;
					// The subtype is lower-cased and Enum.TryParse is case-sensitive here, so it
					// matches only lower-case enum member names. A match enables operator
					// messages.
					if (protocolSubtype != null &&
						Enum.TryParse<ArchiveProviderType>(protocolSubtype.ToLower(), out var archiveProvider))
					{
						_config.FeaturesManager.SetUseFeature(FeatureOptions.OperatorsMessage);
					}
				}
				else
				{
					if (taskConfig is TaskSerial)
					{
						bool executeOnSlave = protocolItem.GetPropertyValue<bool>(SchemeProperties.ExecuteOnSlave);

						// Each flag or delay is added as a protocol property only when set, and
						// the delay only when positive.
						if (executeOnSlave)
						{
							protocolInstance.AddProperty(new PropertyInstance(SysProperties.ExecuteOnSlavePropertyType, true));
						}

						if (protocolItem.GetPropertyValue<bool>(SchemeProperties.TaskFaultOnAllModulesFault))
						{
							protocolInstance.AddProperty(new PropertyInstance(SysProperties.TaskFaultOnAllModulesFaultPropertyType, true));
						}
						int writeDelayOnStartCycles = protocolItem.GetPropertyValue<int>(SchemeProperties.WriteDelayOnStartCycles);
						if (writeDelayOnStartCycles > 0)
						{
							protocolInstance.AddProperty(new PropertyInstance(SysProperties.WriteDelayOnStartCyclesPropertyType, writeDelayOnStartCycles));
						}
					}


					if (taskConfig is TaskSerial)
					{// Проверяем, есть ли прикпленные ПОУ (если есть цикл очень вероятно)
						// A serial task gets a system POU task when any descendant is a POU type,
						// a POU declaration or a channel.
						if (protocolItem.GetAllChilds(false, false).Any(item => item.ItemType.Is(SchemeTypes.POUType) || item.ItemType.Is(SchemeTypes.POUType) || item.ItemType.Is(SchemeTypes.POUDeclaration) || item.ItemType.Is(SelbeLiaTypes.Channel)))
						{
							useSystemPou = true;
						}
					}

					foreach (ItemInstance module in protocolItem.GetUngrouppedChildElements(SelbeLiaTypes.IOModule))
					{
						if (!internalOnly)
						{
							AddTaskModule(taskConfig, module, subType);
						}
					}
				}

				// The task is added before its POU task is compiled, so the configuration already
				// contains it.
				_config.Tasks.Add(taskConfig);
				if (useSystemPou)
				{
					AddSystemPOUTask(protocolItem, taskConfig, useChannels, ref resolved);
				}
			}

			return protocolInstance;
		}

		private static void AddResourcePin(ResourceTask resourceTask, ItemInstance channelItem)
		{
			// A channel without an id gets no pins.
			var channelId = channelItem.GetPropertyValue<int>(SelbeLiaProperties.ChannelId);
			if (channelId == 0)
			{
				return;
			}
			foreach (var attrItem in channelItem.UngroupedChilds)
			{
				if (attrItem.ItemType.Is(SchemeTypes.Attribute))
				{
					var pinDirection = attrItem.GetPropertyValue<RWAccessTypes>(SchemeProperties.RWAccessType);
					AddModuleChannelConfig(resourceTask.ItemConfig, attrItem, null, pinDirection == RWAccessTypes.Read ? PinType.Pin : PinType.Pout, channelId);
					// Attributes take consecutive ids. A channel with id 10 and three attributes
					// gives 10, 11 and 12; read attributes become inputs and all others outputs.
					channelId++;
				}
			}

		}

		private object CreateSystemInstance(ItemInstance item)
		{
			var cls = item.GetPropertyValue<string>(CommonProperties.InstanceTypeName);

			Type type;
			// The type comes from the item's instance type name. Protocols without one fall back
			// to the user driver, and any other item gives null.
			if (!string.IsNullOrEmpty(cls))
			{
				type = Type.GetType(cls);
			}
			else if (item.ItemType.Is(SelbeLiaTypes.Protocol))
			{
				type = typeof(SelbeLiaDL.Ports.ProtocolUserDriver);
			}
			else
			{
				return null;
			}

			object p = Activator.CreateInstance(type);

			var adapter = p as IInstanceAdapter;
			if (adapter != null)
			{
				adapter.HostItem = item;
			}

			if (p is SelbeLiaDL.Ports.ProtocolInstance pr)
			{
				var subtype = item.GetPropertyValue<string>(CommonProperties.SubTypeName);
				int localID = item.GetPropertyValue<int>(SelbeLiaProperties.DriverId);

				// Each protocol instance receives a one-entry protocol collection that carries its
				// subtype and driver id.
				var protocol = new SelbeLiaDL.Ports.Protocol { TypeID = subtype, DriverID = localID };

				pr.ProtocolsCollection = new SelbeLiaDL.Ports.ProtocolsCollection { Protocols = new SelbeLiaDL.Ports.Protocol[1] { protocol } };
				pr.Protocol = protocol;
			}

			// ClassProtocol instances skip the legacy property copy.
			if (!(p is ClassProtocol))
			{
				SetLegacyProperties(item, p);
			}

			if (adapter != null)
			{
				// CreateConfig runs last, after the host item and properties are set, so the
				// adapter registers itself with complete data.
				adapter.CreateConfig(_config);
			}
			return p;
		}

		private void AddTaskModule(TaskConfig task, ItemInstance moduleItem, string protocolSubType)
		{
			try
			{
				var subType = moduleItem.GetPropertyValue<string>(CommonProperties.SubTypeName) ?? moduleItem.RefName;
				var instClassName = moduleItem.GetPropertyValue<string>(CommonProperties.InstanceTypeName);
				// An explicit instance type name wins. Otherwise embedded-module tasks use the
				// fixed adapter and all other tasks use the user module adapter.
				Type type = (!string.IsNullOrEmpty(instClassName) ?
					Type.GetType(instClassName)
					: task.TaskType == TaskConfig.TaskTypes.EmbeddedModules ?
						typeof(Modules.FixedInstanceAdapter)
						: typeof(Modules.UserModuleInstanceAdapter));

				var moduleInstance = (SelbeLiaDL.ModuleTypes.ModuleInstance)Activator.CreateInstance(type, new object[] { subType });
				moduleInstance.CreateStandaloneType();

				if (moduleInstance is IInstanceAdapter adapter)
				{
					adapter.HostItem = moduleItem;
				}
				SetLegacyProperties(moduleItem, moduleInstance);

				task.Items.Add(moduleInstance.CreateItemConfig(task));

				// The feature manager counts each module against its protocol subtype.
				Config.FeaturesManager.AddPLCModule(protocolSubType);
			}
			catch (Exception ex)
			{
				// A failing module is logged and reported against its own item, and the caller
				// continues with the next module.
				TimedTrace.WriteException(false, ex, moduleItem.FullNameWithId);
				((ControllerConfiguration)task.Config).Errors.AddError(ex, moduleItem);
			}
		}

		/// <summary>
		/// Записывает унаследованные свойства из инстанций модуля
		/// </summary>
		public static void SetLegacyProperties(ItemInstance item, object legacyInstance)
		{
			// Ancestors are applied first, so values set on the item itself overwrite inherited
			// ones.
			var ancestor = ((InstanceBase)item).GetService<InheritorItemService>().Ancestor;
			if (ancestor != null)
			{
				SetLegacyProperties(ancestor, legacyInstance);
			}
			var propsItem = item.FindChildByRefName("Settings"); // В VM прописано такое RefName
			if (propsItem == null)
			{
				return;
			}
			SetLegacyPropertiesFromGroup(legacyInstance, propsItem);
		}

		public static void SetLegacyPropertiesFromGroup(object legacyInstance, ItemInstance propsItem)
		{
			// A SystemSetting with SettingId 0 is also written to the same-named .NET property.
			// Every SystemSetting with a known value type becomes a PropertyInstance on a module
			// or protocol. Other named children only set a matching property, and names without
			// one are ignored.
			foreach (var attrItem in propsItem.UngroupedChilds)
			{
				if (attrItem.ItemType.Is(SelbeLiaTypes.SystemSetting))
				{
					int settingId = attrItem.GetPropertyValue<int>("SettingId");
					if (settingId == 0)
					{
						var pi = legacyInstance.GetType().GetProperty(attrItem.RefName);
						if (pi == null)
						{
							continue;
						}
						var val = attrItem.GetService<ValueTypeService>().Value;
						var targetValue = val.ConvertWithTypeConverter(pi.PropertyType);
						pi.SetValue(legacyInstance, targetValue, null);
					}

					//Добавление настроек
					Type propType = attrItem.GetService<ValueTypeService>().NetValueType;
					if (propType == null)
					{
						continue;
					}

					bool storeInConfig = attrItem.GetPropertyValue<bool>("StoreInConfig");
					var category = attrItem.GetPropertyValue<int>("SettingCategory");

					// A setting not stored in config gets category -1.
					PropertyInstance setting = new PropertyInstance(settingId, (PropertyCategory)(storeInConfig ? category : -1), attrItem.DisplayName,
					propType, PropertyScope.Module, false)
					{
						Value = attrItem.GetService<ValueTypeService>().Value
					};

					if (legacyInstance is SelbeLiaDL.ModuleTypes.ModuleInstance module)
					{

						module.AddProperty(setting);
					}
					else if (legacyInstance is SelbeLiaDL.Ports.ProtocolInstance protocol)
					{
						protocol.AddProperty(setting);
					}
				}
				else if (!string.IsNullOrEmpty(attrItem.RefName))
				{
					var pi = legacyInstance.GetType().GetProperty(attrItem.RefName);
					if (pi != null)
					{
						var val = attrItem.GetService<ValueTypeService>().Value;
						var targetValue = val.ConvertWithTypeConverter(pi.PropertyType);
						pi.SetValue(legacyInstance, targetValue, null);
					}
				}
			}
		}


		///<summary>
		/// Добавляет ссылку на переменную контроллера из модуля (по записи attrItem)
		///</summary>
		public static int AddModuleChannelConfig(
			SelbeLiaDL.Configuration.ItemConfig item,
			ItemInstance attrItem,
			ItemInstance channel,
			PinType pinType,
			int channelId,
			bool incChannelCount = true)
		{
			if (attrItem == null)
			{
				// A missing attribute is reported with the channel name, or with the task number
				// when no channel is given.
				throw new ArgumentException(string.Format("Не найден параметр {0} в {1} ",
					pinType == PinType.Pin ? "Выход" : "Вход",
					channel != null ? channel.FullName : "Task:" + item.Task.Number));
			}

			var protocolInstance = attrItem.FindParent(SelbeLiaTypes.Protocol);
			string protocolSubType = protocolInstance.GetPropertyValue<string>(CommonProperties.SubTypeName);

			var valueItem = attrItem.FindChildByRefName("Value");
			var hasStatus = valueItem != null;
			// An attribute with a Value child is treated as a value/status pair. The value comes
			// from that child and the quality from StatusCode. Otherwise the attribute is its own
			// value.
			var qualityItem = hasStatus ? attrItem.FindChildByRefName("StatusCode") : null;
			if (!hasStatus)
			{
				valueItem = attrItem;
			}
			var valSvc = valueItem.GetService<ValueTypeService>();
			var valueType = valSvc.NetValueType;

			var attrId = (int)attrItem.Id;
			// A PLC connection is counted only when the parent channel is in use, and only if the
			// caller allows it.
			if (incChannelCount && AdapterUtils.ChannelIsUsed(attrItem.Parent))
			{
				item.Task.Config.AddPLCConnection(1, protocolSubType);
			}

			var useArchiveTrendCache = attrItem.GetPropertyValue<ModifierTypes>(SchemeProperties.ModifierType) == ModifierTypes.In;

			int pinNumber;
			int taskPinIndex;

			if (pinType == PinType.Pin)
			{
				//Определяем есть ли источник
				var extSource = SelbeLia.Scheme.Services.BaseCachedFormService.GetSystemAttrSource(attrItem, null);

				// Делаем Pin с Direction=1
				var pinID = AdapterUtils.CreatePinID(attrItem, false);
				var pinSourceID = AdapterUtils.CreatePinID(extSource, true);
				//Если источника нет, тогда создаем GlobalPin, если есть, то просто такой же Pin в задаче.
				GlobalPinDef globalPin = null;
				// An input with an external source gets no global pin. The task pin refers to the
				// source id instead.
				if (extSource == null)
				{
					globalPin = item.Task.Config.AddGlobalPin(pinID, valueType, true, null, ControllerArchiveType.None, useArchiveTrendCache);
					globalPin.Name = attrItem.FullName;
					globalPin.InitialValue = valSvc.Value;
					if (qualityItem != null)
					{
						var initvalInternal = attrItem.GetService<ValueTypeService>().InitialValueInternal;
						if (initvalInternal != null)
						{
							// An internal initial value that fails to convert is ignored, and the
							// plain value set above remains.
							try
							{
								globalPin.InitialValue = valSvc.ValueTypeDef.ConvertValue(initvalInternal);
							}
							catch (Exception) { }
						}
						else
						{
							var qualValue = qualityItem.GetService<ValueTypeService>().Value.Convert<uint>();
							globalPin.Quality = (OpcQualityBits)(ushort)ComUtils.GetQualityCode((global::Opc.Ua.StatusCode)qualValue);
						}
					}
					else if (!valSvc.ValueTypeDef.IsValueRedefined)
					{
						// With no status part and no redefined value, the global pin has no
						// initial value.
						globalPin.InitialValue = null;
					}
				}

				taskPinIndex = item.Task.AddTaskPin(globalPin, pinID, false, channelId);
				pinNumber = item.AddPin(taskPinIndex, pinID, valueType, pinSourceID);
			}
			else
			{
				//атрибут задачи
				var internalPinID = new PinIDInItem(attrId, 0,
					SelbeLiaLib.PinTypes.Value, ItemPinType.Value);
				// Outputs always get a global pin keyed by the attribute id, with no external
				// source lookup.
				var globalPin = item.Task.Config.AddGlobalPin(internalPinID, valueType, true, null, ControllerArchiveType.None, useArchiveTrendCache);
				globalPin.Name = attrItem.FullName;
				globalPin.InitialValue = valSvc.Value;
				if (qualityItem != null)
				{
					var initvalInternal = attrItem.GetService<ValueTypeService>().InitialValueInternal;
					if (initvalInternal != null)
					{
						try
						{
							globalPin.InitialValue = valSvc.ValueTypeDef.ConvertValue(initvalInternal);
						}
						catch (Exception) { }

					}
					else
					{
						var qualValue = qualityItem.GetService<ValueTypeService>().Value.Convert<uint>();
						globalPin.Quality = (OpcQualityBits)(ushort)ComUtils.GetQualityCode((global::Opc.Ua.StatusCode)qualValue);
					}
				}

				taskPinIndex = item.Task.AddTaskPin(globalPin, internalPinID, true, channelId);
				pinNumber = item.AddPin(taskPinIndex, internalPinID, valueType, null);
			}

			if (channel != null && channel.GetPropertyValue<bool>(SelbeLiaProperties.ChannelUseScaling))
			{
				var taskController = item.Task as TaskSerial;

				var sourceMin = channel.GetPropertyValue<double>(SelbeLiaProperties.ChannelSourceMin);
				var sourceMax = channel.GetPropertyValue<double>(SelbeLiaProperties.ChannelSourceMax);

				var targetMin = channel.GetPropertyValue<double>(SelbeLiaProperties.ChannelTargetMin);
				var targetMax = channel.GetPropertyValue<double>(SelbeLiaProperties.ChannelTargetMax);

				// Scaling applies only to serial tasks and only when neither range is empty.
				// Inputs map target to source and outputs source to target, so the ranges are
				// passed in opposite order.
				if ((taskController != null) && (sourceMin != sourceMax) && (targetMin != targetMax))
				{
					if (pinType == PinType.Pin)
					{
						taskController.AddScaleParams(taskPinIndex, targetMin, targetMax, sourceMin, sourceMax);
					}
					else
					{
						taskController.AddScaleParams(taskPinIndex, sourceMin, sourceMax, targetMin, targetMax);
					}
				}
			}


			return pinNumber;
		}


		///<summary>
		/// Создаем структуры для того чтобы построить одну задачу. Будут найдены все связи, переменные по каждой задаче.
		///</summary>
		private void AddSystemPOUTask(ItemInstance hostItem, TaskController taskConfig, bool isClassDriver, ref Dictionary<string, SelbeLia.Scheme.Services.ResolvedLexeme> resolved)
		{
			// Any new message, warnings included, skips compilation here. AddPOUTasks counts only
			// non-warning messages.
			int errorCountBefore = Errors.Count;
			var pouTaskConfig = AddPouTask(hostItem);

			var code = GetSTCode(hostItem, ExecutePlaces.ControllerTask, out var internalForm, pouTaskConfig, ref resolved, false);
			pouTaskConfig.ConfigCreator = new POUConfigCreator(this, taskConfig, pouTaskConfig, code);

			// The controller task records the POU task index and owns the FB config, so both tasks
			// are linked before compilation.
			taskConfig.FBTaskIndex = (short)(pouTaskConfig.TaskIndex);
			taskConfig.FBConfigs.Add(pouTaskConfig.ConfigCreator.FBConfig);
			if (Errors.Count == errorCountBefore) // при наличии ошибок ниже делать нечего, посчитанные выше ошибки будут добавлены к основным
			{
				try
				{
					pouTaskConfig.ConfigCreator.Compile(internalForm, Errors, this);
				}
				catch (Exception ex)
				{
					Errors.AddError(ex, hostItem);
				}
			}
		}

		///<summary>
		/// Добавление задач ПОУ контроллера
		///</summary>
		private void AddPOUTasks(ref Dictionary<string, SelbeLia.Scheme.Services.ResolvedLexeme> resolved)
		{
			var tasks = GetTaskItemInstances(ItemInstance);
			// The task index is the position in the Tasks folder. Each task is added even when its
			// code has errors, so indexes stay stable.
			for (int taskIndex = 0; taskIndex < tasks.Count; taskIndex++)
			{
				int errorCountBefore = Errors.Where(e => e.Type != MessageType.Warning).Count();
				var taskItem = tasks[taskIndex];

				var task = new TaskFB(Config);
				var pouTaskConfig = AddPouTask(taskItem, taskIndex);

				var code = GetSTCode(taskItem, ExecutePlaces.ControllerTask, out var internalForm, pouTaskConfig, ref resolved);

				task.Priority = taskItem.GetPropertyValue<int>(SchemeProperties.TaskPriority);
				task.Period = taskItem.GetPropertyValue<int>(SchemeProperties.TaskPeriod);

				pouTaskConfig.ConfigCreator = new POUConfigCreator(this, task, pouTaskConfig, code);
				task.Items.Add(pouTaskConfig.ConfigCreator.FBConfig);
				Config.Tasks.Add(task);
				// Compilation runs only when generating the code added no new error. An exception
				// is recorded against the task item.
				if (Errors.Where(e => e.Type != MessageType.Warning).Count() == errorCountBefore) // при наличии ошибок ниже делать нечего, посчитанные выше ошибки будут добавлены к основным
				{
					try
					{
						pouTaskConfig.ConfigCreator.Compile(internalForm, Errors, this);
					}
					catch (Exception ex)
					{
						Errors.AddError(ex, taskItem);
					}
				}
			}
		}


		///<summary>
		/// Создание POU-задачи с добавлением ее к общему списку задач контроллера
		///</summary>
		private POUTaskConfig AddPouTask(ItemInstance taskInstance, int? index = null)
		{
			var pouTaskConfig = _config.AddPouTask(taskInstance, index);

			var serviceConfig = (ControllerConfigurationServiceConfig)ServiceConfig;
			// A task definition from the service settings whose TaskPath resolves to this task
			// maps each of its RootPath items to the task.
			var taskDef = serviceConfig?.TaskDefs?.FirstOrDefault(def => def.TaskPath.FindOne(ItemInstance) == taskInstance);
			if (taskDef != null)
			{
				foreach (var item in taskDef.RootPath.FindMultiple(ItemInstance))
				{
					_config.RootToTask.Add(item, pouTaskConfig);
				}
			}

			return pouTaskConfig;
		}

		/// <summary>
		/// Создание задачи переменных контроллера. Всегда есть.
		/// </summary>
		private ResourceTask CreateResourceTask()
		{
			var resourceTask = new ResourceTask(Config);
			// Two boolean resource pins without an item pin are always created at fixed indexes.
			resourceTask.AddResourcePin(3, PinIDInItem.Null, typeof(bool), null);
			resourceTask.AddResourcePin(15, PinIDInItem.Null, typeof(bool), null);
			return resourceTask;
		}

		///<summary>
		/// Выполняет проверку конфигурации контроллера и построение конфигурационных параметров
		///</summary>
		public bool CheckControllerConfig(ILongOperation longOperation = null)
		{
			// Clears before building, and CreateConfig clears the same collection again.
			Errors.Clear();
			return this.CreateConfig(longOperation);

		}


		///<summary>
		/// Выполняет сохранение конфигурации контроллера в папку текущего проекта
		///</summary>
		public void SaveControllerConfig()
		{
			var folder = Path.Combine(FolderPath, "cfg");
			var config = Config;
			Directory.CreateDirectory(folder);
			// Serializes whatever Config holds, building one first if there is none.
			config.SaveBin(Path.Combine(folder, "config.bin"));
			if (config.RedundancyTask != null)
			{
				// The redundant copy is saved with the main-controller flag off, and the flag is
				// set back to true afterwards.
				config.RedundancyTask.MainControllerConfigTask = false;
				config.SaveBin(Path.Combine(folder, "config_r.bin"), false);
				config.RedundancyTask.MainControllerConfigTask = true;
			}

			// The debug files go into the temp folder that CreateConfig recreated, one .st and one
			// .lua file per task, named by task index.
			if (LoggingService.EnableRTLog)
			{
				string temp = Path.Combine(FolderPath, "temp");
				string xml = Path.Combine(temp, "plc.xml");
				config.SaveAsXML(xml, 1);
				foreach (var pou in config.POUTaskConfigs.Values)
				{
					if (pou.ConfigCreator != null)
					{
						using (var st_file = new StreamWriter(Path.Combine(temp, pou.TaskIndex + ".st")))
						{
							st_file.Write(pou.ConfigCreator.CodeST);
						}
						using (var lua_file = new StreamWriter(Path.Combine(temp, pou.TaskIndex + ".lua")))
						{
							lua_file.Write(pou.ConfigCreator.TranslatedLUACode);
						}
					}
				}
			}


		}

		/// <summary>
		/// Возвращает инстанции child-элементов текущего узла с типом <see cref="SchemeTypes.Task"/>
		/// </summary>
		public static ItemInstanceCollection GetTaskItemInstances(ItemInstance controller)
		{
			var folder = controller.FindChildByRefName("Tasks");
			if (folder != null)
			{
				return folder.ManagementService.GetLinearChilds(
					true,
					SchemeTypes.Task,
					false);
			}
			// A controller without a Tasks folder gives an empty collection, not null.
			return new ItemInstanceCollection();
		}



		///<summary>
		/// Формирует список пар Var, Attr
		///</summary>
		public void GetReadAtrAttr(List<ReadStruct> list, ItemInstance varItem, ItemInstance item, ErrorCollection errors, string fieldName)
		{
			if (item == null)
			{
				return;
			}

			try
			{
				// The children loop sits in finally, so children are visited even when this item
				// has no links and returns early.
				var links = AdapterUtils.GetLinkedReadItems(item, SchemeTypes.Attribute, _config);
				if (links.Count == 0)
				{
					return;
				}

				if (links.Count > 1)
				{
					// When several data links exist, an error is recorded and only the first is
					// used.
					CompileError.AddError(item, errors, string.Format(SelbeLiaDL.Properties.Resources.ControllerConfigurationService_GetReadAtrAttr__0__имеет_большего_одного_отношения_передачи_данных_, item.DisplayName));
				}

				AddReadInfo(list, varItem, item, errors, fieldName, links[0]);
			}
			finally
			{
				foreach (ItemInstance c in item.Childs)
				{
					if (c.ItemType.Is(SchemeTypes.ScaleVar))
					{
						// Children after the first ScaleVar child are not visited.
						break;
					}

					// Field paths start with a dot. Children "Status" then "Code" under an empty
					// root path give ".Status.Code".
					string currentField = $@"{fieldName}.{c.DisplayName}";
					GetReadAtrAttr(list, varItem, c, errors, currentField);
				}
			}
		}

		///<summary>
		/// Формирует список пар Var, Attr
		///</summary>
		public void GetReadAttrFromFb(List<ReadStruct> list, ItemInstance varItem, ItemInstance item, ErrorCollection errors, string fieldName)
		{
			if (item == null)
			{
				return;
			}

			try
			{
				var links = AdapterUtils.GetLinkedReadItems(item, SchemeTypes.ProgramParam, _config);
				if (links.Count == 0)
				{
					return;
				}

				// Unlike GetReadAtrAttr, every FB link is kept and no ScaleVar stop applies.
				foreach (var readInfo in links)
				{
					AddReadInfo(list, varItem, item, errors, fieldName, readInfo);
				}
			}
			finally
			{
				foreach (ItemInstance c in item.Childs)
				{
					string currentField = fieldName + "." + c.DisplayName;
					GetReadAttrFromFb(list, varItem, c, errors, currentField);
				}
			}
		}

		void AddReadInfo(List<ReadStruct> list, ItemInstance varItem, ItemInstance item, ErrorCollection errors, string fieldName, AdapterUtils.DataLink readInfo)
		{
			// A link with an error is reported and no read entry is added for it.
			if (readInfo.Error != null)
			{
				CompileError.AddError(item, errors, readInfo.Error);
				return;
			}

			var linkedItemTask = AdapterUtils.FindItemTask(_config, item);
			// The link becomes the source. The target is the variable's field, tagged with the
			// task that owns the item.
			list.Add(new ReadStruct(readInfo, new AdapterUtils.DataLink(item, varItem, fieldName, null, AdapterUtils.FollowDataLinksChecks.None)
			{
				ItemTask = linkedItemTask
			}));
		}



		///<summary>
		/// Возвращает список атрибутов у объекта
		///</summary>
		public List<ItemInstance> GetObjectAttributes(ItemInstance obj)
		{
			// Object instances give no attributes here.
			if (obj.ItemType.Is(SelbeLiaTypes.ObjectInstance))
			{
				return new List<ItemInstance>();
			}

			List<ItemInstance> list;
			if (obj.ItemType.Is(SelbeLiaTypes.Channel) ||
				obj.ItemType.Is(SelbeLiaTypes.IOModule) ||
				obj.ItemType.Is(SelbeLiaTypes.Protocol))
			{
				// Channels, modules and protocols give their attributes without channel system
				// attributes. Controllers give their global parameters. Anything else gives its
				// direct attributes plus those in Settings.
				list = obj.UngroupedChilds.OfType(SchemeTypes.Attribute, true).Where(item => !SelbeLiaUtils.IsChannelSystemAttr(item)).ToList();
			}
			else if (obj.ItemType.Is(SelbeLiaTypes.Controller))
			{
				return CompilePOUHlp.GetGlobalParameters(obj).ToList();
			}
			else
			{
				list = obj.UngroupedChilds.OfType(SchemeTypes.Attribute, false).ToList();
				ItemInstance settings = obj.FindChildByRefName("Settings");
				if (settings != null)
				{
					list.AddRange(settings.UngroupedChilds.OfType(SchemeTypes.Attribute, false));
				}
			}

			return list;
		}

		public string GetAttributeFlow(POUTaskConfig pouTaskConfig, List<ItemInstance> attrs, ErrorCollection errors)
		{
			string attrText = "";

			foreach (ItemInstance attr in attrs)
			{
				var readStructList = new List<ReadStruct>();
				GetReadAtrAttr(readStructList, attr, attr, errors, "");

				var readFbStructList = new List<ReadStruct>();
				GetReadAttrFromFb(readFbStructList, attr, attr, errors, "");

				var allReadStructs = readStructList.Concat(readFbStructList).ToList();

				// With a task, reads inside the same task become ST assignments and reads from
				// other tasks become external sources. Reads crossing controllers get
				// other-controller pins with or without a task.
				if (pouTaskConfig != null)
				{
					AddAttrReferences(attr, pouTaskConfig);

					foreach (var readStruct in readStructList.Where(readStruct => readStruct.Source.ItemTask == pouTaskConfig.TaskItem))
					{
						attrText = AddAttrsLinkText(readStruct, attrText);
					}

					foreach (var readStruct in allReadStructs.Where(readStruct => readStruct.Source.ItemTask != pouTaskConfig.TaskItem))
					{
						AddLinkReference(readStruct, pouTaskConfig);
					}
				}

				foreach (var readStruct in allReadStructs.Where(rs => !AdapterUtils.CheckSameController(rs)))
				{
					AdapterUtils.AddOtherPin(readStruct, _config, Errors);
				}
			}
			return attrText;
		}

		/// <summary>
		/// Same as GetAttributeFlow without the assignment text and the other-controller pins, with
		/// both kinds of reads kept in one list.
		/// </summary>
		public void AddAttributeReferences(POUTaskConfig pouTaskConfig, List<ItemInstance> attrs, ErrorCollection errors)
		{
			foreach (var attr in attrs)
			{
				var readStructList = new List<ReadStruct>();
				GetReadAtrAttr(readStructList, attr, attr, errors, "");

				GetReadAttrFromFb(readStructList, attr, attr, errors, "");

				if (pouTaskConfig != null)
				{
					AddAttrReferences(attr, pouTaskConfig);

					foreach (var readStruct in readStructList.Where(readStruct => readStruct.Source.ItemTask != pouTaskConfig.TaskItem))
					{
						AddLinkReference(readStruct, pouTaskConfig);
					}
				}
			}
		}

		///<summary>
		/// Создает описание чтения карты направленных связей атрибута и его полей при отсутствии связи с атрибутом
		///</summary>
		private void AddAttrReferences(ItemInstance attr, POUTaskConfig pouTaskConfig, ItemInstance parent = null)
		{
			// Backward links make the attribute the source, and forward links make it the target.
			// Window references from other controllers make it the source.
			foreach (var readInfo in AdapterUtils.GetReferencesFromOtherTask(attr, _config, LinkDirection.Backward))
			{
				pouTaskConfig.AddReferencedItem(
						parent ?? attr,
						new ReadStruct(
								new AdapterUtils.DataLink(attr, null, null, null, AdapterUtils.FollowDataLinksChecks.None),
								readInfo));
			}

			foreach (var readInfo in AdapterUtils.GetReferencesFromOtherTask(attr, _config, LinkDirection.Forward))
			{
				pouTaskConfig.AddReferencedItem(
						parent ?? attr,
						new ReadStruct(
								readInfo,
								new AdapterUtils.DataLink(attr, null, null, null, AdapterUtils.FollowDataLinksChecks.None)));
			}

			foreach (var readInfo in AdapterUtils.GetWindowReferencesFromOtherController(attr, _config))
			{
				pouTaskConfig.AddReferencedItem(
						parent ?? attr,
						new ReadStruct(
								new AdapterUtils.DataLink(attr, null, null, null, AdapterUtils.FollowDataLinksChecks.None),
								readInfo
						));
			}

			// рекурсивно пополняем список ссылок на подэлементы атрибута
			foreach (ItemInstance ci in attr.Childs)
			{
				// A top-level attribute's references are keyed by itself, and each child's are
				// keyed by its immediate parent.
				AddAttrReferences(ci, pouTaskConfig, attr);
			}
		}

		static string AddAttrsLinkText(ReadStruct rs, string text)
		{
			string topName = CompilePOUHlp.GetAtrVar(rs.Target.VarItem, true, AdapterUtils.IsGlobal(rs.Target.VarItem));
			string bottomName = CompilePOUHlp.GetAtrVar(rs.Source.VarItem, true, AdapterUtils.IsGlobal(rs.Source.VarItem));
			// Adds one line "target+field := converted source+field;", with a CRLF before every
			// line except the first.
			text += (!string.IsNullOrEmpty(text) ? "\r\n" : "") + topName + rs.Target.FieldName + " := " + CompilePOUHlp.ConvertType(rs.Source.VarItem, new StTypeNameService().GetName(rs.Source.Item), new StTypeNameService().GetName(rs.Target.Item), bottomName + rs.Source.FieldName) + ";";
			return text;
		}

		static void AddLinkReference(ReadStruct rs, POUTaskConfig pouTaskConfig)
		{
			var itemTaskType = AdapterUtils.GetItemTaskType(rs.Source.ItemTask);
			// A non-program source is not linked into a program task.
			if (itemTaskType != ItemTaskType.Program && pouTaskConfig.TaskType == ItemTaskType.Program)
			{
				return;
			}

			pouTaskConfig.AddItemToExternalSource(rs.Target.Item, rs);
		}

		public string GetSTCode(ItemInstance taskItem, ExecutePlaces taskPlace, out BaseParser.ParserStateClass internalForm, POUTaskConfig pouTaskConfig,
			ref Dictionary<string, SelbeLia.Scheme.Services.ResolvedLexeme> resolved, bool checkIfEmpty = false,
			IEnumerable<SelbeLia.Scheme.Services.CompileService.DeclarationServices.Decl> additionalDecls = null, string additionalCode = null)
		{
			// A program listed both as regular and optional is removed from the optional list, so
			// its code is generated once.
			var taskPrograms = POUConfigCreatorHlp.GetTaskPrograms(taskItem, taskPlace, false);
			var taskOptionals = POUConfigCreatorHlp.GetTaskPrograms(taskItem, taskPlace, true);
			HashSet<ItemInstance> optionalPrograms = new HashSet<ItemInstance>();
			foreach (var def in taskPrograms)
			{
				foreach (var item in def.Programs)
				{
					optionalPrograms.Add(item);
				}
			}
			foreach (var def in taskOptionals)
			{
				foreach (var item in def.Programs.ToArray().Where(optionalPrograms.Contains))
				{
					def.Programs.Remove(item);
				}
			}

			taskItem.ProjectInstance.RequestItems(taskPrograms.Select(def => def.ObjectItem).ToArray(), ItemReaderRequestFollowLinks.AllChildsWithReferences);

			// The result is PROGRAM MAIN with declarations and body, then END_PROGRAM, the global
			// declarations, and the ST text of each resolved form.
			StringBuilder programHeader = new StringBuilder("PROGRAM MAIN\r\n");
			SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclCollection addedDeclarations = new SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclCollection();
			if (additionalDecls != null)
			{
				foreach (var item in additionalDecls)
				{
					addedDeclarations.Add(item);
				}
			}
			List<ItemInstance> programParameters = new List<ItemInstance>();
			List<ItemInstance> globalParameters = new List<ItemInstance>();
			List<ItemInstance> taskChannels = new List<ItemInstance>();
			List<ItemInstance> parameters = new List<ItemInstance>();
			var projectController = taskItem.FindParent(SelbeLiaTypes.Controller);

			// ID-name generation stays on until the end of the method, and the temporary variable
			// counter is reset for this task.
			SelbeLia.Scheme.Services.BaseCachedFormService.GenerateIDName = true;
			STTempVarManager.CurrentManager.ResetTempVar();
			StringBuilder programCodeText = CompileCodeSection(taskPrograms, pouTaskConfig, addedDeclarations);
			if (additionalCode != null)
			{
				programCodeText.Insert(0, additionalCode);
			}
			StringBuilder optionalCodeText = CompileCodeSection(taskOptionals, pouTaskConfig, addedDeclarations);

			// Записываем ошибку - объект, назначенный на эту задачу, относится к другому контроллеру Записываем атрибуты, доступные по связи в текст программы
			foreach (var pairObjectProgramms in taskPrograms)
			{
				foreach (var prog in pairObjectProgramms.Programs)
				{
					// Only screen tasks collect screen references. The check that follows reports
					// programs belonging to another controller.
					AddScreenReferences(prog, pouTaskConfig, taskPlace);
					var controllerOfCurrentProg = prog.FindParent(SelbeLiaTypes.Controller);
					if (controllerOfCurrentProg != null && projectController != controllerOfCurrentProg)
					{
						string err = string.Format(
							SelbeLiaDL.Properties.Resources.ControllerConfigurationService_GetSTCode_В_задачу_узла__0__назначена_программа__1__другого_узла__2_,
							projectController.DisplayName, prog.DisplayName, controllerOfCurrentProg.DisplayName);
						CompileError.AddError(prog, Errors, err);
					}
				}
				if (pairObjectProgramms.ObjectAssigned)
				{
					_config.AddItemToTaskConfig(pairObjectProgramms.ObjectItem, pouTaskConfig);
					if (pairObjectProgramms.ObjectItem.ItemType.Is(SelbeLiaTypes.ObjectInstance))
					{
						var instanceType = CompileHelper.GetInstanceTypeItem(pairObjectProgramms.ObjectItem);
						if (instanceType != null)
						{
							CheckObjectFeauture(instanceType);
						}
					}
					else
					{
						// Features of the object's ancestors are counted once per object.
						HashSet<string> features = new HashSet<string>();
						var instanceAncestors = CompileHelper.GetItemAncestors(pairObjectProgramms.ObjectItem, true);
						foreach (var ancestor in instanceAncestors)
						{
							string feature = ancestor.GetPropertyValue<string>(CommonProperties.RequiredFeauture);
							if (!string.IsNullOrEmpty(feature) && features.Add(feature))
							{
								Config.FeaturesManager.AddPLCFeautureBySubtype(feature, 1);
							}
						}
					}

					List<ItemInstance> objectParameters = GetObjectAttributes(pairObjectProgramms.ObjectItem);
					if (pairObjectProgramms.ObjectItem.ItemType.Is(SelbeLiaTypes.Controller))
					{
						globalParameters.AddRange(objectParameters);
					}
					else
					{
						programParameters.AddRange(objectParameters);
					}

					var objectAttrText = GetAttributeFlow(pouTaskConfig, objectParameters, Errors);
					// Each object's link text is inserted at the front. Later objects therefore
					// come before earlier ones, and all of them come before the program code.
					programCodeText.Insert(0, objectAttrText + "\r\n");
					//На какие входные атрибуты пришли связи! Атрибуты объектов, которые необходимо читать за такт задачи.
				}
				var list = GetChannels(pairObjectProgramms);
				taskChannels.AddRange(list);
				var attrsList = CompilePOUHlp.GetModulesAttrs(list);
				// Channel attributes of assigned protocols only need other-controller pins, so no
				// task is passed.
				GetAttributeFlow(null, attrsList, Errors);
				parameters.AddRange(attrsList);
			}

			int programParamsLength = programParameters.Count + globalParameters.Count;

			// An empty screen task yields null code and no parsed form.
			if (checkIfEmpty && programParamsLength == 0 && taskOptionals.Count == 0)
			{
				internalForm = null;
				return null;
			}

			if (!string.IsNullOrEmpty(optionalCodeText.ToString().Replace("\r\n", "")))
			{
				// Optional code is wrapped in if(false), so it is compiled with the task but never
				// runs.
				programCodeText.Append("\r\nif(false) THEN \r\n" + optionalCodeText + "\r\nEND_IF;");
			}



			SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclCollection declCollection = new SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclCollection();
			SelbeLia.Controllers.Services.CompileService.CompileArchiveService archiveService = new SelbeLia.Controllers.Services.CompileService.CompileArchiveService(_config, taskItem);

			// Object parameters are declared inside the program. Global parameters go into the
			// separate collection emitted after END_PROGRAM.
			_objectParamDeclarationAdder.AddDeclarations(programParameters, addedDeclarations, Errors, new DeclarationContext(false, taskItem));
			_paramDeclarationAdder.AddDeclarations(globalParameters, declCollection, Errors, new DeclarationContext(true, taskItem));

			programCodeText.Append(archiveService.TranslateArchiveCalls(addedDeclarations, programParameters, taskPlace, false, Errors));
			programCodeText.Append(archiveService.TranslateArchiveCalls(declCollection, globalParameters, taskPlace, true, Errors));
			programCodeText.Append(TranslateScaleCalls(programParameters, addedDeclarations));
			programCodeText.Append(TranslateScaleCalls(taskChannels, addedDeclarations));
			programCodeText.Append(archiveService.TranslateArchiveCalls(addedDeclarations, parameters, taskPlace, false, Errors, true));
			if (addedDeclarations.Count > 0)
			{
				string declaration = addedDeclarations.GetDeclarationsText(null);
				// Declarations are inserted last at the very front, so they come before every
				// inserted link text.
				programCodeText.Insert(0, declaration);
			}

			programHeader.Append("\r\n" + programCodeText + ";\r\n");
			programHeader.Append("\r\nEND_PROGRAM\r\n\r\n");
			programHeader.AppendLine(declCollection.GetDeclarationsText(null, true));
			SelbeLia.Scheme.Services.BaseCachedFormService.Check = CheckExecuteType;
			var programResult = SelbeLia.Scheme.Services.BaseCachedFormService.Compile(programHeader.ToString(), out var parser, this, null, true, true, taskPlace);
			foreach (var message in programResult)
			{
				// Messages already present are skipped, so a repeated compile does not duplicate
				// them.
				if (!Errors.Contains(message))
				{
					Errors.Add(message);
				}
			}

			SelbeLia.Scheme.Services.BaseCachedFormService.Check = null;
			if (resolved != null)
			{
				foreach (var item in SelbeLia.Scheme.Services.BaseCachedFormService.Resolved)
				{
					// The first resolution of a key is kept.
					if (!resolved.ContainsKey(item.Key))
					{
						resolved.Add(item.Key, item.Value);
					}
				}
			}

			foreach (var item in SelbeLia.Scheme.Services.BaseCachedFormService.Resolved)
			{
				var cache = item.Value.ItemInstance.GetService<SelbeLia.Scheme.Services.BaseCachedFormService>();
				if (cache != null)
				{
					// Keys containing "FuncWrap" are emitted wrapped. The flag is reset right
					// after reading the text.
					if (item.Key.Contains("FuncWrap"))
					{
						cache.NeedToWrap = true;
					}
					string tempString = cache.STFullText;
					programHeader.Append("\r\n\r\n" + tempString);
					cache.NeedToWrap = false;
				}
			}

			SelbeLia.Scheme.Services.BaseCachedFormService.GenerateIDName = false;

			// The parser state is returned for the later Compile or Translate call.
			internalForm = parser.ParserState;
			return programHeader.ToString();
		}

		private void CheckObjectFeauture(ItemInstance obj)
		{
			string feature = obj.GetPropertyValue<string>(CommonProperties.RequiredFeauture);
			if (!string.IsNullOrEmpty(feature))
			{
				Config.FeaturesManager.AddPLCFeautureBySubtype(feature, 1);
			}
		}

		///<summary>
		/// Находим обращения в мнемосхемах для задачи экрана
		///</summary>
		private void AddScreenReferences(ItemInstance program, POUTaskConfig pouTaskConfig, ExecutePlaces taskPlace)
		{
			if (taskPlace != ExecutePlaces.ScreenTask)
			{
				return;
			}
			// Only the first POUParametersNode directly under the program is used.
			var visualAttrsItem = program?.GetChildElements(SchemeTypes.POUParametersNode, false, 1).FirstOrDefault();
			if (visualAttrsItem == null)
			{
				return;
			}

			AddAttributeReferences(pouTaskConfig, visualAttrsItem.UngroupedChilds.ToList(), Errors);
		}

		private string TranslateScaleCalls(List<ItemInstance> items, SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclCollection addedDeclarations)
		{
			StringBuilder sb = new StringBuilder();
			foreach (var item in items)
			{
				var service = item.GetService<CompileScaleUsageService>();
				// An item without a scale service adds only a line break.
				sb.AppendLine(service?.GenerateCode(_config, Errors, addedDeclarations));
			}

			return sb.ToString();
		}

		private static List<ItemInstance> GetChannels(POUConfigCreatorHlp.ObjectProgramList pairObjectProgramms)
		{
			List<ItemInstance> list = new List<ItemInstance>();
			// Only items whose type is exactly Protocol give channels. Derived types are not
			// matched by this comparison.
			if (pairObjectProgramms.ObjectItem.ItemType != SelbeLiaTypes.Protocol)
			{
				return list;
			}

			var module = pairObjectProgramms.ObjectItem;
			list.AddRange(module.GetChildElements(SelbeLiaTypes.Channel, false, 0));
			return list;
		}

		///<summary>
		/// Формирует текст программ для задачи
		///</summary>
		private StringBuilder CompileCodeSection(List<POUConfigCreatorHlp.ObjectProgramList> progs, POUTaskConfig pouTaskConfig,
			SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclCollection addedDeclarations)
		{
			var codeText = new StringBuilder();
			foreach (var pairObjectProgramms in progs)
			{
				foreach (var prog in pairObjectProgramms.Programs)
				{
					// Programs without a compile service still get registered with the task.
					var compiler = prog.GetService<CompileBaseUsageService>();
					if (compiler != null)
					{
						codeText.Append(compiler.GenerateCode(_config, Errors, addedDeclarations));
						compiler.AddPouDeclaration(addedDeclarations, Errors, new DeclarationContext(false, pouTaskConfig.TaskItem));
					}
					_config.AddItemToTaskConfig(prog, pouTaskConfig);
				}
			}
			return codeText;
		}



		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		public void NotifyPropertyChanged(string name)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(name));
		}



		public virtual CompileError GetCompileError(ParserError error)
		{
			return CompilePOUHlp.GetCompileError(error, ItemInstance);
		}

		public object Resolve(object namespaceID, string pou, bool isNamespace, out object pouID)
		{
			// Resolves POU names relative to this controller. FindGlobal does the same with no
			// namespace.
			return SelbeLia.Scheme.Services.BaseCachedFormService.ResolveForm(namespaceID, ref pou, ItemInstance, this, Errors, out pouID, false);
		}

		public object FindGlobal(string name, out object pouID)
		{
			return SelbeLia.Scheme.Services.BaseCachedFormService.ResolveForm(null, ref name, ItemInstance, this, Errors, out pouID, false);
		}

		public List<string> GetCurrentNameSpace()
		{
			return CompilePOUHlp.GetCurrentNameSpace(ItemInstance);
		}
		#endregion

		public void Dispose()
		{
			// Only the current configuration is disposed here.
			_config?.Dispose();
		}
		/// <summary>
		/// Set as the compile check hook in GetSTCode. Its body is empty, so it adds no checks.
		/// </summary>
		static void CheckExecuteType(ItemInstance inst, ItemInstance parent, ErrorCollection errors, ParserInternalForm internalForm)
		{
		}
	}
}
