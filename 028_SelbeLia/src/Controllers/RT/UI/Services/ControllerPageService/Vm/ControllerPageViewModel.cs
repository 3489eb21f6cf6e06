/*
 * Builds the data behind a controller page: a two-row table comparing the version and last-change
 * date held in the project with those stored in the current controller configuration, and a table
 * of feature options and parameters showing the project's value beside the values reported by the
 * main and reserve drivers. The constructor creates every row with blank cells and then fills
 * them. Later refreshes only find existing rows by name and overwrite their cells, so the set and
 * order of rows are fixed at construction. TabLoaded and TabUnloaded attach and detach the project
 * events that trigger those refreshes. ExportProject builds and saves the configuration, then zips
 * its folder to a file the user picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Forms;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using SelbeLia.Controllers.Services.ConfigurationService;
using System.ComponentModel;
using Controllers.RT;
using AlvaVio.Library.Extensions;
using ICSharpCode.SharpZipLib.Zip;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using Controllers.RT.ControllerFeatures;
using AlvaVio.Framework.Core.Services.Project;

namespace SelbeLia.Controllers.RT.UI.Services.ControllerPageService.Vm
{
    /// <summary>
    /// Exposes its tables as plain lists, so a refresh changes the Option and ConfigInfo objects in
    /// place rather than replacing the lists.
    /// </summary>
    public class ControllerPageViewModel : INotifyPropertyChanged
    {
        private ControllerConfigurationService _controllerConfigurationService;
        private ControllerManagerService _controllerManagerService;

        private ProjectInstance _projectInstance;

        /// <summary>
        /// The controller item this page belongs to; project events for other items are ignored by
        /// comparing FullRefName against it.
        /// </summary>
        private ItemInstance _hostItem;

        /// <summary>
        /// Holds both option rows and parameter rows, told apart by Category. Rows are matched by
        /// their description text, so two enum members with the same description would both update
        /// the first matching row.
        /// </summary>
        public List<Option> OptionsTable { get; private set; }  


        public List<ConfigInfo> ConfigInfoTable { get; private set; }

        /// <summary>
        /// Stores the services before filling anything, because all three fill steps read these
        /// fields. The blank rows must exist before SetSmallTableRows and SetBigTableRows run,
        /// since those only update rows they can find.
        /// </summary>
        private void SetTables(ControllerConfigurationService controllerConfigurationService, ControllerManagerService controllerManagerService, ProjectInstance projectInstance, ItemInstance hostItem)
        {
            _projectInstance = projectInstance;
            _controllerConfigurationService = controllerConfigurationService;
            _controllerManagerService = controllerManagerService;
            _hostItem = hostItem;

            InitTablesRows();
            SetSmallTableRows();
            SetBigTableRows();
        }

        /// <summary>
        /// Creates the placeholder rows. Every later update is a lookup by name, so any option or
        /// parameter not added here never appears in the table.
        /// </summary>
        private void InitTablesRows()
        {
            var projectVersion = _projectInstance.StoreProjectService.GetOrCreateProjectInfo().ProjectVersion;
            var projectInfo = _projectInstance.StoreProjectService.GetOrCreateProjectInfo();
            // ProjectChange must hold a value, because .Value throws InvalidOperationException
            // when it is null. The date is written in round-trip "o" form and then parsed back by
            // FormatDate into display text.
            var projectDate = FormatDate(projectInfo.ProjectChange.Value.ToString("o", System.Globalization.CultureInfo.InvariantCulture));

            ConfigInfoTable = new List<ConfigInfo>();
            AddConfigInfo("Номер версии", string.Empty, projectVersion);
            AddConfigInfo("Дата последнего изменения", string.Empty, projectDate);

            // AddConfigInfo has already created these rows, so these lookups always find them and
            // write the same values again.
            AddToConfigInfo("Номер версии", configInfo =>
            {
                configInfo.Config = string.Empty;
                configInfo.Project = projectVersion;
            });
            AddToConfigInfo("Дата последнего изменения", configInfo =>
            {
                configInfo.Config = string.Empty;
                configInfo.Project = projectDate;
            });

            OptionsTable = new List<Option>();
            // Options and parameters start with empty project and driver cells. SetBigTableRows
            // fills them later only when a current configuration exists.
            AddOption(FeatureOptions.ARCHIVE_STATUS, string.Empty, string.Empty, string.Empty);
            AddOption(FeatureOptions.SERVICE_DATA_EXCHANGE, string.Empty, string.Empty, string.Empty);
            AddOption(FeatureOptions.GROUPS_OF_SIGNALS, string.Empty, string.Empty, string.Empty);
            AddOption(FeatureOptions.MULTIPLICITY, string.Empty, string.Empty, string.Empty);

            AddParameter(FeatureParameters.OPCAE_ON_PERIOD, string.Empty, string.Empty, string.Empty);
            AddParameter(FeatureParameters.OPCAE_OFF_PERIOD, string.Empty, string.Empty, string.Empty);
            AddParameter(FeatureParameters.OPCAE_SERVER_START_FLAG, string.Empty, string.Empty, string.Empty);
            AddParameter(FeatureParameters.OPCAE_SERVER_STOP_FLAG, string.Empty, string.Empty, string.Empty);
            AddParameter(FeatureParameters.INDEX_STATUS, string.Empty, string.Empty, string.Empty);
            AddParameter(FeatureParameters.QUALITY_ON_GOOD, string.Empty, string.Empty, string.Empty);
            AddParameter(FeatureParameters.QUALITY_ON_NORMAL, string.Empty, string.Empty, string.Empty);
            AddParameter(FeatureParameters.IS_ERROR_DEVICE, string.Empty, string.Empty, string.Empty);
            AddParameter(FeatureParameters.EMERGENCY_QUALITY, string.Empty, string.Empty, string.Empty);
            AddParameter(FeatureParameters.DISABLED_QUALITY, string.Empty, string.Empty, string.Empty);
            AddParameter(FeatureParameters.SERVICE_REQUEST, string.Empty, string.Empty, string.Empty);
            AddParameter(FeatureParameters.BACKGROUND_REQUEST, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// Runs the action on the row with this exact name and does nothing when there is no such
        /// row; unlike AddConfigInfo it never adds a row.
        /// </summary>
        private void AddToConfigInfo(string name, Action<ConfigInfo> doWithConfigInfo)
        {
            var confInfo = ConfigInfoTable.FirstOrDefault(x => x.Name == name);

            if(confInfo == null)
            {
                return;
            }

            doWithConfigInfo(confInfo);
        }

        /// <summary>
        /// Finds or adds a row by name, then overwrites both cells, so calling it twice with one
        /// name leaves a single row holding the latest values.
        /// </summary>
        private void AddConfigInfo(string name, string configCell, string projectCell)
        {
            var configInfoRow = ConfigInfoTable.FirstOrDefault(x => x.Name == name);

            if (configInfoRow == null)
            {
                ConfigInfoTable.Add(configInfoRow = new ConfigInfo(name, string.Empty, string.Empty));
            }

            configInfoRow.Config = configCell;
            configInfoRow.Project = projectCell;
        }       

        /// <summary>
        /// Used only to create rows. The overload that takes the features manager updates an
        /// existing row instead.
        /// </summary>
        private void AddOption(FeatureOptions name, string projectValue, string mainDriverValue, string reservDriverValue)
        {
            OptionsTable.Add(new Option(GetDescription(name), projectValue, mainDriverValue, reservDriverValue, "Опции"));
        }

        private void AddParameter(FeatureParameters name, string projectValue, string mainDriverValue, string reservDriverValue)
        {
            OptionsTable.Add(new Option(GetDescription(name), projectValue, mainDriverValue, reservDriverValue, "Параметры"));
        }

        /// <summary>
        /// Reads the DescriptionAttribute on the enum member by reflection. Each member passed here
        /// must carry one, because attributes[0] throws IndexOutOfRangeException when the array is
        /// empty.
        /// </summary>
        private string GetDescription(FeatureOptions enumValue)
        {
            Type type = typeof(FeatureOptions);
            MemberInfo[] memInfo = type.GetMember(enumValue.ToString());
            object[] attributes = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
            string description = ((DescriptionAttribute)attributes[0]).Description;
            return description;
        }

        private string GetDescription(FeatureParameters enumValue)
        {
            Type type = typeof(FeatureParameters);
            MemberInfo[] memInfo = type.GetMember(enumValue.ToString());
            object[] attributes = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
            string description = ((DescriptionAttribute)attributes[0]).Description;
            return description;
        }

        /// <summary>
        /// Refreshes the version and date rows. The configuration side comes from the current
        /// config's ExtraBlockProps, and both Config cells stay blank when there is no current
        /// config.
        /// </summary>
        private void SetSmallTableRows()
        {
            var config = _controllerConfigurationService.CurrentConfig;
            // The "as" cast plus the null-conditional read gives an empty version when the config
            // is missing or is not a ControllerConfig.
            var configVersion = (config as global::Controllers.Configuration.ControllerConfig)?.ExtraBlockProps.GetProperty<string>(global::Controllers.Configuration.ExtraBlockConfig.ExtraBlockProps.PropertyIDs.ProjectVersion) ?? "";
            var projectVersion = _projectInstance.StoreProjectService.GetOrCreateProjectInfo().ProjectVersion;
            var configDate = config != null ? FormatDate((config as global::Controllers.Configuration.ControllerConfig).ExtraBlockProps.GetProperty<string>(global::Controllers.Configuration.ExtraBlockConfig.ExtraBlockProps.PropertyIDs.ProjectChange)) : "";
            var projectInfo = _projectInstance.StoreProjectService.GetOrCreateProjectInfo();
            var projectDate = FormatDate(projectInfo.ProjectChange.Value.ToString("o", System.Globalization.CultureInfo.InvariantCulture));

            AddToConfigInfo("Номер версии", congigInfo =>
            {
                                
                congigInfo.Config = configVersion;
                congigInfo.Project = projectVersion;
            });
            AddToConfigInfo("Дата последнего изменения", configInfo =>
            {
                configInfo.Config = configDate;
                configInfo.Project = projectDate;
            });

        }

        /// <summary>
        /// Fills the option and parameter rows from three sources: the features used by the current
        /// config, and the feature data of each redundant driver. When there is no current config
        /// the method returns, and the rows keep their previous values.
        /// </summary>
        private void SetBigTableRows()
        {
            if (_controllerConfigurationService?.CurrentConfig == null)
                return;

            // With no session, or a driver without state, the driver's features data is null, and
            // the option and parameter overloads then leave that driver's column blank.
            var mainDriver = _controllerManagerService.Session?.RedundancyManager.MainDriver;
            var reservDriver = _controllerManagerService.Session?.RedundancyManager.ReservDriver;
            var controllerFeaturesManager = _controllerConfigurationService?.CurrentConfig?.FeaturesManager;
            var mainDriverFeaturesData = mainDriver?.State?.FeaturesData;
            var reservDriverFeaturesData = reservDriver?.State?.FeaturesData;

            var config = _controllerConfigurationService.CurrentConfig;
            var projectName = _projectInstance.Name;

            
            AddOption(FeatureOptions.ARCHIVE_STATUS, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            AddOption(FeatureOptions.SERVICE_DATA_EXCHANGE, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            AddOption(FeatureOptions.GROUPS_OF_SIGNALS, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            AddOption(FeatureOptions.MULTIPLICITY, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);

            AddParameter(FeatureParameters.OPCAE_ON_PERIOD, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            AddParameter(FeatureParameters.OPCAE_OFF_PERIOD, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            AddParameter(FeatureParameters.OPCAE_SERVER_START_FLAG, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            AddParameter(FeatureParameters.OPCAE_SERVER_STOP_FLAG, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            AddParameter(FeatureParameters.INDEX_STATUS, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            AddParameter(FeatureParameters.QUALITY_ON_GOOD, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            AddParameter(FeatureParameters.QUALITY_ON_NORMAL, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            // REQUEST_SPAN and PARITY_TEST were not added in InitTablesRows, so unless their
            // descriptions match an existing row's name, the lookup finds nothing and these calls
            // change nothing.
            AddParameter(FeatureParameters.REQUEST_SPAN, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            AddParameter(FeatureParameters.IS_ERROR_DEVICE, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            AddParameter(FeatureParameters.EMERGENCY_QUALITY, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            AddParameter(FeatureParameters.DISABLED_QUALITY, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            AddParameter(FeatureParameters.PARITY_TEST, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            AddParameter(FeatureParameters.SERVICE_REQUEST, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
            AddParameter(FeatureParameters.BACKGROUND_REQUEST, controllerFeaturesManager, mainDriverFeaturesData, reservDriverFeaturesData);
        }

        /// <summary>
        /// Returns an empty string for any text DateTime.TryParse rejects, including an empty
        /// config date. That keeps a blank cell rather than an exception.
        /// </summary>
        private string FormatDate(string input)
        {
            var success = DateTime.TryParse(input, out var date);

            if (!success)
                return string.Empty;

            var formatted = date.ToDateTimeStringWithMilliseconds();

            return formatted;
        }
       

        /// <summary>
        /// Compares one flag across the project and both drivers and writes "True" or "False" into
        /// the row. Suppose UsedFeatures is ARCHIVE_STATUS | MULTIPLICITY and the main driver's
        /// availableFeatures has only MULTIPLICITY set. The ARCHIVE_STATUS row then shows "True"
        /// for the project, "False" for the main driver, and "" for a reserve driver with no data.
        /// </summary>
        private void AddOption(FeatureOptions optionValue, ControllerFeaturesManager controllerFeaturesManager, ControllerFeaturesData mainDriverFeaturesData, ControllerFeaturesData reservDriverFeaturesData)
        {
            var projectHasOption = false;

            // HasFlag is true only when every bit of optionValue is set in UsedFeatures.
            if(controllerFeaturesManager.UsedFeatures.HasFlag(optionValue))
            {
                projectHasOption = true;
            }

            bool? mainDriverHasOption = null;
            if(mainDriverFeaturesData != null)
            {
                // The driver reports its features as a raw value; casting it to FeatureOptions
                // lets the same flag test be used as for the project.
                if (((FeatureOptions)mainDriverFeaturesData.availableFeatures).HasFlag(optionValue))
                {
                    mainDriverHasOption = true;
                }
                else
                    mainDriverHasOption = false;
            }

            bool? reservDriverHasOption = null;
            if(reservDriverFeaturesData != null)
            {
                if (((FeatureOptions)reservDriverFeaturesData.availableFeatures).HasFlag(optionValue))
                {
                    reservDriverHasOption = true;
                }
                else
                    reservDriverHasOption = false;
            }

            var optionName = GetDescription(optionValue);
            var row = OptionsTable.FirstOrDefault(x => x.OptionName == optionName);

            if(row == null)
            {
                return;
            }

            row.ProjectValue = projectHasOption.ToString();
            // The cell is left empty, not "False", when the driver has no data, so "no
            // information" stays distinct from "feature absent".
            row.MainDriverValue = mainDriverFeaturesData == null? "" : mainDriverHasOption.ToString();
            row.ReservDriverValue = reservDriverFeaturesData == null ? "" : reservDriverHasOption.ToString();
            row.Category = "Опции";
        }

        /// <summary>
        /// For a parameter the row shows values rather than booleans. The project cell shows the
        /// integer from UsedParameters, or "" when the config does not use the parameter. Each
        /// driver cell shows that driver's values joined with commas, or "" when the driver has no
        /// features data.
        /// </summary>
        private void AddParameter(FeatureParameters parameterValue, ControllerFeaturesManager controllerFeaturesManager, ControllerFeaturesData mainDriverFeaturesData, ControllerFeaturesData reservDriverFeaturesData)
        {
            var projectHasParameter = false;
            int? projectValue = null;
            if (controllerFeaturesManager.UsedParameters.ContainsKey(parameterValue))
            {
                projectHasParameter = true;
                projectValue = controllerFeaturesManager.UsedParameters[parameterValue];
            }

            bool? mainDriverHasParameter = null;
            string mainDriverValue = string.Empty;
            if (mainDriverFeaturesData != null)
            {
                mainDriverHasParameter = false;
                if (mainDriverFeaturesData?.ParametersMap?.FirstOrDefault(x => x.Key == parameterValue) != null)
                {
                    mainDriverHasParameter = true;
                    // Several values for one parameter become a single cell, for example values 1
                    // and 5 become "1,5".
                    mainDriverValue = string.Join(",", mainDriverFeaturesData.ParametersMap[parameterValue]);
                }
            }
                

            bool? reservDriverHasParameter = null;
            string reservDriverValue = string.Empty;
            if (reservDriverFeaturesData != null)
            {
                reservDriverHasParameter = false;
                if (reservDriverFeaturesData?.ParametersMap?.FirstOrDefault(x => x.Key == parameterValue) != null)
                {
                    reservDriverHasParameter = true;
                    reservDriverValue = string.Join(",", reservDriverFeaturesData.ParametersMap[parameterValue]);
                }
            }


            var parameterName = GetDescription(parameterValue);
            var row = OptionsTable.FirstOrDefault(x => x.OptionName == parameterName);

            if (row == null)
            {
                return;
            }

            // The computed has-parameter flags are not written; only the values are shown.
            row.ProjectValue = projectValue?.ToString() ?? "";
            row.MainDriverValue = mainDriverValue;
            row.ReservDriverValue = reservDriverValue;
            row.Category = "Параметры";
         
        }

        /// <summary>
        /// Starting the event with an empty handler means invoking it never finds a null delegate,
        /// even with no subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
        /// <summary>
        /// Guards against subscribing twice. Repeated TabLoaded calls would otherwise attach the
        /// handlers again and refresh the tables once per subscription.
        /// </summary>
        private bool _tabLoaded;

        /// <summary>
        /// Keeps configService under a second field for export and runs the full table fill at
        /// once, so the tables are ready before any view binds to them.
        /// </summary>
        public ControllerPageViewModel(ControllerConfigurationService configService, ControllerManagerService controllerManagerService, ProjectInstance projectInstance, ItemInstance hostItem)
        {
            _configService = configService;
            SetTables(configService, controllerManagerService, projectInstance, hostItem);
        }


        /// <summary>
        /// Call when the page is shown, and pair it with TabUnloaded. While subscribed, the project
        /// holds references to this view model through the handlers.
        /// </summary>
        public void TabLoaded()
        {
            if (_tabLoaded)
                return;

            _projectInstance.ProjectEvent += _projectInstance_ProjectEvent;
            _projectInstance.ActionManager.CollectionChanged += ActionManager_CollectionChanged;

            _tabLoaded = true;
        }

        public void TabUnloaded()
        {
            if (!_tabLoaded)
                return;

            _projectInstance.ProjectEvent -= _projectInstance_ProjectEvent;
            _projectInstance.ActionManager.CollectionChanged -= ActionManager_CollectionChanged;

            _tabLoaded = false;
        }

        /// <summary>
        /// Any change in the project's action list rebuilds the feature rows first and then the
        /// version and date rows. The second call still runs when the first returns early for lack
        /// of a config.
        /// </summary>
        private void ActionManager_CollectionChanged(object sender, EventArgs e)
        {
            SetBigTableRows();
            SetSmallTableRows();
        }

        private void _projectInstance_ProjectEvent(InstanceBase sender, NotifyProjectEventEventArgs e)
        {
            // Only a newly created configuration can change the values these tables compare, so
            // every other project action is ignored.
            if (e.Action != NotifyProjectAction.ConfigCreated)
                return;

            // Only a configuration built for this page's own controller item (its version, date
            // and used features) refreshes the tables.
            if (e.Item.FullRefName != _hostItem.FullRefName)
                return;

            SetBigTableRows();
            SetSmallTableRows();
        }




        /// <summary>
        /// The same service instance that SetTables stores in _controllerConfigurationService; the
        /// export methods read it under this name.
        /// </summary>
        private SelbeLia.Controllers.Services.ConfigurationService.ControllerConfigurationService _configService;

        /// <summary>
        /// Creates the configuration inside a one-step long operation, saves it, and then offers a
        /// zip file name. If creation reports failure it returns silently. Cancelling the dialog
        /// leaves the saved configuration in place but writes no archive.
        /// </summary>
        public void ExportProject()
        {
            try
            {
                var uiService = AlvaVio.Framework.Core.Services.System.SystemServices.Instance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
                using (var op = uiService.CreateLongOperation("Configuration", 1))
                {
                    bool isCreated = _configService.CreateConfig(op);
                    if (!isCreated)
                        return;

                    _configService.SaveControllerConfig();
                    var fileName = CreateNameOnTime();
                    var sfd = new SaveFileDialog();
                    sfd.FileName = fileName + ".zip";
                    sfd.Filter = "Zip файлы (*.zip)|*.zip|Все файлы (*.*)|*.*";
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        FastZip fz = new FastZip();
                        // Zips the configuration folder recursively with no file filter. The
                        // directory filter includes directories matching cfg and htdocs. Any
                        // exception from creating, saving or zipping reaches the catch below and
                        // is shown to the user.
                        fz.CreateZip(sfd.FileName, _configService.FolderPath, true, null, "+cfg;+htdocs");
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is shown; the exception is not rethrown, so the
                // caller never learns that the export failed.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Экспорт", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds the file name from project name, item display name and local time, with each time
        /// part padded to two digits. For month 3, day 5 at 9:07:04 the time part reads "-03-05
        /// 09_07_04". Underscores replace colons there because colons are not allowed in Windows
        /// file names.
        /// </summary>
        private string CreateNameOnTime()
        {
            var time = DateTime.Now;
            return $"{_configService.ItemInstance.ProjectInstance.Name}_{_configService.ItemInstance.DisplayName}_{time.Year}-{AddingZeroBeforeIfNeed(time.Month)}-{AddingZeroBeforeIfNeed(time.Day)} {AddingZeroBeforeIfNeed(time.Hour)}_{AddingZeroBeforeIfNeed(time.Minute)}_{AddingZeroBeforeIfNeed(time.Second)}";
        }

        /// <summary>
        /// Pads single-digit values with a leading zero, so 7 becomes "07" and 12 stays "12".
        /// </summary>
        private static string AddingZeroBeforeIfNeed(int time)
        {
            if (time < 10)
            {
                return $"0{time}";
            }
            else
                return time.ToString();
        }

        private void RaisePropertyChanged(string name)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// One row of the options and parameters table. Every string property except Category raises
    /// PropertyChanged when set, so a bound grid shows in-place updates from the view model. A
    /// change to Category is not announced.
    /// </summary>
    public class Option : INotifyPropertyChanged
    {
        private string _OptionName;
        public string OptionName
        {
            get { return _OptionName; }
            set
            {
                _OptionName = value;
                RaisePropertyChanged("OptionName");
            }
        }

        private string _ProjectValue;
        public string ProjectValue
        {
            get { return _ProjectValue; }
            set
            {
                _ProjectValue = value;
                RaisePropertyChanged("ProjectValue");
            }
        }

        private string _MainDriverValue;
        public string MainDriverValue
        {
            get { return _MainDriverValue; }
            set
            {
                _MainDriverValue = value;
                RaisePropertyChanged("MainDriverValue");
            }
        }

        private string _ReservDriverValue;
        public string ReservDriverValue
        {
            get { return _ReservDriverValue; }
            set
            {
                _ReservDriverValue = value;
                RaisePropertyChanged("ReservDriverValue");
            }
        }

        public string Category { get; set; }

        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public void RaisePropertyChanged(string name)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Assigning through the properties raises PropertyChanged for each cell, which only
        /// reaches the empty default handler because nothing can be subscribed yet.
        /// </summary>
        public Option(string name, string projectValue, string mainDriverValue, string reservDriverValue, string category)
        {
            OptionName = name;
            ProjectValue = projectValue;
            MainDriverValue = mainDriverValue;
            ReservDriverValue = reservDriverValue;
            Category = category;
        }
    }
}
