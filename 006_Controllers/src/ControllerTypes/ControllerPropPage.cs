/*
 * A property page for one controller node, or for a main and reserve pair when redundancy is on.
 * It shows the nodes' state and lets the user queue load and revert commands through a
 * RedundancyManager that a callback supplies. The constructor builds the controls, then InitPage
 * loads the icons, caches the drivers, hides controls for features the instance does not store,
 * and starts a one-second timer. Each tick copies driver state into the icons, labels and toggles,
 * and recomputes which buttons are enabled. Clicks queue commands, passing restart flags taken
 * from two check boxes, which are then cleared. Whenever the callback yields no manager, the page
 * calls the disable callback and the handler does nothing.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AlvaVio.Library.Gui;
using SelbeLia.Common.PropPage;
using Controllers.RT;
using Controllers.RT.Commands;
using AlvaVio.OPC;

namespace Controllers.ControllerTypes
{
    /// <summary>
    /// The COM attributes and the PropPage attribute, with its caption and option string, let a
    /// host create this control as a property page.
    /// </summary>
    [Guid("D243E2D5-9EFB-49eb-BD55-73292BEE0943")]
    [ComVisible(true)]
    [PropPage("Управление", "NoDesign Local YesSave")]

    public class ControllerPropPage : UserControl
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set to 1000 ms in InitializeComponent. It is started only by InitPage when a manager
        /// exists, and it is stopped by a tick that finds no manager and by Dispose.
        /// </summary>
        private System.Windows.Forms.Timer _timer;

        /// <summary>
        /// Cached from Manager.MainDriver in InitPage and used by the main-node toggle handlers and
        /// by UpdateMainState.
        /// </summary>
        private ControllerDriver _mainDriver;
        /// <summary>
        /// Assigned only when Manager.UseRedundancy is true, so it stays null on single-node
        /// setups, where the reserve group is never shown.
        /// </summary>
        private ControllerDriver _reservDriver;
        private IControllerPageServiceInfo _controllerPageServiceInfo;

        /// <summary>
        /// Called whenever the manager lookup returns null, so the host can disable the page.
        /// </summary>
        private Action _disablePage;
        /// <summary>
        /// Invoked again on every Manager access, so the manager can vanish between two calls in
        /// the same handler.
        /// </summary>
        private Func<RedundancyManager> _getManager;

        /// <summary>
        /// The three icons are loaded from embedded resources in InitPage and remain null if no
        /// manager exists at construction.
        /// </summary>
        private Icon _currentController;
        private Icon _notConnectd;
        private Icon _notCurrentController;

        /// <summary>
        /// True only while UpdateControllerState writes driver state into check boxes. The
        /// CheckedChanged handlers test it so that a refresh is not sent back to the driver as a
        /// user command.
        /// </summary>
        private bool _programChanging;

        /// <summary>
        /// After the user flips a toggle, refreshes leave it alone for this long, so stale driver
        /// state does not undo the click before the driver reports the new value.
        /// </summary>
        private TimeSpan _redundantStateAfterChangeTimeout;
        /// <summary>
        /// The UTC times of the last change of each toggle start at DateTime.MinValue, so the first
        /// refresh always applies driver state.
        /// </summary>
        private DateTime _reservManualLastChanged;
        private DateTime _mainManualLastChanged;
        private DateTime _programMainFailureLastChanged;
        private DateTime _programReservFailureLastChanged;
        private DateTime _mainIgnoreFailureLastChanged;
        private Panel panel1;
        private TextBox textBoxConfChanges;
        private GroupBox groupBoxScan;
        private RadioButton radioScanReserv;
        private RadioButton radioScanMain;
        private RadioButton radioScanCurrent;
        private GroupBox groupBoxLoadActions;
        private CheckBox _deleteControllerSettings;
        private CheckBox _disableHotRestart;
        private GroupBox groupBoxSyncTime;
        private TextBox textBoxTimeDiff;
        private Label label1;
        private Button buttonSetTime;
        private Button buttonResetCofig;
        private Button _loadProgram;
        private Button _resetConfig;
        private GroupBox _reserv;
        private Button _revertProgramReserv;
        private Button _revertConfigReserv;
        private GroupBox _main;
        private Button _revertProgramMain;
        private Button _revertConfigMain;
        private CheckBox _programMainFailure;
        private PictureBox _mainPicture;
        private TextBox textBoxConnectionError;
        private Button _loadProgramMain;
        private Button _loadProgramReserv;
        private CheckBox _reservManual;
        private Label _reservFailure;
        private Label labelProgramReserv;
        private Label labelConfigReserv;
        private Label _reservHasError;
        private PictureBox _reservPicture;
        private Label labelProgramMain;
        private Label labelConfigMain;
        private Label _mainHasError;
        private Label _mainFailure;
        private Button _loadValuesMain;
        private Button loadValues;
        private Button _loadValuesReserv;
        private Label labelValuesReserv;
        private Label labelValuesMain;
        private Button _loadArchiveSettings;
        private Button _loadArchiveSettingsReserv;
        private Label _labelArchiveSettingsReserv;
        private Button _loadArchiveSettingsMain;
        private Label _labelArchiveSettingsMain;
        private DateTime _reservIgnoreFailureLastChanged;
        private CheckBox checkBoxReservDisableSync;
        private CheckBox checkBoxReservIgnore;
        private CheckBox _programReservFailure;
        private CheckBox _mainManual;
        private CheckBox checkBoxMainDisableSync;
        private CheckBox checkBoxMainIgnore;
        private Button _resetConfigReserv;
        private Button _resetConfigMain;


        /// <summary>
        /// Each read calls the callback afresh. On null it calls the disable callback and returns
        /// null, so callers must still test the result.
        /// </summary>
        private RedundancyManager Manager
        {
            get
            {
                RedundancyManager manager = _getManager?.Invoke();
                if (manager == null)
                    _disablePage?.Invoke();
                return manager;
            }
        }

        /// <summary>
        /// InitializeComponent must run before InitPage, because InitPage reads and changes the
        /// controls it creates.
        /// </summary>
        public ControllerPropPage(System.Func<RedundancyManager> getManager, IControllerPageServiceInfo controllerPageServiceInfo, System.Action disablePage)
        {
            _disablePage = disablePage;
            _getManager = getManager;
            _controllerPageServiceInfo = controllerPageServiceInfo;
            // 10 000 ms, so a toggle stays as the user set it for 10 seconds before refresh may
            // overwrite it.
            _redundantStateAfterChangeTimeout = TimeSpan.FromMilliseconds(10000);

            InitializeComponent();

            InitPage();
        }

        /// <summary>
        /// The timer is stopped before the components container is disposed, so no further tick
        /// touches controls that are being torn down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Stop();

                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designed code

        /// <summary>
        /// Lays out the controls and wires the events. The reserve group, the scan group, the
        /// config-changes box and the form-config button start hidden; InitPage shows only the
        /// first two, when redundancy is on. All three scan radio buttons share
        /// radioScanCurrent_CheckedChanged.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this._timer = new System.Windows.Forms.Timer(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.textBoxConnectionError = new System.Windows.Forms.TextBox();
            this.groupBoxLoadActions = new System.Windows.Forms.GroupBox();
            this._deleteControllerSettings = new System.Windows.Forms.CheckBox();
            this._disableHotRestart = new System.Windows.Forms.CheckBox();
            this.groupBoxSyncTime = new System.Windows.Forms.GroupBox();
            this.textBoxTimeDiff = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonSetTime = new System.Windows.Forms.Button();
            this.textBoxConfChanges = new System.Windows.Forms.TextBox();
            this.groupBoxScan = new System.Windows.Forms.GroupBox();
            this.radioScanReserv = new System.Windows.Forms.RadioButton();
            this.radioScanMain = new System.Windows.Forms.RadioButton();
            this.radioScanCurrent = new System.Windows.Forms.RadioButton();
            this.buttonResetCofig = new System.Windows.Forms.Button();
            this._loadArchiveSettings = new System.Windows.Forms.Button();
            this.loadValues = new System.Windows.Forms.Button();
            this._loadProgram = new System.Windows.Forms.Button();
            this._resetConfig = new System.Windows.Forms.Button();
            this._reserv = new System.Windows.Forms.GroupBox();
            this._revertProgramReserv = new System.Windows.Forms.Button();
            this._loadArchiveSettingsReserv = new System.Windows.Forms.Button();
            this._loadValuesReserv = new System.Windows.Forms.Button();
            this._revertConfigReserv = new System.Windows.Forms.Button();
            this._loadProgramReserv = new System.Windows.Forms.Button();
            this._resetConfigReserv = new System.Windows.Forms.Button();
            this.checkBoxReservDisableSync = new System.Windows.Forms.CheckBox();
            this.checkBoxReservIgnore = new System.Windows.Forms.CheckBox();
            this._programReservFailure = new System.Windows.Forms.CheckBox();
            this._labelArchiveSettingsReserv = new System.Windows.Forms.Label();
            this.labelValuesReserv = new System.Windows.Forms.Label();
            this._reservManual = new System.Windows.Forms.CheckBox();
            this._reservFailure = new System.Windows.Forms.Label();
            this.labelProgramReserv = new System.Windows.Forms.Label();
            this.labelConfigReserv = new System.Windows.Forms.Label();
            this._reservHasError = new System.Windows.Forms.Label();
            this._reservPicture = new System.Windows.Forms.PictureBox();
            this._main = new System.Windows.Forms.GroupBox();
            this._revertProgramMain = new System.Windows.Forms.Button();
            this._loadProgramMain = new System.Windows.Forms.Button();
            this._loadArchiveSettingsMain = new System.Windows.Forms.Button();
            this._loadValuesMain = new System.Windows.Forms.Button();
            this._revertConfigMain = new System.Windows.Forms.Button();
            this._resetConfigMain = new System.Windows.Forms.Button();
            this.checkBoxMainDisableSync = new System.Windows.Forms.CheckBox();
            this.checkBoxMainIgnore = new System.Windows.Forms.CheckBox();
            this._programMainFailure = new System.Windows.Forms.CheckBox();
            this._mainManual = new System.Windows.Forms.CheckBox();
            this._mainPicture = new System.Windows.Forms.PictureBox();
            this._labelArchiveSettingsMain = new System.Windows.Forms.Label();
            this.labelValuesMain = new System.Windows.Forms.Label();
            this.labelProgramMain = new System.Windows.Forms.Label();
            this.labelConfigMain = new System.Windows.Forms.Label();
            this._mainHasError = new System.Windows.Forms.Label();
            this._mainFailure = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.groupBoxLoadActions.SuspendLayout();
            this.groupBoxSyncTime.SuspendLayout();
            this.groupBoxScan.SuspendLayout();
            this._reserv.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._reservPicture)).BeginInit();
            this._main.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._mainPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // _timer
            // 
            this._timer.Interval = 1000;
            this._timer.Tick += new System.EventHandler(this._timer_Tick);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.textBoxConnectionError);
            this.panel1.Controls.Add(this.groupBoxLoadActions);
            this.panel1.Controls.Add(this.groupBoxSyncTime);
            this.panel1.Controls.Add(this.textBoxConfChanges);
            this.panel1.Controls.Add(this.groupBoxScan);
            this.panel1.Controls.Add(this.buttonResetCofig);
            this.panel1.Controls.Add(this._loadArchiveSettings);
            this.panel1.Controls.Add(this.loadValues);
            this.panel1.Controls.Add(this._loadProgram);
            this.panel1.Controls.Add(this._resetConfig);
            this.panel1.Controls.Add(this._reserv);
            this.panel1.Controls.Add(this._main);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(803, 601);
            this.panel1.TabIndex = 2;
            // 
            // textBoxConnectionError
            // 
            this.textBoxConnectionError.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxConnectionError.Location = new System.Drawing.Point(7, 336);
            this.textBoxConnectionError.Multiline = true;
            this.textBoxConnectionError.Name = "textBoxConnectionError";
            this.textBoxConnectionError.ReadOnly = true;
            this.textBoxConnectionError.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxConnectionError.Size = new System.Drawing.Size(789, 257);
            this.textBoxConnectionError.TabIndex = 10;
            // 
            // groupBoxLoadActions
            // 
            this.groupBoxLoadActions.Controls.Add(this._deleteControllerSettings);
            this.groupBoxLoadActions.Controls.Add(this._disableHotRestart);
            this.groupBoxLoadActions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.groupBoxLoadActions.Location = new System.Drawing.Point(12, 235);
            this.groupBoxLoadActions.Name = "groupBoxLoadActions";
            this.groupBoxLoadActions.Size = new System.Drawing.Size(302, 67);
            this.groupBoxLoadActions.TabIndex = 9;
            this.groupBoxLoadActions.TabStop = false;
            this.groupBoxLoadActions.Text = "Действия при загрузке конфигурации или системы";
            // 
            // _deleteControllerSettings
            // 
            this._deleteControllerSettings.AutoSize = true;
            this._deleteControllerSettings.Location = new System.Drawing.Point(6, 40);
            this._deleteControllerSettings.Name = "_deleteControllerSettings";
            this._deleteControllerSettings.Size = new System.Drawing.Size(174, 17);
            this._deleteControllerSettings.TabIndex = 1;
            this._deleteControllerSettings.Text = "Удалить файл настроек узла";
            // 
            // _disableHotRestart
            // 
            this._disableHotRestart.AutoSize = true;
            this._disableHotRestart.Location = new System.Drawing.Point(6, 17);
            this._disableHotRestart.Name = "_disableHotRestart";
            this._disableHotRestart.Size = new System.Drawing.Size(207, 17);
            this._disableHotRestart.TabIndex = 1;
            this._disableHotRestart.Text = "Удалить данные горячего рестарта";
            // 
            // groupBoxSyncTime
            // 
            this.groupBoxSyncTime.Controls.Add(this.textBoxTimeDiff);
            this.groupBoxSyncTime.Controls.Add(this.label1);
            this.groupBoxSyncTime.Controls.Add(this.buttonSetTime);
            this.groupBoxSyncTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.groupBoxSyncTime.Location = new System.Drawing.Point(326, 235);
            this.groupBoxSyncTime.Name = "groupBoxSyncTime";
            this.groupBoxSyncTime.Size = new System.Drawing.Size(254, 43);
            this.groupBoxSyncTime.TabIndex = 8;
            this.groupBoxSyncTime.TabStop = false;
            this.groupBoxSyncTime.Text = "Синхронизация времени";
            // 
            // textBoxTimeDiff
            // 
            this.textBoxTimeDiff.Location = new System.Drawing.Point(86, 16);
            this.textBoxTimeDiff.Name = "textBoxTimeDiff";
            this.textBoxTimeDiff.ReadOnly = true;
            this.textBoxTimeDiff.Size = new System.Drawing.Size(81, 20);
            this.textBoxTimeDiff.TabIndex = 9;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(81, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Расхождение :";
            // 
            // buttonSetTime
            // 
            this.buttonSetTime.Location = new System.Drawing.Point(173, 14);
            this.buttonSetTime.Name = "buttonSetTime";
            this.buttonSetTime.Size = new System.Drawing.Size(75, 23);
            this.buttonSetTime.TabIndex = 0;
            this.buttonSetTime.Text = "Установить";
            this.buttonSetTime.UseVisualStyleBackColor = true;
            this.buttonSetTime.Click += new System.EventHandler(this.buttonSetTime_Click);
            // 
            // textBoxConfChanges
            // 
            this.textBoxConfChanges.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.textBoxConfChanges.Location = new System.Drawing.Point(196, 310);
            this.textBoxConfChanges.Name = "textBoxConfChanges";
            this.textBoxConfChanges.ReadOnly = true;
            this.textBoxConfChanges.Size = new System.Drawing.Size(352, 20);
            this.textBoxConfChanges.TabIndex = 7;
            this.textBoxConfChanges.Text = "Нет изменений";
            this.textBoxConfChanges.Visible = false;
            // 
            // groupBoxScan
            // 
            this.groupBoxScan.Controls.Add(this.radioScanReserv);
            this.groupBoxScan.Controls.Add(this.radioScanMain);
            this.groupBoxScan.Controls.Add(this.radioScanCurrent);
            this.groupBoxScan.Location = new System.Drawing.Point(6, 4);
            this.groupBoxScan.Name = "groupBoxScan";
            this.groupBoxScan.Size = new System.Drawing.Size(135, 107);
            this.groupBoxScan.TabIndex = 6;
            this.groupBoxScan.TabStop = false;
            this.groupBoxScan.Text = "Опрос";
            this.groupBoxScan.Visible = false;
            // 
            // radioScanReserv
            // 
            this.radioScanReserv.AutoSize = true;
            this.radioScanReserv.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.radioScanReserv.Location = new System.Drawing.Point(67, 58);
            this.radioScanReserv.Name = "radioScanReserv";
            this.radioScanReserv.Size = new System.Drawing.Size(31, 17);
            this.radioScanReserv.TabIndex = 0;
            this.radioScanReserv.Text = "2";
            this.radioScanReserv.UseVisualStyleBackColor = true;
            this.radioScanReserv.CheckedChanged += new System.EventHandler(this.radioScanCurrent_CheckedChanged);
            // 
            // radioScanMain
            // 
            this.radioScanMain.AutoSize = true;
            this.radioScanMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.radioScanMain.Location = new System.Drawing.Point(30, 58);
            this.radioScanMain.Name = "radioScanMain";
            this.radioScanMain.Size = new System.Drawing.Size(31, 17);
            this.radioScanMain.TabIndex = 0;
            this.radioScanMain.Text = "1";
            this.radioScanMain.UseVisualStyleBackColor = true;
            this.radioScanMain.CheckedChanged += new System.EventHandler(this.radioScanCurrent_CheckedChanged);
            // 
            // radioScanCurrent
            // 
            this.radioScanCurrent.AutoSize = true;
            this.radioScanCurrent.Checked = true;
            this.radioScanCurrent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.radioScanCurrent.Location = new System.Drawing.Point(30, 37);
            this.radioScanCurrent.Name = "radioScanCurrent";
            this.radioScanCurrent.Size = new System.Drawing.Size(70, 17);
            this.radioScanCurrent.TabIndex = 0;
            this.radioScanCurrent.TabStop = true;
            this.radioScanCurrent.Text = "MASTER";
            this.radioScanCurrent.UseVisualStyleBackColor = true;
            this.radioScanCurrent.CheckedChanged += new System.EventHandler(this.radioScanCurrent_CheckedChanged);
            // 
            // buttonResetCofig
            // 
            this.buttonResetCofig.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.buttonResetCofig.Location = new System.Drawing.Point(7, 308);
            this.buttonResetCofig.Name = "buttonResetCofig";
            this.buttonResetCofig.Size = new System.Drawing.Size(183, 24);
            this.buttonResetCofig.TabIndex = 0;
            this.buttonResetCofig.Text = "Сформировать конфигурацию";
            this.buttonResetCofig.Visible = false;
            this.buttonResetCofig.Click += new System.EventHandler(this.buttonResetCofig_Click);
            // 
            // _loadArchiveSettings
            // 
            this._loadArchiveSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._loadArchiveSettings.Location = new System.Drawing.Point(6, 198);
            this._loadArchiveSettings.Name = "_loadArchiveSettings";
            this._loadArchiveSettings.Size = new System.Drawing.Size(135, 21);
            this._loadArchiveSettings.TabIndex = 0;
            this._loadArchiveSettings.Text = "Настройки архивов";
            this._loadArchiveSettings.Click += new System.EventHandler(this._loadArchiveSettings_Click);
            // 
            // loadValues
            // 
            this.loadValues.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.loadValues.Location = new System.Drawing.Point(7, 171);
            this.loadValues.Name = "loadValues";
            this.loadValues.Size = new System.Drawing.Size(135, 21);
            this.loadValues.TabIndex = 0;
            this.loadValues.Text = "Файл настроек";
            this.loadValues.Click += new System.EventHandler(this.loadValues_Click);
            // 
            // _loadProgram
            // 
            this._loadProgram.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._loadProgram.Location = new System.Drawing.Point(7, 144);
            this._loadProgram.Name = "_loadProgram";
            this._loadProgram.Size = new System.Drawing.Size(115, 21);
            this._loadProgram.TabIndex = 0;
            this._loadProgram.Text = "Система";
            this._loadProgram.Click += new System.EventHandler(this._loadProgram_Click);
            // 
            // _resetConfig
            // 
            this._resetConfig.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._resetConfig.Location = new System.Drawing.Point(7, 117);
            this._resetConfig.Name = "_resetConfig";
            this._resetConfig.Size = new System.Drawing.Size(115, 21);
            this._resetConfig.TabIndex = 0;
            this._resetConfig.Text = "Конфигурация";
            this._resetConfig.Click += new System.EventHandler(this._ResetConfig_Click);
            // 
            // _reserv
            // 
            this._reserv.Controls.Add(this._revertProgramReserv);
            this._reserv.Controls.Add(this._loadArchiveSettingsReserv);
            this._reserv.Controls.Add(this._loadValuesReserv);
            this._reserv.Controls.Add(this._revertConfigReserv);
            this._reserv.Controls.Add(this._loadProgramReserv);
            this._reserv.Controls.Add(this._resetConfigReserv);
            this._reserv.Controls.Add(this.checkBoxReservDisableSync);
            this._reserv.Controls.Add(this.checkBoxReservIgnore);
            this._reserv.Controls.Add(this._programReservFailure);
            this._reserv.Controls.Add(this._labelArchiveSettingsReserv);
            this._reserv.Controls.Add(this.labelValuesReserv);
            this._reserv.Controls.Add(this._reservManual);
            this._reserv.Controls.Add(this._reservFailure);
            this._reserv.Controls.Add(this.labelProgramReserv);
            this._reserv.Controls.Add(this.labelConfigReserv);
            this._reserv.Controls.Add(this._reservHasError);
            this._reserv.Controls.Add(this._reservPicture);
            this._reserv.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._reserv.Location = new System.Drawing.Point(473, 4);
            this._reserv.Name = "_reserv";
            this._reserv.Size = new System.Drawing.Size(320, 225);
            this._reserv.TabIndex = 5;
            this._reserv.TabStop = false;
            this._reserv.Text = "Узел 2";
            this._reserv.Visible = false;
            // 
            // _revertProgramReserv
            // 
            this._revertProgramReserv.Location = new System.Drawing.Point(98, 140);
            this._revertProgramReserv.Name = "_revertProgramReserv";
            this._revertProgramReserv.Size = new System.Drawing.Size(69, 21);
            this._revertProgramReserv.TabIndex = 0;
            this._revertProgramReserv.Text = "Откат";
            this._revertProgramReserv.Click += new System.EventHandler(this._revertProgramReserv_Click);
            // 
            // _loadArchiveSettingsReserv
            // 
            this._loadArchiveSettingsReserv.Location = new System.Drawing.Point(6, 195);
            this._loadArchiveSettingsReserv.Name = "_loadArchiveSettingsReserv";
            this._loadArchiveSettingsReserv.Size = new System.Drawing.Size(86, 21);
            this._loadArchiveSettingsReserv.TabIndex = 0;
            this._loadArchiveSettingsReserv.Text = "Загрузить";
            this._loadArchiveSettingsReserv.Click += new System.EventHandler(this._loadArchiveSettingsReserv_Click);
            // 
            // _loadValuesReserv
            // 
            this._loadValuesReserv.Location = new System.Drawing.Point(6, 167);
            this._loadValuesReserv.Name = "_loadValuesReserv";
            this._loadValuesReserv.Size = new System.Drawing.Size(86, 21);
            this._loadValuesReserv.TabIndex = 0;
            this._loadValuesReserv.Text = "Загрузить";
            this._loadValuesReserv.Click += new System.EventHandler(this._loadValuesReserv_Click);
            // 
            // _revertConfigReserv
            // 
            this._revertConfigReserv.Location = new System.Drawing.Point(98, 113);
            this._revertConfigReserv.Name = "_revertConfigReserv";
            this._revertConfigReserv.Size = new System.Drawing.Size(69, 21);
            this._revertConfigReserv.TabIndex = 0;
            this._revertConfigReserv.Text = "Откат";
            this._revertConfigReserv.Click += new System.EventHandler(this._revertConfigReserv_Click);
            // 
            // _loadProgramReserv
            // 
            this._loadProgramReserv.Location = new System.Drawing.Point(6, 140);
            this._loadProgramReserv.Name = "_loadProgramReserv";
            this._loadProgramReserv.Size = new System.Drawing.Size(86, 21);
            this._loadProgramReserv.TabIndex = 0;
            this._loadProgramReserv.Text = "Загрузить";
            this._loadProgramReserv.Click += new System.EventHandler(this._loadProgramReserv_Click);
            // 
            // _resetConfigReserv
            // 
            this._resetConfigReserv.Location = new System.Drawing.Point(6, 113);
            this._resetConfigReserv.Name = "_resetConfigReserv";
            this._resetConfigReserv.Size = new System.Drawing.Size(86, 21);
            this._resetConfigReserv.TabIndex = 0;
            this._resetConfigReserv.Text = "Загрузить";
            this._resetConfigReserv.Click += new System.EventHandler(this._resetConfigReserv_Click);
            // 
            // checkBoxReservDisableSync
            // 
            this.checkBoxReservDisableSync.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxReservDisableSync.Enabled = false;
            this.checkBoxReservDisableSync.Location = new System.Drawing.Point(170, 64);
            this.checkBoxReservDisableSync.Name = "checkBoxReservDisableSync";
            this.checkBoxReservDisableSync.Size = new System.Drawing.Size(144, 22);
            this.checkBoxReservDisableSync.TabIndex = 9;
            this.checkBoxReservDisableSync.Text = "Запрет синхронизации";
            this.checkBoxReservDisableSync.CheckedChanged += new System.EventHandler(this._programReservFailure_CheckedChanged);
            // 
            // checkBoxReservIgnore
            // 
            this.checkBoxReservIgnore.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxReservIgnore.Location = new System.Drawing.Point(170, 39);
            this.checkBoxReservIgnore.Name = "checkBoxReservIgnore";
            this.checkBoxReservIgnore.Size = new System.Drawing.Size(144, 22);
            this.checkBoxReservIgnore.TabIndex = 9;
            this.checkBoxReservIgnore.Text = "Игнорировать отказ";
            this.checkBoxReservIgnore.CheckedChanged += new System.EventHandler(this.ignoreFailure_CheckedChanged);
            // 
            // _programReservFailure
            // 
            this._programReservFailure.Appearance = System.Windows.Forms.Appearance.Button;
            this._programReservFailure.Enabled = false;
            this._programReservFailure.Location = new System.Drawing.Point(252, 11);
            this._programReservFailure.Name = "_programReservFailure";
            this._programReservFailure.Size = new System.Drawing.Size(60, 22);
            this._programReservFailure.TabIndex = 9;
            this._programReservFailure.Text = "Отказ";
            this._programReservFailure.CheckedChanged += new System.EventHandler(this._programReservFailure_CheckedChanged);
            // 
            // _labelArchiveSettingsReserv
            // 
            this._labelArchiveSettingsReserv.ForeColor = System.Drawing.Color.Red;
            this._labelArchiveSettingsReserv.Location = new System.Drawing.Point(98, 198);
            this._labelArchiveSettingsReserv.Name = "_labelArchiveSettingsReserv";
            this._labelArchiveSettingsReserv.Size = new System.Drawing.Size(94, 16);
            this._labelArchiveSettingsReserv.TabIndex = 3;
            this._labelArchiveSettingsReserv.Text = "Несоответствие";
            this._labelArchiveSettingsReserv.Visible = false;
            this._labelArchiveSettingsReserv.Click += new System.EventHandler(this.label1_Click);
            // 
            // labelValuesReserv
            // 
            this.labelValuesReserv.ForeColor = System.Drawing.Color.Red;
            this.labelValuesReserv.Location = new System.Drawing.Point(98, 171);
            this.labelValuesReserv.Name = "labelValuesReserv";
            this.labelValuesReserv.Size = new System.Drawing.Size(94, 16);
            this.labelValuesReserv.TabIndex = 3;
            this.labelValuesReserv.Text = "Несоответствие";
            this.labelValuesReserv.Visible = false;
            this.labelValuesReserv.Click += new System.EventHandler(this.label1_Click);
            // 
            // _reservManual
            // 
            this._reservManual.Location = new System.Drawing.Point(179, 12);
            this._reservManual.Name = "_reservManual";
            this._reservManual.Size = new System.Drawing.Size(67, 22);
            this._reservManual.TabIndex = 5;
            this._reservManual.Text = "Ручное";
            this._reservManual.CheckedChanged += new System.EventHandler(this._reservManual_CheckedChanged);
            // 
            // _reservFailure
            // 
            this._reservFailure.ForeColor = System.Drawing.Color.Red;
            this._reservFailure.Location = new System.Drawing.Point(73, 58);
            this._reservFailure.Name = "_reservFailure";
            this._reservFailure.Size = new System.Drawing.Size(40, 16);
            this._reservFailure.TabIndex = 4;
            this._reservFailure.Text = "Отказ";
            this._reservFailure.Visible = false;
            // 
            // labelProgramReserv
            // 
            this.labelProgramReserv.ForeColor = System.Drawing.Color.Red;
            this.labelProgramReserv.Location = new System.Drawing.Point(173, 144);
            this.labelProgramReserv.Name = "labelProgramReserv";
            this.labelProgramReserv.Size = new System.Drawing.Size(94, 16);
            this.labelProgramReserv.TabIndex = 3;
            this.labelProgramReserv.Text = "Несоответствие";
            this.labelProgramReserv.Visible = false;
            // 
            // labelConfigReserv
            // 
            this.labelConfigReserv.ForeColor = System.Drawing.Color.Red;
            this.labelConfigReserv.Location = new System.Drawing.Point(173, 117);
            this.labelConfigReserv.Name = "labelConfigReserv";
            this.labelConfigReserv.Size = new System.Drawing.Size(94, 16);
            this.labelConfigReserv.TabIndex = 3;
            this.labelConfigReserv.Text = "Несоответствие";
            this.labelConfigReserv.Visible = false;
            // 
            // _reservHasError
            // 
            this._reservHasError.ForeColor = System.Drawing.Color.Red;
            this._reservHasError.Location = new System.Drawing.Point(73, 42);
            this._reservHasError.Name = "_reservHasError";
            this._reservHasError.Size = new System.Drawing.Size(48, 16);
            this._reservHasError.TabIndex = 3;
            this._reservHasError.Text = "Ошибка";
            this._reservHasError.Visible = false;
            this._reservHasError.Click += new System.EventHandler(this._reservHasError_Click);
            // 
            // _reservPicture
            // 
            this._reservPicture.Location = new System.Drawing.Point(35, 42);
            this._reservPicture.Name = "_reservPicture";
            this._reservPicture.Size = new System.Drawing.Size(32, 32);
            this._reservPicture.TabIndex = 2;
            this._reservPicture.TabStop = false;
            // 
            // _main
            // 
            this._main.Controls.Add(this._revertProgramMain);
            this._main.Controls.Add(this._loadProgramMain);
            this._main.Controls.Add(this._loadArchiveSettingsMain);
            this._main.Controls.Add(this._loadValuesMain);
            this._main.Controls.Add(this._revertConfigMain);
            this._main.Controls.Add(this._resetConfigMain);
            this._main.Controls.Add(this.checkBoxMainDisableSync);
            this._main.Controls.Add(this.checkBoxMainIgnore);
            this._main.Controls.Add(this._programMainFailure);
            this._main.Controls.Add(this._mainManual);
            this._main.Controls.Add(this._mainPicture);
            this._main.Controls.Add(this._labelArchiveSettingsMain);
            this._main.Controls.Add(this.labelValuesMain);
            this._main.Controls.Add(this.labelProgramMain);
            this._main.Controls.Add(this.labelConfigMain);
            this._main.Controls.Add(this._mainHasError);
            this._main.Controls.Add(this._mainFailure);
            this._main.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._main.Location = new System.Drawing.Point(147, 4);
            this._main.Name = "_main";
            this._main.Size = new System.Drawing.Size(320, 225);
            this._main.TabIndex = 4;
            this._main.TabStop = false;
            this._main.Text = "Узел 1";
            // 
            // _revertProgramMain
            // 
            this._revertProgramMain.Location = new System.Drawing.Point(98, 140);
            this._revertProgramMain.Name = "_revertProgramMain";
            this._revertProgramMain.Size = new System.Drawing.Size(69, 21);
            this._revertProgramMain.TabIndex = 0;
            this._revertProgramMain.Text = "Откат";
            this._revertProgramMain.Click += new System.EventHandler(this._revertProgramMain_Click);
            // 
            // _loadProgramMain
            // 
            this._loadProgramMain.Location = new System.Drawing.Point(6, 140);
            this._loadProgramMain.Name = "_loadProgramMain";
            this._loadProgramMain.Size = new System.Drawing.Size(86, 21);
            this._loadProgramMain.TabIndex = 0;
            this._loadProgramMain.Text = "Загрузить";
            this._loadProgramMain.Click += new System.EventHandler(this._loadProgramMain_Click);
            // 
            // _loadArchiveSettingsMain
            // 
            this._loadArchiveSettingsMain.Location = new System.Drawing.Point(6, 195);
            this._loadArchiveSettingsMain.Name = "_loadArchiveSettingsMain";
            this._loadArchiveSettingsMain.Size = new System.Drawing.Size(86, 21);
            this._loadArchiveSettingsMain.TabIndex = 0;
            this._loadArchiveSettingsMain.Text = "Загрузить";
            this._loadArchiveSettingsMain.Click += new System.EventHandler(this._loadArchiveSettingsMain_Click);
            // 
            // _loadValuesMain
            // 
            this._loadValuesMain.Location = new System.Drawing.Point(6, 167);
            this._loadValuesMain.Name = "_loadValuesMain";
            this._loadValuesMain.Size = new System.Drawing.Size(86, 21);
            this._loadValuesMain.TabIndex = 0;
            this._loadValuesMain.Text = "Загрузить";
            this._loadValuesMain.Click += new System.EventHandler(this._loadValuesMain_Click);
            // 
            // _revertConfigMain
            // 
            this._revertConfigMain.Location = new System.Drawing.Point(98, 113);
            this._revertConfigMain.Name = "_revertConfigMain";
            this._revertConfigMain.Size = new System.Drawing.Size(69, 21);
            this._revertConfigMain.TabIndex = 0;
            this._revertConfigMain.Text = "Откат";
            this._revertConfigMain.Click += new System.EventHandler(this._revertConfigMain_Click);
            // 
            // _resetConfigMain
            // 
            this._resetConfigMain.Location = new System.Drawing.Point(6, 113);
            this._resetConfigMain.Name = "_resetConfigMain";
            this._resetConfigMain.Size = new System.Drawing.Size(86, 21);
            this._resetConfigMain.TabIndex = 0;
            this._resetConfigMain.Text = "Загрузить";
            this._resetConfigMain.Click += new System.EventHandler(this._resetConfigMain_Click);
            // 
            // checkBoxMainDisableSync
            // 
            this.checkBoxMainDisableSync.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxMainDisableSync.Enabled = false;
            this.checkBoxMainDisableSync.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.checkBoxMainDisableSync.Location = new System.Drawing.Point(170, 64);
            this.checkBoxMainDisableSync.Name = "checkBoxMainDisableSync";
            this.checkBoxMainDisableSync.Size = new System.Drawing.Size(144, 22);
            this.checkBoxMainDisableSync.TabIndex = 9;
            this.checkBoxMainDisableSync.Text = "Запрет синхронизации";
            this.checkBoxMainDisableSync.CheckedChanged += new System.EventHandler(this._programReservFailure_CheckedChanged);
            // 
            // checkBoxMainIgnore
            // 
            this.checkBoxMainIgnore.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxMainIgnore.Location = new System.Drawing.Point(170, 39);
            this.checkBoxMainIgnore.Name = "checkBoxMainIgnore";
            this.checkBoxMainIgnore.Size = new System.Drawing.Size(144, 22);
            this.checkBoxMainIgnore.TabIndex = 9;
            this.checkBoxMainIgnore.Text = "Игнорировать отказ";
            this.checkBoxMainIgnore.CheckedChanged += new System.EventHandler(this.ignoreFailure_CheckedChanged);
            // 
            // _programMainFailure
            // 
            this._programMainFailure.Appearance = System.Windows.Forms.Appearance.Button;
            this._programMainFailure.Enabled = false;
            this._programMainFailure.Location = new System.Drawing.Point(252, 11);
            this._programMainFailure.Name = "_programMainFailure";
            this._programMainFailure.Size = new System.Drawing.Size(60, 22);
            this._programMainFailure.TabIndex = 8;
            this._programMainFailure.Text = "Отказ";
            this._programMainFailure.CheckedChanged += new System.EventHandler(this._programMainFailure_CheckedChanged);
            // 
            // _mainManual
            // 
            this._mainManual.Location = new System.Drawing.Point(179, 12);
            this._mainManual.Name = "_mainManual";
            this._mainManual.Size = new System.Drawing.Size(67, 22);
            this._mainManual.TabIndex = 7;
            this._mainManual.Text = "Ручное";
            this._mainManual.CheckedChanged += new System.EventHandler(this._mainManual_CheckedChanged);
            // 
            // _mainPicture
            // 
            this._mainPicture.Location = new System.Drawing.Point(35, 42);
            this._mainPicture.Name = "_mainPicture";
            this._mainPicture.Size = new System.Drawing.Size(32, 32);
            this._mainPicture.TabIndex = 3;
            this._mainPicture.TabStop = false;
            // 
            // _labelArchiveSettingsMain
            // 
            this._labelArchiveSettingsMain.ForeColor = System.Drawing.Color.Red;
            this._labelArchiveSettingsMain.Location = new System.Drawing.Point(98, 198);
            this._labelArchiveSettingsMain.Name = "_labelArchiveSettingsMain";
            this._labelArchiveSettingsMain.Size = new System.Drawing.Size(94, 16);
            this._labelArchiveSettingsMain.TabIndex = 3;
            this._labelArchiveSettingsMain.Text = "Несоответствие";
            this._labelArchiveSettingsMain.Visible = false;
            // 
            // labelValuesMain
            // 
            this.labelValuesMain.ForeColor = System.Drawing.Color.Red;
            this.labelValuesMain.Location = new System.Drawing.Point(98, 171);
            this.labelValuesMain.Name = "labelValuesMain";
            this.labelValuesMain.Size = new System.Drawing.Size(94, 16);
            this.labelValuesMain.TabIndex = 3;
            this.labelValuesMain.Text = "Несоответствие";
            this.labelValuesMain.Visible = false;
            this.labelValuesMain.Click += new System.EventHandler(this.labelValuesMain_Click);
            // 
            // labelProgramMain
            // 
            this.labelProgramMain.ForeColor = System.Drawing.Color.Red;
            this.labelProgramMain.Location = new System.Drawing.Point(173, 144);
            this.labelProgramMain.Name = "labelProgramMain";
            this.labelProgramMain.Size = new System.Drawing.Size(94, 16);
            this.labelProgramMain.TabIndex = 3;
            this.labelProgramMain.Text = "Несоответствие";
            this.labelProgramMain.Visible = false;
            // 
            // labelConfigMain
            // 
            this.labelConfigMain.ForeColor = System.Drawing.Color.Red;
            this.labelConfigMain.Location = new System.Drawing.Point(173, 117);
            this.labelConfigMain.Name = "labelConfigMain";
            this.labelConfigMain.Size = new System.Drawing.Size(94, 16);
            this.labelConfigMain.TabIndex = 3;
            this.labelConfigMain.Text = "Несоответствие";
            this.labelConfigMain.Visible = false;
            // 
            // _mainHasError
            // 
            this._mainHasError.ForeColor = System.Drawing.Color.Red;
            this._mainHasError.Location = new System.Drawing.Point(73, 42);
            this._mainHasError.Name = "_mainHasError";
            this._mainHasError.Size = new System.Drawing.Size(48, 16);
            this._mainHasError.TabIndex = 3;
            this._mainHasError.Text = "Ошибка";
            this._mainHasError.Visible = false;
            // 
            // _mainFailure
            // 
            this._mainFailure.ForeColor = System.Drawing.Color.Red;
            this._mainFailure.Location = new System.Drawing.Point(73, 58);
            this._mainFailure.Name = "_mainFailure";
            this._mainFailure.Size = new System.Drawing.Size(40, 16);
            this._mainFailure.TabIndex = 4;
            this._mainFailure.Text = "Отказ";
            this._mainFailure.Visible = false;
            // 
            // ControllerPropPage
            // 
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add(this.panel1);
            this.Name = "ControllerPropPage";
            this.Size = new System.Drawing.Size(803, 601);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBoxLoadActions.ResumeLayout(false);
            this.groupBoxLoadActions.PerformLayout();
            this.groupBoxSyncTime.ResumeLayout(false);
            this.groupBoxSyncTime.PerformLayout();
            this.groupBoxScan.ResumeLayout(false);
            this.groupBoxScan.PerformLayout();
            this._reserv.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._reservPicture)).EndInit();
            this._main.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._mainPicture)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


        // Проверяет что управляющий объект существует.
        bool ManagerExists()
        {
            // Reading Manager already calls the disable callback on null. This wrapper turns the
            // result into a bool for the early returns in every handler.
            if (Manager == null)
            {
                _disablePage?.Invoke();
                return false;
            }
            return true;
        }

        /// <summary>
        /// With no manager, only the two config buttons are disabled and the timer is never
        /// started, so the page stays static.
        /// </summary>
        protected  void InitPage()
        {
            if (Manager != null)
            {
                // The icons are read from the assembly that defines ControllerInstance, and the
                // resource names are resolved relative to that type's namespace.
                Assembly assembly = Assembly.GetAssembly(typeof(ControllerInstance));
                _currentController = new Icon(assembly.GetManifestResourceStream(typeof(ControllerInstance), "_images.CurrentController.ico"));
                _notCurrentController = new Icon(assembly.GetManifestResourceStream(typeof(ControllerInstance), "_images.NotCurrentController.ico"));
                _notConnectd = new Icon(assembly.GetManifestResourceStream(typeof(ControllerInstance), "_images.NotConnected.ico"));
                _mainDriver = Manager.MainDriver;
                // Needs the icons and _mainDriver set first, because UpdateControllerState draws
                // with both.
                UpdateMainState();
                // The reserve group and scan selector are shown only with redundancy. Otherwise
                // _reservDriver stays null and no reserve update runs.
                if (Manager.UseRedundancy)
                {
                    _reservDriver = Manager.ReservDriver;
                    _reserv.Visible = true;
                    groupBoxScan.Visible = true;
                    UpdateReservState();
                    // Mirrors the manager's current mode into the radio buttons. Changing Checked
                    // can raise the shared handler, which writes a mode back to ChooseMode from
                    // whichever button is checked.
                    if (Manager.ChooseMode == RedundancyManager.ChooseCurrentMode.CurrentMaster)
                        radioScanCurrent.Checked = true;
                    else if (Manager.ChooseMode == RedundancyManager.ChooseCurrentMode.Main)
                        radioScanMain.Checked = true;
                    else
                        radioScanReserv.Checked = true;
                }

                // UpdateState, called below, recomputes this from master mode and config
                // permission.
                _resetConfigMain.Enabled = true;

                // UpdateState later re-applies this rule to the three load buttons. The two
                // revert-program buttons are set only here, so they stay disabled for the page's
                // life.
                if (!_controllerPageServiceInfo.IsProgramUpdateSupported)
                {
                    _loadProgram.Enabled = false;
                    _loadProgramMain.Enabled = false;
                    _loadProgramReserv.Enabled = false;
                    _revertProgramReserv.Enabled = false;
                    _revertProgramMain.Enabled = false;
                }

                // When the values file is not stored, every values control is hidden. In the other
                // case the form-config button is disabled instead.
                if (!Manager.Instance.StoreValuesConfig)
                {
                    loadValues.Visible = false;
                    _loadValuesMain.Visible = false;
                    labelValuesMain.Visible = false;
                    _loadValuesReserv.Visible = false;
                    labelValuesReserv.Visible = false;
                    _deleteControllerSettings.Visible = false; // Файл настроек не хранится на узле -> нечего удалять
                }
                else
                    buttonResetCofig.Enabled = false;

                // Archive-settings controls are hidden when archive configuration is not stored.
                // The labels hidden here are not shown again by UpdateState, because the buttons
                // next to them are already gone.
                if (!Manager.Instance.StoreArchiveConfig)
                {
                    _loadArchiveSettings.Visible = false;
                    _loadArchiveSettingsMain.Visible = false;
                    _labelArchiveSettingsMain.Visible = false;
                    _loadArchiveSettingsReserv.Visible = false;
                    _labelArchiveSettingsReserv.Visible = false;
                }
                // Fills the page once before the first tick, so it is correct before one second
                // has passed.
                UpdateState();
                _timer.Start();

            }
            else
            {
                // The page is left with load buttons disabled and the host is told to disable it.
                _resetConfigMain.Enabled = false;
                _resetConfig.Enabled = false;
                _disablePage?.Invoke();
            }
        }

        /// <summary>
        /// Passes the main node's controls and timestamps by value, because UpdateControllerState
        /// only reads the timestamps.
        /// </summary>
        void UpdateMainState()
        {
            UpdateControllerState(_mainDriver, _mainPicture, _mainHasError, _mainFailure, _mainManual, _mainManualLastChanged, _programMainFailure, _programMainFailureLastChanged, radioScanMain, checkBoxMainIgnore, _mainIgnoreFailureLastChanged);
        }

        void UpdateReservState()
        {
            UpdateControllerState(_reservDriver, _reservPicture, _reservHasError, _reservFailure, _reservManual, _reservManualLastChanged, _programReservFailure, _programReservFailureLastChanged, radioScanReserv, checkBoxReservIgnore, _reservIgnoreFailureLastChanged);
            // The scan group caption shows node 1 when the main driver is current, otherwise node
            // 2.
            groupBoxScan.Text = _mainDriver.IsCurrentDriver ? "Опрос (1)" : "Опрос (2)";
        }


        // error - считается только цифровой параметр: Программная ошибка
        // manual - считается только цифровой параметр: ручное программное управление
        // programFailure - считается только цифровой параметр: программный отказ
        // scanButton - checked, если компоненты опрашивается
        // ignoreFailure - игнорирует ли компонент отказ
        void UpdateControllerState(ControllerDriver driver, PictureBox picture, Label error, Label failure, CheckBox manual, DateTime manualLastChanged, CheckBox programFailure, DateTime programFailureLastChanged, RadioButton scanButton, CheckBox ignoreFailure, DateTime ignoreFailureLastChanged)
        {
            // Состояние оборудования
            if (driver.State.StateIsOK)
            {
                // With a good link, the icon shows whether the node itself reports being master.
                // With no link, the not-connected icon is shown whatever the master flag says.
                if (driver.DirectMasterState)
                    picture.Image = _currentController.ToBitmap();
                else
                    picture.Image = _notCurrentController.ToBitmap();
            }
            else
                picture.Image = _notConnectd.ToBitmap();

            // The radio button for the node being polled is drawn in normal text colour, and the
            // other is drawn grey.
            scanButton.ForeColor = driver.IsCurrentDriver ? SystemColors.ControlText : Color.Gray;

            // These red labels just follow the driver flags on every tick, with no hold-off
            // window.
            error.Visible = driver.State.HasError; // Показывать/отключать "Ошибка"
            failure.Visible = driver.State.Failure; // Показывать/отключать "Отказ"
            
            // Отрисовка регистров
            _programChanging = true;
            // Each toggle is refreshed only if its last change is more than 10 s old. For example,
            // a click at 12:00:00 blocks ticks up to 12:00:10, and the tick at 12:00:11 copies
            // driver state back. The test uses a strict greater-than.
            var now = DateTime.UtcNow;
            if (now - manualLastChanged > _redundantStateAfterChangeTimeout)
                manual.Checked = driver.State.ManualProgramFailure;

            if (now - programFailureLastChanged > _redundantStateAfterChangeTimeout)
                programFailure.Checked = driver.State.ProgramFailure;

            if (now - ignoreFailureLastChanged > _redundantStateAfterChangeTimeout)
                ignoreFailure.Checked = driver.State.IgnoreFailure;

            // Cleared before Refresh, so later user clicks are sent to the driver again.
            _programChanging = false;

            // Forces a repaint so the new images and label states appear at once.
            Refresh();
        }

        /// <summary>
        /// Runs every second on the UI thread, and reads all state on the same thread that owns the
        /// controls.
        /// </summary>
        void _timer_Tick(object sender, EventArgs e)
        {
            // If the manager has gone, the timer is stopped so the disable callback is not called
            // every second; the page then stays frozen.
            if (!ManagerExists())
            {
                if (_timer.Enabled)
                    _timer.Stop();
                return;
            }
            UpdateMainState();
            // The reserve node is refreshed only with redundancy, because _reservDriver is null
            // otherwise.
            if (Manager.UseRedundancy)
                UpdateReservState();
            UpdateState();
        }

        /// <summary>
        /// The failure toggle is usable only while manual mode is on. This is applied even during a
        /// refresh, so it follows driver state as well. Only user changes send
        /// RedundantState(manual, current failure value) to the driver.
        /// </summary>
        void ManualChanged(bool manual, CheckBox failure, ControllerDriver driver)
        {
            if (!ManagerExists()) return;
            failure.Enabled = manual;
            if (_programChanging)
                return;
            driver.SetRedundantState(new RedundantState(manual, failure.Checked));
        }

        /// <summary>
        /// Sends both flags together, because the driver takes manual and failure as one
        /// RedundantState.
        /// </summary>
        void FailureChanged(bool manual, bool failure, ControllerDriver driver)
        {
            if (!ManagerExists()) return;
            if (_programChanging)
                return;
            driver.SetRedundantState(new RedundantState(manual, failure));
        }

        /// <summary>
        /// Unlike the manual and failure handlers, the timestamp is set after the _programChanging
        /// test, so refreshes do not restart the hold-off window for this toggle. It is written
        /// through ref into the field for the matching node.
        /// </summary>
        void IgnoreFailureChanged(bool ignoreFailure, ControllerDriver driver, ref DateTime ignoreFailureLastChanged)
        {
            if (!ManagerExists()) return;
            if (_programChanging)
                return;
            ignoreFailureLastChanged = DateTime.UtcNow;
            driver.SetRedundantState(ignoreFailure);
        }

        /// <summary>
        /// The timestamp is set before ManualChanged checks _programChanging, so a refresh that
        /// flips this box also restarts its 10 s window.
        /// </summary>
        void _mainManual_CheckedChanged(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            _mainManualLastChanged = DateTime.UtcNow;
            ManualChanged(_mainManual.Checked, _programMainFailure, _mainDriver);
        }

        /// <summary>
        /// Like the manual handler, this stamps the time even for changes made by a refresh.
        /// </summary>
        void _programMainFailure_CheckedChanged(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            _programMainFailureLastChanged = DateTime.UtcNow;
            FailureChanged(_mainManual.Checked, _programMainFailure.Checked, _mainDriver);
        }

        /// <summary>
        /// This is the reserve-node version of the main manual handler and uses the reserve driver
        /// and timestamp.
        /// </summary>
        void _reservManual_CheckedChanged(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            _reservManualLastChanged = DateTime.UtcNow;
            ManualChanged(_reservManual.Checked, _programReservFailure, _reservDriver);
        }

        /// <summary>
        /// Reads only the reserve manual and failure boxes, whichever control raised the event.
        /// </summary>
        void _programReservFailure_CheckedChanged(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            _programReservFailureLastChanged = DateTime.UtcNow;
            FailureChanged(_reservManual.Checked, _programReservFailure.Checked, _reservDriver);
        }

        /// <summary>
        /// Both ignore check boxes share this handler. Any sender other than the main box is
        /// treated as the reserve one.
        /// </summary>
        void ignoreFailure_CheckedChanged(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            if (sender == checkBoxMainIgnore)
            {
                IgnoreFailureChanged(checkBoxMainIgnore.Checked, _mainDriver, ref _mainIgnoreFailureLastChanged);
            }
            else
            {
                IgnoreFailureChanged(checkBoxReservIgnore.Checked, _reservDriver, ref _reservIgnoreFailureLastChanged);
            }
        }

        /// <summary>
        /// true gives red, false gives the normal text colour, and a missing manager gives red.
        /// </summary>
        Color StateToColor(bool state)
        {
            if (!ManagerExists()) return Color.Red;
            if (state == false)
                return SystemColors.ControlText;
            return Color.Red;
        }

        /// <summary>
        /// Ready-for-start and executing commands show their status text in red when the link is
        /// down. Any other state shows no-connection first, then a mismatch only for config
        /// commands while ConfigDiffer is set, and hides the label otherwise.
        /// </summary>
        void SetLabelState(Label label, ControllerDriver driver, LoadCommand loadCommand)
        {
            if (!ManagerExists()) return;
            if (loadCommand.CommandState == CommandState.ReadyForStart)
            {
                label.Text = "Ожидание";
                label.Visible = true;
                label.ForeColor = StateToColor(driver.State.StateIsOK == false);
            }
            else if (loadCommand.CommandState == CommandState.Executing)
            {
                label.Text = "Выполнение";
                label.Visible = true;
                label.ForeColor = StateToColor(driver.State.StateIsOK == false);
            }
            else
            {
                if (driver.State.StateIsOK == false)
                {
                    label.Text = "Нет связи";
                    label.Visible = true;
                    label.ForeColor = StateToColor(true);
                }
                else if (driver.State.ConfigDiffer && loadCommand is LoadConfigCommand)
                {
                    label.Text = "Несоответствие";
                    label.Visible = true;
                    label.ForeColor = StateToColor(true);
                }
                else
                    label.Visible = false;
            }
        }

        /// <summary>
        /// A null command means nothing is queued for that file. A non-null command that is not
        /// ready for start is shown as executing, whatever its exact state. With no command, the
        /// label shows no connection or a mismatch when differ is set.
        /// </summary>
        void SetFileCommandLabelState(Label label, ControllerDriver driver, string file, bool differ)
        {
            if (!ManagerExists()) return;
            LoadFileCommand loadFileCommand = driver.GetLoadFileCommand(file);
            if (loadFileCommand != null && loadFileCommand.CommandState == CommandState.ReadyForStart)
            {
                label.Text = "Ожидание";
                label.Visible = true;
                label.ForeColor = StateToColor(driver.State.StateIsOK == false);
            }
            else if (loadFileCommand != null)
            {
                label.Text = "Выполнение";
                label.Visible = true;
                label.ForeColor = StateToColor(driver.State.StateIsOK == false);
            }
            else
            {
                if (driver.State.StateIsOK == false)
                {
                    label.Text = "Нет связи";
                    label.Visible = true;
                    label.ForeColor = StateToColor(true);
                }
                else if (differ)
                {
                    label.Text = "Несоответствие";
                    label.Visible = true;
                    label.ForeColor = StateToColor(true);
                }
                else
                    label.Visible = false;
            }
        }

        /// <summary>
        /// Called after InitPage and on every tick, so any Enabled value set elsewhere is
        /// overwritten within one second.
        /// </summary>
        void UpdateState()
        {
            if (!ManagerExists()) return;
            // Almost every command control is gated on this component being in master mode; the
            // time-sync and scan controls are not.
            bool compMaster = Manager.CompInMasterMode;

            _mainManual.Enabled = compMaster;
            _reservManual.Enabled = compMaster;

            // The failure toggles need both master mode and manual mode, matching the rule in
            // ManualChanged.
            _programMainFailure.Enabled = compMaster && _mainManual.Checked;
            _programReservFailure.Enabled = compMaster && _reservManual.Checked;

            _disableHotRestart.Enabled = compMaster;
            _deleteControllerSettings.Enabled = compMaster;

            _loadProgram.Enabled = compMaster && _controllerPageServiceInfo.IsProgramUpdateSupported;
            _loadProgramMain.Enabled = compMaster && _controllerPageServiceInfo.IsProgramUpdateSupported;
            _loadProgramReserv.Enabled = compMaster && _controllerPageServiceInfo.IsProgramUpdateSupported;

            // Config, values and archive loads also need the instance to allow controller config
            // loading.
            bool compInMasterMode = compMaster && Manager.Instance.CanLoadControllerConfig;

            _resetConfig.Enabled = compInMasterMode;
            _resetConfigMain.Enabled = compInMasterMode;
            loadValues.Enabled = compInMasterMode;
            _loadValuesMain.Enabled = compInMasterMode;

            _loadArchiveSettings.Enabled = compInMasterMode;
            _loadArchiveSettingsMain.Enabled = compInMasterMode;
  
            // The main node's status labels are updated even when redundancy is off.
            SetLabelState(labelConfigMain, Manager.MainDriver, Manager.MainDriver.PendingLoadConfigCommand);
            SetLabelState(labelProgramMain, Manager.MainDriver, Manager.MainDriver.PendingLoadExecCommand);
            SetFileCommandLabelState(labelValuesMain, Manager.MainDriver, "values.bin", Manager.MainDriver.State.ValuesConfigDiffer);
            SetFileCommandLabelState(_labelArchiveSettingsMain, Manager.MainDriver, "archives.bin", Manager.MainDriver.State.ArchiveConfigDiffer);

            UpdateConfigChanges();

            // The reserve buttons are enabled here, while the reserve load-program button is set
            // above without this check; it sits inside the reserve group, which is hidden without
            // redundancy.
            if (Manager.UseRedundancy)
            {
                _resetConfigReserv.Enabled = compInMasterMode;

                _loadValuesReserv.Enabled = compInMasterMode;

                _loadArchiveSettingsReserv.Enabled = compInMasterMode;

                SetLabelState(labelConfigReserv, Manager.ReservDriver, Manager.ReservDriver.PendingLoadConfigCommand);
                SetLabelState(labelProgramReserv, Manager.ReservDriver, Manager.ReservDriver.PendingLoadExecCommand);
                SetFileCommandLabelState(labelValuesReserv, Manager.ReservDriver, "values.bin", Manager.ReservDriver.State.ValuesConfigDiffer);
                SetFileCommandLabelState(_labelArchiveSettingsReserv, Manager.ReservDriver, "archives.bin", Manager.ReservDriver.State.ArchiveConfigDiffer);
            }

            // Builds one line per problem, with node prefixes only under redundancy. For example,
            // if both nodes fail protection, the text has two lines, for node 1 and node 2,
            // followed by any start-error lines.
            string s = "";
            if (!Manager.MainDriver.State.ProtectionIsOK)
            {
                if (Manager.UseRedundancy) s = "Узел 1 : ";
                s += Manager.MainDriver.State.ProtectionError + "\n";
            }
            if (Manager.UseRedundancy && !Manager.ReservDriver.State.ProtectionIsOK)
            {
                s += "Узел 2 : ";
                s += Manager.ReservDriver.State.ProtectionError + "\n";
            }

            if (Manager.MainDriver.State.StartError != ControllerStartError.Good)
            {
                if (Manager.UseRedundancy) s += "(Узел 1) ";
                s += "Ошибка запуска : " + Manager.MainDriver.State.StartErrorText + "\n";
            }
            if (Manager.UseRedundancy && Manager.ReservDriver.State.StartError != ControllerStartError.Good)
            {
                s += "(Узел 2) Ошибка запуска : " + Manager.ReservDriver.State.StartErrorText + "\n";
            }

            textBoxConnectionError.Text = s;
            // Shows the system time difference reported by the currently polled driver.
            textBoxTimeDiff.Text = Manager.CurrentDriver.CacheAndFlags.SysTimeDifference.ToString();
        }

        /// <summary>
        /// For example, 3 changed FBs and 2 changed hot-restart pins give both counts joined by ";
        /// ". With neither, the no-changes text is shown and the box is disabled.
        /// </summary>
        void UpdateConfigChanges()
        {
            if (!ManagerExists()) return;
            string s = "";
            int fbChangesCount = Manager.ChangedFBConfigs.Length;
            int hotrestartPinsChangesCount = Manager.ChangedHotrestartPins.Length;
            if (fbChangesCount > 0)
                s += "Изменено ФБ: " + fbChangesCount;

            if (hotrestartPinsChangesCount > 0)
            {
                if (s != "")
                    s += @"; ";

                s += "Изменено параметров: " + hotrestartPinsChangesCount;
            }

            if (s == "")
                s = "Нет изменений";

            textBoxConfChanges.Text = s;
            textBoxConfChanges.Enabled = s != "Нет изменений";
        }

        /// <summary>
        /// Queues a config load through the manager rather than one driver. The restart flags are
        /// read and then cleared, so they apply to this one command only.
        /// </summary>
        void _ResetConfig_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            Manager.PutLoadConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, RestartFlags);
            RestartFlags = 0;
        }

        /// <summary>
        /// For example, with both boxes ticked the getter returns DisableHotRestart |
        /// DeleteControllerSettings. Setting 0 unticks both boxes.
        /// </summary>
        protected ControllerRestartFlags RestartFlags
        {
            get
            {
                ControllerRestartFlags flags = 0;
                if (_disableHotRestart.Checked)
                    flags |= ControllerRestartFlags.DisableHotRestart;
                if (_deleteControllerSettings.Checked)
                    flags |= ControllerRestartFlags.DeleteControllerSettings;
                return flags;
            }
            set
            {
                _disableHotRestart.Checked = (value & ControllerRestartFlags.DisableHotRestart) != 0;
                _deleteControllerSettings.Checked = (value & ControllerRestartFlags.DeleteControllerSettings) != 0;
            }
        }

        /// <summary>
        /// Main node only. The flags are consumed the same way as for the whole-manager load.
        /// </summary>
        void _resetConfigMain_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            Manager.MainDriver.PutLoadConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, RestartFlags);
            RestartFlags = 0;
        }

        /// <summary>
        /// Queues a config load of the backup status for the main node, with the current restart
        /// flags.
        /// </summary>
        void _revertConfigMain_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            Manager.MainDriver.PutLoadConfigCommandToCommandsQueue(true, ConfigLoadingStatus.RevertToBaсkup, RestartFlags);
            RestartFlags = 0;
        }

        /// <summary>
        /// Does nothing when redundancy is off, because there is no reserve node to address.
        /// </summary>
        void _resetConfigReserv_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            if (!Manager.UseRedundancy) return;
            Manager.ReservDriver.PutLoadConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, RestartFlags);
            RestartFlags = 0;
        }

        /// <summary>
        /// Queues a config revert for the reserve node and consumes the restart flags.
        /// </summary>
        void _revertConfigReserv_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            Manager.ReservDriver.PutLoadConfigCommandToCommandsQueue(true, ConfigLoadingStatus.RevertToBaсkup, RestartFlags);
            RestartFlags = 0;
        }

        /// <summary>
        /// Queues the executable load through the manager. The button is enabled only when program
        /// updates are supported and the component is master.
        /// </summary>
        void _loadProgram_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            Manager.PutLoadExecFileCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, RestartFlags);
            RestartFlags = 0;
        }

        /// <summary>
        /// Queues an executable load for the main node only.
        /// </summary>
        void _loadProgramMain_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            Manager.MainDriver.PutLoadExecFileCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, RestartFlags);
            RestartFlags = 0;
        }

        /// <summary>
        /// Queues an executable revert for the main node. Its button is enabled only if InitPage
        /// found program updates supported.
        /// </summary>
        void _revertProgramMain_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            Manager.MainDriver.PutLoadExecFileCommandToCommandsQueue(true, ConfigLoadingStatus.RevertToBaсkup, RestartFlags);
            RestartFlags = 0;
        }

        /// <summary>
        /// Does nothing without redundancy.
        /// </summary>
        void _loadProgramReserv_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            if (!Manager.UseRedundancy) return;
            Manager.ReservDriver.PutLoadExecFileCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading, RestartFlags);
            RestartFlags = 0;
        }

        /// <summary>
        /// Does nothing without redundancy; otherwise reverts the reserve node's executable.
        /// </summary>
        void _revertProgramReserv_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            if (!Manager.UseRedundancy) return;
            Manager.ReservDriver.PutLoadExecFileCommandToCommandsQueue(true, ConfigLoadingStatus.RevertToBaсkup, RestartFlags);
            RestartFlags = 0;
        }

        /// <summary>
        /// Raised for the button being unchecked as well as the one being checked. Whichever button
        /// is checked at that moment decides ChooseMode, so a call in between can write an
        /// intermediate mode.
        /// </summary>
        void radioScanCurrent_CheckedChanged(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            if (radioScanCurrent.Checked)
                Manager.ChooseMode = RedundancyManager.ChooseCurrentMode.CurrentMaster;
            else if (radioScanMain.Checked)
                Manager.ChooseMode = RedundancyManager.ChooseCurrentMode.Main;
            else if (radioScanReserv.Checked)
                Manager.ChooseMode = RedundancyManager.ChooseCurrentMode.Reserv;
        }

        /// <summary>
        /// The CursorChanger lives only for the ResetConfig call and is disposed when it returns or
        /// throws.
        /// </summary>
        void buttonResetCofig_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            using (new CursorChanger())
            {
                Manager.ResetConfig();
            }
        }

        void label1_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;

        }

        /// <summary>
        /// Values-file loads take no restart flags, so the flag boxes are left as they are.
        /// </summary>
        private void _loadValuesMain_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;

            Manager.MainDriver.PutLoadValuesConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading);
        }

        /// <summary>
        /// Addresses the reserve driver with no redundancy check; the button is reachable only when
        /// the reserve group is shown.
        /// </summary>
        private void _loadValuesReserv_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            Manager.ReservDriver.PutLoadValuesConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading);
        }

        /// <summary>
        /// Queues a values-file load through the manager for all nodes it handles.
        /// </summary>
        private void loadValues_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            Manager.PutLoadValuesConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading);
        }

        /// <summary>
        /// Queues an archive-settings load through the manager, without restart flags.
        /// </summary>
        private void _loadArchiveSettings_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            Manager.PutLoadArchiveConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading);
        }

        /// <summary>
        /// Queues an archive-settings load for the main node only.
        /// </summary>
        private void _loadArchiveSettingsMain_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            Manager.MainDriver.PutLoadArchiveConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading);
        }

        /// <summary>
        /// Queues an archive-settings load for the reserve node only.
        /// </summary>
        private void _loadArchiveSettingsReserv_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            Manager.ReservDriver.PutLoadArchiveConfigCommandToCommandsQueue(true, ConfigLoadingStatus.UserLoading);
        }

        /// <summary>
        /// Asks the currently polled driver for an immediate full time sync. The difference box
        /// shows the result on a later tick.
        /// </summary>
        private void buttonSetTime_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;
            Manager.CurrentDriver.ImmediateSyncTime = TimeSyncMethod.Full;
        }

        private void _reservHasError_Click(object sender, EventArgs e)
        {
            if (!ManagerExists()) return;

        }

        private void labelValuesMain_Click(object sender, EventArgs e)
        {

        }
    }
}
