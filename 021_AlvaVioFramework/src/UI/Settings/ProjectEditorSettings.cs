/*
 * Holds the project editor's settings as one shared object that WPF views can bind to, raising
 * PropertyChanged from each setter. Callers reach it through the static Instance property, which
 * creates the object on first read and fills it via ResetToDefaults. Assigning Instance later
 * copies every writable property into the existing object instead of replacing it. Some properties
 * keep their value in private fields; many others read and write static members of other services
 * (CommonSettings, LoggingService, MemoryService and others), so setting them changes process-wide
 * state at once. Theme, gamma and language setters also reload the theme through ThemeHelper or
 * apply a culture to LanguageService, and several getters turn zero or out-of-range stored values
 * into defaults.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using FirebirdSql;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.ErrorReporting;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Library.LanguageService;
using LoggingService = AlvaVio.Framework.Core.Services.System.LoggingService;
using AlvaVio.Framework.Core.DataModel.Instances;
using ProjectEditorSettings = AlvaVio.Framework.UI.Settings.ProjectEditorSettings;
using AlvaVio.Library;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Media;
using Font = System.Drawing.Font;
using System.Text;

#endregion

namespace AlvaVio.Framework.UI.Settings
{
	/// <summary>
	/// Представляет настройки Редактора Проекта.
	/// </summary>
	public class ProjectEditorSettings : INotifyPropertyChanged
	{
		/// <summary>
		/// Backing field for RecentProjects; it stays null until the getter or setter is first
		/// used.
		/// </summary>
		private ProjectInfoCollection _recentProjects;
        /// <summary>
        /// Текущие настройки.
        /// </summary>
        public static ProjectEditorSettings instance;

		/// <summary>
		/// Получает текущие настройки Редактора Проекта.
		/// </summary>
		/// <value>Текущие настройки Редактора Проекта.</value>
		public static ProjectEditorSettings Instance
		{
			// Lazily creates the shared object, so the first read anywhere always returns a fully
			// defaulted instance.
			get
			{
                if (instance == null)
				{
                    instance = new ProjectEditorSettings();
                    // ResetToDefaults writes through the static instance field rather than through
                    // this, so the field must be assigned before the call.
                    instance.ResetToDefaults();
				}
                return instance;
			}
			// The first assignment adopts the given object as the shared instance; later
			// assignments keep the current object so its existing references and PropertyChanged
			// subscribers stay valid. The value must not be null: the first branch reads its theme
			// properties and the second calls GetType on it.
			set
			{	
                //сам класс полей не имеет, но их мы можем спокойно скопировать
                if (instance == null)
				{
                    instance = (ProjectEditorSettings)value;
                    // An adopted object has not run ResetToDefaults, so its theme is loaded here
                    // from its own theme and color getters (which fill in defaults when those are
                    // null).
                    ThemeHelper.LoadTheme(instance.CurrentDesignerTheme, instance.CurrentDesignerColor);
				}
                else
				{
                    // Each writable public property is read from the new object and written
                    // through the current object's setter, so every copied value also raises
                    // PropertyChanged and runs that setter's side effects (theme reloads, the
                    // language warning and so on). Reflection does not guarantee the order of the
                    // properties.
                    PropertyInfo[] props = value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
                    foreach (var prop in props)
					{
                        // Read-only properties such as SemiFontSizeTextEditor and
                        // ThreeTwoFontSizeTextEditor are skipped; they are computed from other
                        // values.
                        if (!prop.CanWrite)
                            continue;
                        // Properties that forward to static members return the same shared value
                        // for both objects, so for them this copy only writes the value back and
                        // raises the notification.
                        object value_prop = prop.GetValue(value, null); 
                        prop.SetValue(instance, value_prop, null);
					}
				}
			}
		}
        /// <summary>
        /// Restores every setting to its default through the public setters, so forwarded static
        /// settings in other services are reset too, and each assignment raises its own
        /// PropertyChanged.
        /// </summary>
        public void ResetToDefaults()
		{
        
            instance.IconHeight = 16;
            instance.IconWidth = 16;
            instance.FixedIconSize = true;
            instance.RestoreContext = true;
            instance.LinkHover = true;
            instance.LogicHover = true;
            instance.InheritHover = false;
            instance.AnyLinkHover = true;
            instance.MainScale = 1;
            instance.IconMargin = new Thickness(2, 2, 2, 2);
            instance.MaxUndoSize = 500;
            instance.SyncTrees = false;
            instance.IsDebugProfile = true;
            instance.WrapFuncAsFB = false;
            instance.ShowSystemProperties = false;
            instance.WrapText = false;
            instance.CheckState = false;
            instance.EnableRTLog = false;
            instance.InheritHover = false;
            instance.DetailLog = false;
            instance.MemoryLog = true;
            instance.LeacksEnable = false;
            instance.ShowErrorsEnabled = false;
            instance.DatabaseLog = false;
            instance.BackgroundCheck = false;
            // Writes back whatever the FontSize getter returns: a fresh object with a stored 0
            // gets 14, and a stored value outside 8..20 is clamped, e.g. 25 becomes 20.
            instance.FontSize = FontSize;
            instance.FontName = "Open Sans";
            instance.FontSizeTextEditor = 12;
            instance.FontNameTextEditor = "Open Sans";
            instance.IsIntellisenseEnabled = true;
            instance.KlemmnikInWidth = 250;
            instance.KlemmnikOutWidth = 250;
            instance.GridNameWidth = 120;
            instance.IntellisenseLength = 3;

            instance.RequestAllAtOpen = false;
            instance.DisableControllerAuthorization = true;
            instance.BrowserLog = true;
            instance.UsePropertyCache = true;
            instance.Treshold = 2;
            instance.SimpleProperties = true;
            instance.CommonTree = true;
            instance.DisableFilters = false;
            instance.LogsCount = 3;
            instance.UseOwnClient = null;
            instance.PathToBrowser = "";
            instance.ClientFullScreen = false;
            instance.UsePaletteCache = true;
            instance.GenerateNewHMI = false;
			instance.GammaCorrection = 0;


            // Theme and color are written to their backing fields, bypassing the setters, so the
            // theme is not loaded twice; the notifications are raised by hand and the theme is
            // loaded once with both values.
            instance._currentDesignerTheme = "Default";
            instance._currentDesignerColor = "Dark";
            this.NotifyPropertyChanged("CurrentDesignerTheme");
            this.NotifyPropertyChanged("CurrentDesignerColor");
            ThemeHelper.LoadTheme(_currentDesignerTheme, _currentDesignerColor);
            instance.UseAsync = false;
		}

        public static void CheckSetLang()
		{
            
		}

        /// <summary>
        /// Has no field of its own: it reads and writes a static member of CommonSettings, so every
        /// instance sees the same value. Null is a valid third state and is the default set by
        /// ResetToDefaults.
        /// </summary>
        public bool? UseOwnClient
        {
            get
            {
                return CommonSettings._useOwnClient;
            }
            set
            {
                CommonSettings._useOwnClient = value;
                NotifyPropertyChanged("UseOwnClient");
            }
        }

		/// <summary>
		/// Forwards to the static CommonSettings value, the same pattern used by the other
		/// CommonSettings-backed properties below.
		/// </summary>
		public bool UsePaletteCache
		{
			get { return CommonSettings.UsePaletteCache;}
			set
			{
				CommonSettings.UsePaletteCache = value;
				NotifyPropertyChanged("UsePaletteCache");
			}
		}

		public bool GenerateNewHMI
		{
			get { return CommonSettings.GenerateNewHMI; }
			set
			{
				CommonSettings.GenerateNewHMI = value;
				NotifyPropertyChanged("GenerateNewHMI");
			}
		}

        private string _currentLanguage;
        public string CurrentLanguage
        {
            get
            {
                // With no language stored yet, "ru" is chosen when the system ANSI code page is
                // 1251 and "en" otherwise; that culture is applied to LanguageService right away.
                if (string.IsNullOrEmpty(_currentLanguage))
                {
					if (Encoding.Default.CodePage == 1251)
						_currentLanguage = "ru";
					else
						_currentLanguage = "en";
                    LanguageService.CurrentLanguage = new System.Globalization.CultureInfo(_currentLanguage);
                    _languageApplied = true;
                }
                return _currentLanguage;
            }
            set
            {
                // The previous value is kept so that the restart warning at the end is shown only
                // for a real change.
                var oldLng = _currentLanguage;
                _currentLanguage = value;
	            // Null or empty input falls back to the same code-page rule as the getter, applies
	            // that culture, notifies and returns without showing the warning.
	            if (string.IsNullOrEmpty(_currentLanguage))
	            {
					if (Encoding.Default.CodePage == 1251)
						_currentLanguage = "ru";
					else
						_currentLanguage = "en";
					LanguageService.CurrentLanguage = new System.Globalization.CultureInfo(_currentLanguage);
                    _languageApplied = true;
		            NotifyPropertyChanged("CurrentLanguage");
                    return;
	            }

                // The culture is pushed to LanguageService only while the static flag is still
                // false; once any language has been applied, later changes are only stored and
                // notified, and the warning below is shown instead.
                if (!_languageApplied)
	            {
	                // new CultureInfo throws for a name it does not recognise; the exception is
	                // logged and the language falls back to "ru".
	                try
	                {
                        LanguageService.CurrentLanguage = new System.Globalization.CultureInfo(_currentLanguage);
	                }
                    catch (Exception e)
	                {
                        TimedTrace.WriteException(false,e);
                        _currentLanguage = "ru";
                        LanguageService.CurrentLanguage = new System.Globalization.CultureInfo(_currentLanguage);
	                }
	                _languageApplied = true;
	            }
                NotifyPropertyChanged("CurrentLanguage");

                // Example: the stored language is "ru", DisableMessage is false, and "en" is
                // assigned; oldLng differs and is not null, so the user sees the warning. The
                // first assignment after startup has oldLng null and shows nothing.
                if (!DisableMessage && oldLng != value && oldLng != null)
                {
                    IUIService svc = SystemServices.Instance.GetService<IUIService>();
                    svc.Show(AlvaVio.Framework.UI.Properties.Resources.ProjectEditorSettings_CurrentLanguage_Предупреждение, AlvaVio.Framework.UI.Properties.Resources.ProjectEditorSettings_CurrentLanguage_Полная_смена_языка_произойдет_после_перезапуска_редактора);
                }
            }
        }
        /// <summary>
        /// When true, the CurrentLanguage setter skips the warning dialog; static, so it applies to
        /// every instance.
        /// </summary>
        public static bool DisableMessage;
        /// <summary>
        /// Static, so it is shared by all instances; it is what limits the setter's culture
        /// application described above.
        /// </summary>
        private static bool _languageApplied;
        private bool _commonTree;

	    public bool CommonTree
	    {
	        get { return _commonTree; }
	        set
	        {
	            var oldValue = _commonTree;
	            _commonTree = value;
	            NotifyPropertyChanged("CommonTree");
	        }
	    }

	    private List<StorePath> _currentFolder;

        /// <summary>
        /// Built lazily from StoreProj.Stores: one StorePath per distinct store name, null stores
        /// skipped, and the first store with a given name wins.
        /// </summary>
        public List<StorePath> CurrentFolder
        {
            get
            {
                if (_currentFolder == null)
                {
                    _currentFolder = new List<StorePath>();
                    // When Stores is null the empty list is still cached, so stores added later
                    // are not picked up until the setter assigns a new list or null.
                    if (StoreProj.Stores != null)
                    {
                        foreach (StoreProj store in StoreProj.Stores)
                        {
                            if (store == null)
                                continue;
                            var storePath = _currentFolder.FirstOrDefault(c => c.StoreName == store.StoreName);
                            if (storePath == null)
                                _currentFolder.Add(new StorePath(store.StoreName, store.Path));
                        }
                    }
                }
                return _currentFolder;
            }
            set
            {
                _currentFolder = value;
                NotifyPropertyChanged("CurrentFolder");
            }
        }

        /// <summary>
        /// Мастабный коэффициент масштабирования страницы в рабочей области.
        /// </summary>
        private double _mainScale = 1;

		/// <summary>
		/// Получает или задает мастабный коэффициент масштабирования страницы в рабочей области.
		/// </summary>
		/// <value>Мастабный коэффициент масштабирования страницы в рабочей области.</value>
        public double MainScale
        {
            get
            {
                // A stored 0 is read as 1, so a missing scale can never collapse the page to zero
                // size.
                if (_mainScale == 0)
                    _mainScale = 1;
                return _mainScale;
            }
            set
            {
                // Zero, negative and unchanged values are ignored without a notification; e.g.
                // assigning -0.5 leaves the scale at its current value.
                if (_mainScale != value && value > 0)
				{
                    _mainScale = value;
                    NotifyPropertyChanged("MainScale");
				}
            }
        }

        /// <summary>
        /// Stored in the static ErrorReportingService.LogsCount, not in this object.
        /// </summary>
        public int LogsCount
        {
            get { return ErrorReportingService.LogsCount; }
            set { ErrorReportingService.LogsCount = value; NotifyPropertyChanged("LogsCount"); }
        }

		/// <summary>
		/// Stored in the static CommonSettings.RemotePassword; this object holds no copy.
		/// </summary>
		public string RemotePassword
		{
			get { return AlvaVio.Framework.Core.Common.CommonSettings.RemotePassword; }
			set
			{
                CommonSettings.RemotePassword = value;
				NotifyPropertyChanged("RemotePassword");
			}
		}

        public bool ClientFullScreen
        {
            get { return CommonSettings.ClientFullScreen; }
            set { CommonSettings.ClientFullScreen = value; NotifyPropertyChanged("ClientFullScreen"); }
        }

        public string PathToBrowser
        {
            get { return CommonSettings.PathToBrowser; }
            set { CommonSettings.PathToBrowser = value; NotifyPropertyChanged("PathToBrowser"); }
        }
        public bool BrowserLog
        {
            get { return CommonSettings.BrowserLog; }
            set { CommonSettings.BrowserLog = value; NotifyPropertyChanged("BrowserLog"); }
        }

        /// <summary>
        /// Запрашивать все элементы у библиотеки в фоне, при открытии графического
        /// окна с символом БД.
        /// </summary>
        private bool _requestAllAtOpen;

		/// <summary>
        /// Получает или задает флаг запроса все элементы у библиотеки в фоне, при 
        /// открытии графического окна с символом БД.
		/// </summary>
        /// <value>
        /// <c>true</c>, если всегда запрашивать все элементы у библиотеки в 
        /// фоне, при открытии графического окна с символом БД, 
        /// в противном случае <c>false</c>/>.
		/// </value>
        public bool RequestAllAtOpen
        {
            get
            {
                return _requestAllAtOpen;
            }
            set
            {
                // Unlike most setters here, PropertyChanged is raised only when the value actually
                // changes.
                if (_requestAllAtOpen != value)
                {
                    _requestAllAtOpen = value;
                    NotifyPropertyChanged("RequestAllAtOpen");
                }
            }
        }
        public bool SimpleProperties
        {
            get { return CommonSettings.SimpleProperties; }
            set { CommonSettings.SimpleProperties = value; NotifyPropertyChanged("SimpleProperties"); }
        }

        /// <summary>
        /// The four margin sides are the stored data; _iconMargin is a cached Thickness built from
        /// them, and null means it must be rebuilt.
        /// </summary>
        private double _iconMarginLeft;
        private double _iconMarginTop;
        private double _iconMarginBottom;
        /// <summary>
        /// The initial cache (0, 0, 3, 0) agrees with the side fields: left, top and bottom 0,
        /// right 3.
        /// </summary>
        private Thickness? _iconMargin = new Thickness(0, 0, 3, 0);
        private double _iconMarginRight = 3;

        /// <summary>
		/// Получает или задает отступы для иконок.
		/// </summary>
		/// <value>Отступы для иконок.</value>
        public Thickness IconMargin
        {
            get
            {
                // Rebuilds the cache from the four sides in WPF Thickness order: left, top, right,
                // bottom.
                if (!_iconMargin.HasValue)
                    _iconMargin = new Thickness(IconMarginLeft, IconMarginTop, IconMarginRight, IconMarginBottom);
                return _iconMargin.Value;
            }
            // Splits the Thickness into the four side fields and clears the cache; only IconMargin
            // is notified, not the individual side properties.
            set
            {
                _iconMarginLeft = value.Left;
                _iconMarginTop = value.Top;
                _iconMarginRight = value.Right;
                _iconMarginBottom = value.Bottom;
                _iconMargin = null;
                this.NotifyPropertyChanged("IconMargin");
            }
        }

        public double IconMarginLeft
        {
            get => _iconMarginLeft;
            // Each side setter clears the cached Thickness and also notifies IconMargin, so
            // bindings to the whole margin refresh when one side changes.
            set
            {
                _iconMarginLeft = value;
                _iconMargin = null;
                NotifyPropertyChanged("IconMarginLeft");
                NotifyPropertyChanged(nameof(IconMargin));
            }
        }
        public double IconMarginRight
        {
            get => _iconMarginRight;
            set
            {
                _iconMarginRight = value;
                _iconMargin = null;
                NotifyPropertyChanged("IconMarginRight");
                NotifyPropertyChanged(nameof(IconMargin));
            }
        }
        public double IconMarginTop
        {
            get => _iconMarginTop;
            set
            {
                _iconMarginTop = value;
                _iconMargin = null;
                NotifyPropertyChanged("IconMarginTop");
                NotifyPropertyChanged(nameof(IconMargin));
            }
        }
        public double IconMarginBottom
        {
            get => _iconMarginBottom;
            set
            {
                _iconMarginBottom = value;
                _iconMargin = null;
                NotifyPropertyChanged("IconMarginBottom");
                NotifyPropertyChanged(nameof(IconMargin));
            }
        }

        private int _treshold = 2;
        public int Treshold
		{
			get
			{
				return _treshold;
			}
			set
			{
                _treshold = value; NotifyPropertyChanged("Treshold");
			}
		}
        
        /// <summary>
		/// Получает или задает отображаемые последние бд линкс.
		/// </summary>
		/// <value>Отображаемые последние бд линкс.</value>
        public ProjectInfoCollection RecentProjects
        {
            // Created empty on first read; the setter raises no notification, and assigning null
            // makes the next read create a new empty collection.
            get
            {
				if (_recentProjects == null)
                    _recentProjects = new ProjectInfoCollection();
                return _recentProjects;
            }
            set { _recentProjects = value; }
        }

	    private string _currentDesignerTheme;
        public string CurrentDesignerTheme
        {
            get
            {
                // A null theme resets both values: the theme becomes "Default" and the color is
                // reread from the application settings, which can itself be null when
                // AppStatic.Instance or its Settings is null.
                if (_currentDesignerTheme == null)
				{
                    _currentDesignerTheme = "Default";
                    _currentDesignerColor = AppStatic.Instance?.Settings?.Theme;
				}
                return _currentDesignerTheme;
            }
            set
            {
                // The comparison reads through the getter, so a null backing field is initialised
                // before the new theme is compared.
                if (CurrentDesignerTheme != value)
                {
                    var color = _currentDesignerTheme;
                    _currentDesignerTheme = value;
                    // The theme is reloaded with the stored color field as it is at this moment,
                    // which may still be null.
                    ThemeHelper.LoadTheme(_currentDesignerTheme, _currentDesignerColor);
                    NotifyPropertyChanged("CurrentDesignerTheme");
                }
            }
        }

        private string _currentDesignerColor;
        public string CurrentDesignerColor
        {
            get
            {
                // A null color likewise resets the theme to "Default" and rereads the color from
                // the application settings; if that source is null, the check runs again on every
                // read.
                if (_currentDesignerColor == null)
                {
                    _currentDesignerTheme = "Default";
                    _currentDesignerColor = AppStatic.Instance?.Settings?.Theme;
                }
                return _currentDesignerColor;
            }
            set
            {
                if (CurrentDesignerColor != value)
                {
                    var theme = _currentDesignerColor;
                    _currentDesignerColor = value;
                    string col = value;
                    // Loads the theme with the current theme field and the new color;
                    // PropertyChanged is raised only after the load.
                    ThemeHelper.LoadTheme(_currentDesignerTheme, col);
                    NotifyPropertyChanged("CurrentDesignerColor");
                }
            }
        }


        public string LocalizedCurrentDesignerColor
        {
            get
            {
                // Maps the internal color names "Dark" and "Metallic" to localized resource text
                // for display; any other name is shown unchanged.
                switch (CurrentDesignerColor)
                {
                    case "Dark":
                        return Properties.Resources.DarkTheme;
                    case "Metallic":
                        return Properties.Resources.MetallicTheme;
                    default:
                        return CurrentDesignerColor;
                }
            }
            set
            {
                // Converts localized text back to the internal name before assigning; e.g. the
                // localized dark text becomes "Dark" and is passed to CurrentDesignerColor, which
                // does nothing if the color is already "Dark".
                if (CurrentDesignerColor != value)
                {
                    if (value == Properties.Resources.DarkTheme)
                        value = "Dark";
                    if (value == Properties.Resources.MetallicTheme)
                        value = "Metallic";
                    CurrentDesignerColor = value;
                }
            }
        }

        private double _klemmnikInWidth = 250;
        /// <summary>
		/// Получает или задает Размеры входного поля в узле неподключенных блоков.
		/// </summary>
        /// <remarks>Размеры входного поля в узле неподключенных блоков.</remarks>
		public double KlemmnikInWidth
        {
            get
            {
                return _klemmnikInWidth;
            }
            set
            {
                _klemmnikInWidth = value;
                NotifyPropertyChanged("KlemmnikInWidth");
            }
        }

        private double _klemmnikOutWidth = 250;
        /// <summary>
		/// Получает или задает Размеры выходного поля в узле неподключенных блоков.
		/// </summary>
        /// <remarks>Размеры выходного поля в узле неподключенных блоков.</remarks>
		public double KlemmnikOutWidth
        {
            get
            {
                return _klemmnikOutWidth;
            }
            set
            {
                _klemmnikOutWidth = value;
                NotifyPropertyChanged("KlemmnikOutWidth");
            }
        }



        private double _gridNameWidth = 120;
        /// <summary>
        /// Получает или задает ширину столбца имени у свойств НАКа.
        /// </summary>
        /// <remarks>Ширина столбца имени у свойств НАКа.</remarks>
        public double GridNameWidth
        {
            get
            {
                // A stored 0 is read as the default width of 120; other values, including negative
                // ones, pass through.
                if (_gridNameWidth == 0)
                    _gridNameWidth = 120;
                return _gridNameWidth;
            }
            set
            {
                _gridNameWidth = value;
                NotifyPropertyChanged("GridNameWidth");
            }
        }

        private int _intellisenseLength = 3;
        /// <summary>
        /// Получает или задает длину подсказки.
        /// </summary>
        /// <remarks>Длина подсказки.</remarks>
        public int IntellisenseLength
        {
            get
            {
                // A stored 0 is read as the default of 3.
                if (_intellisenseLength == 0)
                    _intellisenseLength = 3;
                return _intellisenseLength;
            }
            set
            {
                _intellisenseLength = value;
                NotifyPropertyChanged("IntellisenseLength");
            }
        }


        public bool DisableControllerAuthorization
		{
			get { return CommonSettings.DisableControllerAuthorization; }
			set
			{
                CommonSettings.DisableControllerAuthorization = value;
				NotifyPropertyChanged("DisableControllerAuthorization");
			}
		}

        /// <summary>
        /// Stored in the static ItemInstance.UsePropertyCache, so it affects every item instance in
        /// the process.
        /// </summary>
        public bool UsePropertyCache
        {
            get { return ItemInstance.UsePropertyCache; }
            set
            {
                ItemInstance.UsePropertyCache = value;
                NotifyPropertyChanged("UsePropertyCache");
            }
        }

        private bool _fixedIconSize = true;
        /// <summary>
        /// Получает или задает фиксированного размера иконки.
        /// </summary>
        /// <remarks>Фиксированного размера иконки.</remarks>
        public bool FixedIconSize
        {
            get
            {
                return _fixedIconSize;
            }
            set
            {
                _fixedIconSize = value;
                NotifyPropertyChanged("FixedIconSize");
            }
        }

        private double _iconWidth = 16;
        public double IconWidth
        {
            get
            {
                return _iconWidth;
            }
            set
            {
                _iconWidth = value; 
                // Besides storing the width, pushes it to the shared VectorConst instance's SizeX.
                VectorConst.Instance.SizeX = value;
                NotifyPropertyChanged("IconWidth");
            }
        }

        private double _iconHeight = 16;
        public double IconHeight
        {
            get
            {
                return _iconHeight;
            }
            set
            {
                _iconHeight = value;
                // Likewise pushes the height to VectorConst's SizeY.
                VectorConst.Instance.SizeY = value;
                NotifyPropertyChanged("IconHeight");
            }
        }

        private bool _disableFilters;
		public bool DisableFilters
		{
			get { return _disableFilters; }
			set
			{
				_disableFilters = value;
				NotifyPropertyChanged("DisableFilters");
			}
		}

        private bool _useAsync;
        /// <summary>
        /// Флаг, определяющий использование в беграунд потоке при загузке
        /// значений свойств.
        /// </summary>
        public bool UseAsync
        {
            get { return false; }
            set
            {
                _useAsync = value;
                NotifyPropertyChanged("UseAsync");
            }
        }

        public bool SyncTrees
        {
            get { return CommonSettings.SyncTrees; }
            set
            {
                CommonSettings.SyncTrees = value;
                NotifyPropertyChanged("SyncTrees");
            }
        }

        /// <summary>
        /// The properties down to BackgroundCheck forward to static members of other services; none
        /// keeps a private copy here.
        /// </summary>
        public bool IsDebugProfile
        {
            get { return CommonSettings.IsDebugProfile; }
            set
            {
                CommonSettings.IsDebugProfile = value;
                NotifyPropertyChanged("IsDebugProfile");
            }
        }

        public bool WrapFuncAsFB
        {
            get { return CommonSettings.WrapFuncAsFB; }
            set
            {
                CommonSettings.WrapFuncAsFB = value;
                NotifyPropertyChanged("WrapFuncAsFB");
            }
        }
        
        public bool ShowSystemProperties
        {
            // Stored in the static ItemPropertiesSetService.ShowSystemProperties.
            get { return ItemPropertiesSetService.ShowSystemProperties; }
            set
            {
                ItemPropertiesSetService.ShowSystemProperties = value;
                NotifyPropertyChanged("ShowSystemProperties");
            }
        }

        private bool _showDetailHistory;
        public bool ShowDetailHistory
		{
			get { return _showDetailHistory; }
			set
			{
				_showDetailHistory = value;
				NotifyPropertyChanged("ShowDetailHistory");
			}
		}

        private bool _backLoadScheme;
        public bool BackLoadScheme
		{
			get { return _backLoadScheme; }
			set
			{
				_backLoadScheme = value;
				NotifyPropertyChanged("BackLoadScheme");
			}
		}

        private bool _isIntellisenseEnabled = true;
        public bool IsIntellisenseEnabled
        {
            get { return _isIntellisenseEnabled; }
            set
            {
                _isIntellisenseEnabled = value;
                NotifyPropertyChanged("IsIntellisenseEnabled");
            }
        }

        private bool _restoreContext = true;
        public bool RestoreContext
        {
            get { return _restoreContext; }
            set
            {
                _restoreContext = value;
		        NotifyPropertyChanged("RestoreContext");
            }
        }
        private bool _wrapText;
        public bool WrapText
        {
            get { return _wrapText; }
            set
            {
                _wrapText = value;
                NotifyPropertyChanged("WrapText");
            }
        }
        /// <summary>
        /// Maps to LoggingService.Debug; the name CheckState does not match the flag it controls.
        /// </summary>
        public bool CheckState
		{
			get { return LoggingService.Debug; }
			set
			{
				LoggingService.Debug = value;
				NotifyPropertyChanged("CheckState");
			}
		}
		public bool EnableRTLog
		{
			get { return LoggingService.EnableRTLog; }
			set
			{
				LoggingService.EnableRTLog = value;
				NotifyPropertyChanged("EnableRTLog");
			}
		}


        private int _maxUndoSize = 500;
        
        #region Undo/Redo
        public int MaxUndoSize
        {
            get
            {
                return _maxUndoSize;
            }
            set
            {
                _maxUndoSize = value;
                NotifyPropertyChanged("MaxUndoSize");
            }
        }
        #endregion

        private bool _linkHover = true;
        public bool LinkHover
        {
            get { return _linkHover; }
            set
            {
                _linkHover = value;
                NotifyPropertyChanged("LinkHover");
            }
        }
        

        private bool _anyLinkHover = true;
        public bool AnyLinkHover
        {
            get { return _anyLinkHover; }
            set
            {
                _anyLinkHover = value;
                NotifyPropertyChanged("AnyLinkHover");
            }
        }


        private bool _inheritHover;
        public bool InheritHover
        {
            get { return _inheritHover; }
            set
            {
                _inheritHover = value;
                NotifyPropertyChanged("InheritHover");
            }
        }

        private bool _logicHover = true;
        public bool LogicHover
        {
            get { return _logicHover; }
            set
            {
                _logicHover = value;
                NotifyPropertyChanged("LogicHover");
            }
        }

        /// <summary>
        /// Maps to LoggingService.Enable, the general logging switch.
        /// </summary>
        public bool DetailLog
        {
            get { return LoggingService.Enable; }
            set
            {
                LoggingService.Enable = value;
                NotifyPropertyChanged("DetailLog");
            }
        }

        /// <summary>
        /// MemoryLog and LeacksEnable both map to static flags on MemoryService.
        /// </summary>
        public bool MemoryLog
        {
            get { return MemoryService.EnableMemoryLog; }
            set
            {
                MemoryService.EnableMemoryLog = value;
                NotifyPropertyChanged("MemoryLog");
            }
        }

        public bool LeacksEnable
        {
            get { return MemoryService.EnableCheckLeaks; }
            set
            {
                MemoryService.EnableCheckLeaks = value;
                NotifyPropertyChanged("LeacksEnable");
            }
        }

        public bool ShowErrorsEnabled
        {
            // Maps to a static UIService flag.
            get { return UIService.ShowErrorsEnabled; }
            set
            {
                UIService.ShowErrorsEnabled = value;
                NotifyPropertyChanged("ShowErrorsEnabled");
            }
        }

        public bool DatabaseLog
        {
            // Maps to FbClientSettings.TraceSql, the client setting from the FirebirdSql package
            // used here.
            get { return FbClientSettings.TraceSql; }
            set
            {
                FbClientSettings.TraceSql = value;
                NotifyPropertyChanged("DatabaseLog");
            }
        }

        public bool BackgroundCheck
        {
            get { return CommonSettings.BackgroundCheck; }
            set
            {
                CommonSettings.BackgroundCheck = value;
                NotifyPropertyChanged("BackgroundCheck");
            }
        }

        private double _fontSize;
        private string _fontName;
        public double FontSize
        {
            get
            {
                // The getter normalises the stored value and writes it back: 0 becomes 14, values
                // under 8 become 8 and values over 20 become 20. No notification is raised when
                // this happens.
                if (_fontSize == 0)
                    _fontSize = 14;
                else if (_fontSize < 8)
                    _fontSize = 8;
                else if (_fontSize > 20)
                    _fontSize = 20;
                return _fontSize;
            }
            set
            {
                // The raw value is stored unchecked; e.g. assigning 30 makes the next read return
                // 20.
                _fontSize = value;
                NotifyPropertyChanged("FontSize");
            }
        }

        public string FontName
        {
            get
            {
                // Null or empty falls back to "Arial"; ResetToDefaults sets "Open Sans"
                // explicitly, so this applies only when no name has been assigned.
                if (string.IsNullOrEmpty(_fontName))
                    _fontName = "Arial";
                return _fontName;
            }
            set
            {
                _fontName = value;
                NotifyPropertyChanged("FontName");
            }
        }
        private double _fontSizeTextEditor;
        private string _fontNameTextEditor;
        public double FontSizeTextEditor
        {
            get
            {
                // Same normalisation as FontSize with a default of 12: 0 gives 12, and the result
                // is clamped to 8..20.
                if (_fontSizeTextEditor == 0)
                    _fontSizeTextEditor = 12;
                if (_fontSizeTextEditor < 8)
                    _fontSizeTextEditor = 8;
                if (_fontSizeTextEditor > 20)
                    _fontSizeTextEditor = 20;
                return _fontSizeTextEditor;
            }
            set
            {
                _fontSizeTextEditor = value;
                // The two derived sizes are notified together with the base size, because they
                // have no setters of their own to raise events.
                NotifyPropertyChanged(nameof(FontSizeTextEditor));
                NotifyPropertyChanged(nameof(SemiFontSizeTextEditor));
                NotifyPropertyChanged(nameof(ThreeTwoFontSizeTextEditor));
            }
        }

        public double SemiFontSizeTextEditor

        {
            // Half the normalised text-editor size; e.g. 12 gives 6.
            get { return FontSizeTextEditor / 2; }
        }

        public double ThreeTwoFontSizeTextEditor
        {
            // One and a half times the normalised size; e.g. 12 gives 18.
            get { return FontSizeTextEditor * 3 / 2; }
        }

        public string FontNameTextEditor
        {
            get
            {
                // An empty name falls back to "Courier", which differs from the "Open Sans"
                // written by ResetToDefaults.
                if (string.IsNullOrEmpty(_fontNameTextEditor))
                    _fontNameTextEditor = "Courier";
                return _fontNameTextEditor;
            }
            set
            {
                _fontNameTextEditor = value;
                NotifyPropertyChanged("FontNameTextEditor");
            }
        }

        private double _gammaCorrection;
        public double GammaCorrection
        {
            get { return _gammaCorrection; }
            set
            {
                var oldValue = _gammaCorrection;
                _gammaCorrection = value;
                // Reloads the theme with the current theme and color on every assignment, even
                // when the value is unchanged.
                ThemeHelper.LoadTheme(CurrentDesignerTheme, CurrentDesignerColor);
                NotifyPropertyChanged(nameof(GammaCorrection));
            }
        }

        /// <summary>
        /// Представляет путь к папке с логами.
        /// </summary>
        public string ErrorReportsPath { get; set; }
     

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Invokes PropertyChanged event.
		/// </summary>
		/// <param name="name">Name of property which value changed.</param>
		protected void NotifyPropertyChanged(string name)
		{
			// Raises PropertyChanged only when there are subscribers; the name strings passed by
			// the setters must match the property names for bindings to refresh.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
	}
}
