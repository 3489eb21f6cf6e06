/*
 * A lookless WPF control for creating a new project: the user picks a configuration, a template
 * type, a store type and a folder, and the control keeps a ProjectInfo object in step with those
 * choices. Every dependency property shares one change callback, which mirrors the relevant value
 * into ProjectInfo, regenerates a free project name when the type changes, and records the folder
 * in editor settings. The callback then raises PropertyChanged under the same property name.
 * Routed commands bound in the constructor drive Save, folder selection, the default-folder
 * actions and Close. Save checks the store and sets IsCreated before closing the hosting
 * CreateProjectWindow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.UI.Commands;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Framework.UI.Windows;
using AlvaVio.Library;
using AlvaVio.Library.CustomWindows;
using System.IO;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Dialogs
{
	/// <summary>
	/// Диалог создания проекта
	/// </summary>
	public class CreateProjectDialog : UserControl, INotifyPropertyChanged
	{
		#region Dependency Properties

		/// <summary>
		/// The three IsSelect…Enabled flags default to true. Like every dependency property here, a
		/// change runs OnPropertyChanged, which ends by raising PropertyChanged.
		/// </summary>
		public static DependencyProperty IsSelectFolderEnabledProperty =
			DependencyProperty.Register("IsSelectFolderEnabled", typeof(bool), typeof(CreateProjectDialog),
			new PropertyMetadata(true, new PropertyChangedCallback(OnPropertyChanged)));

		public bool IsSelectFolderEnabled
		{
			get { return (bool)GetValue(IsSelectFolderEnabledProperty); }
			set { SetValue(IsSelectFolderEnabledProperty, value); }
		}
		
		public static DependencyProperty IsSelectTypeEnabledProperty =
			DependencyProperty.Register("IsSelectTypeEnabled", typeof(bool), typeof(CreateProjectDialog),
			new PropertyMetadata(true, new PropertyChangedCallback(OnPropertyChanged)));

		public bool IsSelectTypeEnabled
		{
			get { return (bool)GetValue(IsSelectTypeEnabledProperty); }
			set { SetValue(IsSelectTypeEnabledProperty, value); }
		}

		public static DependencyProperty IsSelectConfigEnabledProperty =
			DependencyProperty.Register("IsSelectConfigEnabled", typeof(bool), typeof(CreateProjectDialog),
			new PropertyMetadata(true, new PropertyChangedCallback(OnPropertyChanged)));

		public bool IsSelectConfigEnabled
		{
			get { return (bool)GetValue(IsSelectConfigEnabledProperty); }
			set { SetValue(IsSelectConfigEnabledProperty, value); }
		}

		/// <summary>
		/// Default folder entries per project type, searched by the two default-folder commands. It
		/// has no default value, so it stays null until the host assigns it.
		/// </summary>
		public static DependencyProperty ProjectsDefaultFolderProperty =
			DependencyProperty.Register("ProjectsDefaultFolder", typeof(StoreProj[]), typeof(CreateProjectDialog), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));
		public StoreProj[] ProjectsDefaultFolder
		{
			get { return (StoreProj[])GetValue(ProjectsDefaultFolderProperty); }
			set { SetValue(ProjectsDefaultFolderProperty, value); }
		}

		public static DependencyProperty ProjectsCurrentLocationProperty =
			DependencyProperty.Register("ProjectsCurrentLocation", typeof(string), typeof(CreateProjectDialog), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));

		public string ProjectsCurrentLocation
		{
			get { return (string)GetValue(ProjectsCurrentLocationProperty); }
			set { SetValue(ProjectsCurrentLocationProperty, value); }
		}

		/// <summary>
		/// Read straight from AppStatic on each get. No change notification is raised for it.
		/// </summary>
		public List<string> ProjectConfigurations
		{
			get { return AppStatic.Instance.Configurations; }
		}

		/// <summary>
		/// True only for two or more configurations; with exactly one it is false.
		/// </summary>
		public bool ProjectConfigurationsMoreThanOne
		{
			get { return AppStatic.Instance.Configurations.Count > 1; }
		}

		public static DependencyProperty SelectedConfigurationProperty =
			DependencyProperty.Register("SelectedConfiguration", typeof(string), typeof(CreateProjectDialog), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));
		public string SelectedConfiguration
		{
			get { return (string)GetValue(SelectedConfigurationProperty); }
			set { SetValue(SelectedConfigurationProperty, value); }
		}

		public static DependencyProperty ProjectInfoProperty =
			DependencyProperty.Register("ProjectInfo", typeof(ProjectInfo), typeof(CreateProjectDialog), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));
		public ProjectInfo ProjectInfo
		{
			get { return (ProjectInfo)GetValue(ProjectInfoProperty); }
			set { SetValue(ProjectInfoProperty, value); }
		}

		/// <summary>
		/// Returns the first name of the form base + " " + index, counting up from 1, that
		/// ProjectHelper.CheckIfExist reports as free in the given location and store.
		/// </summary>
		public static string GenerateProjectName(string BaseName, Core.Services.Store.StoreService storeService, string location)
		{
			try
			{
				// The base comes from the resource string whatever value is passed in, so every
				// template type draws from the same numbered sequence.
				BaseName = Properties.Resources.AppStatic_NewProjectName_Проект;
				int newProjectNameIndex = 1;
				// For example, if "base 1" and "base 2" exist but "base 3" does not, the loop
				// checks three names and returns "base 3".
				while (true)
				{
					string allegedName = BaseName + " " + newProjectNameIndex;
					bool res = ProjectHelper.CheckIfExist(location, allegedName, storeService);
					if (!res)
						return allegedName;

					newProjectNameIndex++;
				}
			}
			catch (Exception ex)
			{
				// If any existence check throws, the error is logged and the configured
				// NewProjectName is returned without a number.
				TimedTrace.WriteException(false, ex);
				return AppStatic.Instance.Settings.NewProjectName;
			}
		}

		/// <summary>
		/// It has no default value; the constructor sets it to the first registered store type.
		/// </summary>
		public static DependencyProperty ProjectStoreTypeProperty =
			DependencyProperty.Register("ProjectStoreType", typeof(StoreType), typeof(CreateProjectDialog), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));

		/// <summary>
		/// Builds a fresh array from TypesManager on every read, so a binding that reads it again
		/// sees the current registry.
		/// </summary>
		public StoreType[] StoreTypes
		{
			get
			{
				List<StoreType> storeTypes = new List<StoreType>();
				foreach (var storeType in TypesManager.Instance.StoreTypes)
				{
					storeTypes.Add(storeType);
				}
				return storeTypes.ToArray();
			}
		}

		public StoreType ProjectStoreType
		{
			get { return (StoreType)GetValue(ProjectStoreTypeProperty); }
			set { SetValue(ProjectStoreTypeProperty, value); }
		}

		/// <summary>
		/// Assigning the public field directly skips the PropertyChanged raised by the property
		/// setter.
		/// </summary>
		public ProjectTemplateType[] _projectTypes;
		public ProjectTemplateType[] ProjectTypes
		{
			get { return _projectTypes; }
			set { _projectTypes = value; NotifyPropertyChanged("ProjectTypes"); }
		}

		public static DependencyProperty ProjectTypeProperty =
			DependencyProperty.Register("ProjectType", typeof(ProjectTemplateType), typeof(CreateProjectDialog), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));

		public ProjectTemplateType ProjectType
		{
			get { return (ProjectTemplateType)GetValue(ProjectTypeProperty); }
			set { SetValue(ProjectTypeProperty, value); }
		}

		#endregion

		/// <summary>
		/// Runs for every dependency property of the dialog. Cases that touch ProjectInfo do
		/// nothing while it is null, which is the state during the constructor until ProjectInfo
		/// itself is assigned.
		/// </summary>
		protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CreateProjectDialog projectDialog = (CreateProjectDialog)d;
			switch (e.Property.Name)
			{
				// A newly assigned ProjectInfo receives the dialog's current store type, template
				// type name and location. This overwrites any values it was created with.
				case "ProjectInfo":
					if (projectDialog.ProjectInfo != null)
					{
						projectDialog.ProjectInfo.StoreType = projectDialog.ProjectStoreType;
						projectDialog.ProjectInfo.TypeName = projectDialog.ProjectType.TypeName;
						projectDialog.ProjectInfo.ProjectLocation = projectDialog.ProjectsCurrentLocation;
					}
					break;
				// the store the dialog's checks (name, read-only, exists) ask through ProjectInfo.StoreInstance
				case "ProjectStoreType":
					if (projectDialog.ProjectInfo != null)
						projectDialog.ProjectInfo.StoreType = projectDialog.ProjectStoreType;
					break;
				case "ProjectsCurrentLocation":
					if (projectDialog.ProjectInfo != null)
					{
						projectDialog.ProjectInfo.ProjectLocation = (string)e.NewValue;
					}

					// Also writes the path into the editor-settings CurrentFolder entry whose
					// store is the one AppStatic maps to the current project type. The chosen
					// folder is therefore remembered per store.
					var currentFolder = ProjectEditorSettings.Instance.CurrentFolder.FirstOrDefault(c => c.StoreName == AppStatic.Instance.GetStoreForProject(projectDialog.ProjectType.ProjectType));
					if (currentFolder != null)
						currentFolder.Path = (string)e.NewValue;

					break;
				case "ProjectType":
					if (projectDialog.ProjectInfo != null)
					{
						ProjectTemplateType type = e.NewValue as ProjectTemplateType;
						// The StoreInstance obtained here is disposed when this block ends, after
						// the name has been generated.
						using (projectDialog.ProjectInfo.StoreInstance)
						{
							if (type != null)
							{
								projectDialog.ProjectInfo.TypeName = type.TypeName;
								// Assigning the location re-enters this callback through the
								// ProjectsCurrentLocation case. ProjectInfo and settings therefore
								// already hold the type's path before the name is generated
								// against it.
								projectDialog.ProjectsCurrentLocation = AppStatic.Instance.GetPathForProject(type.ProjectType);
							}

							if (type != null)
							using (StoreInstance storeInstance = projectDialog.ProjectInfo.StoreInstance)
							{
								projectDialog.ProjectInfo.ProjectName = GenerateProjectName(type.DisplayName, storeInstance.StoreService, projectDialog.ProjectsCurrentLocation);
							}
						}
					}
					
					break;
				case "SelectedConfiguration":
					if (projectDialog.IsSelectConfigEnabled)
					{
						// The template types come from the configuration file for the chosen
						// configuration.
						projectDialog.ProjectTypes = ProjectInfo
							.GetProjectBrowsableTypes(AppStatic.Instance.Settings.ConfigPath, projectDialog.SelectedConfiguration);

						// With zero or one type there is nothing to choose, so the type selector
						// is disabled.
						if (projectDialog.ProjectTypes.Count() <= 1)
							projectDialog.IsSelectTypeEnabled = false;

						// The type with the lowest Order becomes current. This also regenerates
						// the project name.
						projectDialog.SetProjectType(projectDialog.ProjectTypes.OrderBy(type => type.Order).FirstOrDefault());
						projectDialog.ProjectInfo.ProjectConfiguration = projectDialog.SelectedConfiguration;
					}
					else
					{
						// With configuration selection disabled, the default template and the
						// application-wide configuration are used instead.
						projectDialog.SetProjectType(TypesManager.Instance.DefaultProjectTemplate);
						projectDialog.ProjectInfo.ProjectConfiguration = AppStatic.Instance.SelectedConfiguration;
					}
					break;
				default: break;
			}

			// Raised for every dependency property, including ones without a case, so
			// INotifyPropertyChanged listeners see each change.
			projectDialog.NotifyPropertyChanged(e.Property.Name);
		}

		/// <summary>
		/// Setting ProjectType fires its callback only when the value actually changes. The
		/// explicit TypeName and name assignments below make the same template still refresh
		/// ProjectInfo.
		/// </summary>
		private void SetProjectType(ProjectTemplateType type)
		{
			ProjectType = type;
			ProjectInfo.TypeName = type.TypeName;
			using (StoreInstance storeInstance = ProjectInfo.StoreInstance)
			{
				// Runs after ProjectType was set, so ProjectsCurrentLocation already holds the new
				// type's path when uniqueness is checked.
				ProjectInfo.ProjectName =
					GenerateProjectName(type.DisplayName, storeInstance.StoreService, ProjectsCurrentLocation);
			}
		}

		/// <summary>
		/// The dialog itself is the command target; any other sender is ignored.
		/// </summary>
		private static void SaveCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			CreateProjectDialog projectDialog = sender as CreateProjectDialog;
			if (projectDialog != null)
				projectDialog.SaveCommand();
		}

		/// <summary>
		/// Save stays disabled until every check passes. Any exception, including a null
		/// ProjectInfo, disables it as well.
		/// </summary>
		private void SaveCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			try
			{
				//Проверить параметры проекта
				if (string.IsNullOrEmpty(ProjectInfo.ProjectName))
				{
					// Имя проекта не должно быть пустой строкой
					e.CanExecute = false;
					return;
				}

				if (string.IsNullOrEmpty(ProjectInfo.ProjectLocation))
				{
					// Папка проекта не должна быть пустой строкой
					e.CanExecute = false;
					return;
				}
				// Any character from Path.GetInvalidPathChars anywhere in the folder disables
				// saving.
				if (ProjectInfo.ProjectLocation.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
				{
					//Папка проекта не должна быть запрещена
					e.CanExecute = false;
					return;
				}
				Uri location;
				// A rooted path such as C:\Projects parses as an absolute file URI. A relative one
				// such as Projects does not, so it is rejected.
				if (!Uri.TryCreate(ProjectInfo.ProjectLocation, UriKind.Absolute, out location))
				{
					//Должен быть абсолютный путь
					e.CanExecute = false;
					return;
				}
				try
				{
					// The location counts as a network path when TypesManager.ResolvePath returns
					// a different string from the one given. If resolving throws, saving is
					// disabled too.
					var isNetworkPath = TypesManager.ResolvePath(ProjectInfo.ProjectLocation) != ProjectInfo.ProjectLocation;
					if (isNetworkPath)
					{
						//Сетевой путь
						e.CanExecute = false;
						return;
					}
				}
				catch
				{
					e.CanExecute = false;
					return;
				}

				if (string.IsNullOrEmpty(ProjectInfo.TypeName))
				{
					e.CanExecute = false;
					return;
				}
				if (ProjectStoreType == null)
				{
					e.CanExecute = false;
					return;
				}
			}
			catch (Exception)
			{
				e.CanExecute = false;
				return;
			}

			e.CanExecute = true;
		}

		/// <summary>
		/// The store instance is held for the whole check and disposed on every exit path. Each
		/// early return leaves the dialog open with IsCreated still false.
		/// </summary>
		private void SaveCommand()
		{
			using (StoreInstance storeInstance = ProjectInfo.StoreInstance)
			{
				var parentWindow = ProjectHelper.GetOwnerWindow(this);
				try
				{
					bool isReadOnly = ProjectHelper.CheckIfReadOnly(ProjectInfo);
					if (isReadOnly)
					{
						var showMessageWindow = new ShowMessageWindow
							{
								Message = AppStatic.Instance.Settings.CreateBlockedProjectMessage,
								Owner = parentWindow
							};
						showMessageWindow.ShowDialog();
						return;
					}

					// The store is first pointed at the folder and name. Only then are the name
					// checked and IsProjectExists read, so the existence answer refers to this
					// project.
					storeInstance.StoreService.SetLocationByProjectName(ProjectsCurrentLocation, ProjectInfo.ProjectName);
					storeInstance.StoreService.CheckProjectNameValid(null);
					var exist = storeInstance.StoreService.IsProjectExists;

					if (exist)
					{
						var showMessage = new YesNoWindow
							{
								Title = ProjectInfo.ProjectName,
								Message = AppStatic.Instance.Settings.RewriteExistProjectRequest,
								Owner = parentWindow,
								YesButtonName = Properties.Resources.CreateProjectDialog_SaveCommand_Да,
								NoButtonName = Properties.Resources.CreateProjectDialog_SaveCommand_Нет
							};
						showMessage.ShowDialog();
						// A window closed without an answer has a null Result and is treated like
						// No.
						if (!showMessage.Result.HasValue || !showMessage.Result.Value)
							return;
					}

					// Set before Close so the code that opened the window can read it once the
					// window has closed.
					IsCreated = true;
					this.Close();
				}
				catch (Exception ex)
				{
					// Failures from the store are logged and shown with their own message, and the
					// dialog stays open.
					TimedTrace.WriteException(false, ex);
					var showMessage = new ShowMessageWindow
						{
							Message = ex.Message,
							Owner = parentWindow
						};
					showMessage.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Set to true only by SaveCommand after every check has passed.
		/// </summary>
		public bool IsCreated;

		private static void SelectFolderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			CreateProjectDialog projectDialog = sender as CreateProjectDialog;
			if (projectDialog != null)
				projectDialog.SelectFolderCommand();
		}

		private void SelectFolderCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void SelectFolderCommand()
		{
			// The browser starts at the current location. Its result is not checked, and on Cancel
			// SelectedPath keeps that starting value.
			System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog
			{
				SelectedPath = ProjectsCurrentLocation
			};

			dialog.ShowDialog();
			// Assigning the location runs the callback, which updates ProjectInfo and the
			// per-store settings entry.
			ProjectsCurrentLocation = dialog.SelectedPath;
		}

		private static void SetDefaultFolderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			CreateProjectDialog projectDialog = sender as CreateProjectDialog;
			if (projectDialog != null)
				projectDialog.SelectDefaultFolderCommand();
		}

		private void SetDefaultFolderCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void SelectDefaultFolderCommand()
		{
			// Picks the first default entry whose project type the current template's ProjectType
			// Is. It does nothing when no template type is set or no entry matches.
			var folder =
				ProjectsDefaultFolder.FirstOrDefault(
					c => ProjectType != null && ProjectType.ProjectType != null && ProjectType.ProjectType.Is(c.ProjectType));
			if (folder != null)
				ProjectsCurrentLocation = folder.Path;
		}

		private static void SetFolderAsDefaultFolderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			CreateProjectDialog projectDialog = sender as CreateProjectDialog;
			if (projectDialog != null)
				projectDialog.SetFolderAsDefaultFolderCommand();
		}

		private void SetFolderAsDefaultFolderCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void SetFolderAsDefaultFolderCommand()
		{
			// Reverse of SelectDefaultFolderCommand: the current folder is stored into the
			// matching default entry. The match here is made on ProjectInfo.ProjectType.
			var folder = ProjectsDefaultFolder.FirstOrDefault(c => ProjectInfo.ProjectType.Is(c.ProjectType));
			if (folder != null)
				folder.Path = ProjectsCurrentLocation;
		}

		private static void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			((CreateProjectDialog)sender).Close();
		}

		public void Close()
		{
			// Closes only when the control is hosted in a CreateProjectWindow. In any other
			// window, or with no window, nothing happens.
			Window w = Window.GetWindow((DependencyObject)this);
			if (w is CreateProjectWindow)
				w.Close();
		}

		/// <summary>
		/// Инициализация
		/// </summary>
		public void InitializeProjectCommands()
		{
			CommandBindings.Add(new CommandBinding(ApplicationCommands.Save, SaveCommand_Executed, SaveCommand_CanExecute));
			CommandBindings.Add(new CommandBinding(FileCommands.SelectFolder, SelectFolderCommand_Executed, SelectFolderCommand_CanExecute));
			CommandBindings.Add(new CommandBinding(FileCommands.SetDefaultFolder, SetDefaultFolderCommand_Executed, SetDefaultFolderCommand_CanExecute));
			CommandBindings.Add(new CommandBinding(FileCommands.SetFolderAsDefaultFolder, SetFolderAsDefaultFolderCommand_Executed, SetFolderAsDefaultFolderCommand_CanExecute));
			// Close is bound without a CanExecute handler, so it is always available.
			CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, CloseCommand_Executed));
		}

		static CreateProjectDialog()
		{
			// Points the default style key at this type, so the control's look comes from the
			// theme style keyed to CreateProjectDialog.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(CreateProjectDialog), new FrameworkPropertyMetadata(typeof(CreateProjectDialog)));
		}

		public CreateProjectDialog()
			: base()
		{
			InitializeProjectCommands();

			// The store type and project type are set before ProjectInfo because the ProjectInfo
			// callback reads both. While ProjectInfo is still null, their own callbacks only raise
			// PropertyChanged.
			ProjectStoreType = TypesManager.Instance.StoreTypes.FirstOrDefault();
			ProjectType = TypesManager.Instance.DefaultProjectTemplate;
			// Setting ProjectInfo runs its callback, which gives it the store and copies TypeName from
			// ProjectType and the location, still null at this point, over the initializer values.
			ProjectInfo = new ProjectInfo
				{
					ProjectLocation = ProjectsCurrentLocation,
					TypeName = TypesManager.Instance.DefaultProjectType.TypeName
				};
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// With no subscribers, nothing is raised.
		/// </summary>
		protected void NotifyPropertyChanged(String s)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(s));
		}

		#endregion
	}
}
