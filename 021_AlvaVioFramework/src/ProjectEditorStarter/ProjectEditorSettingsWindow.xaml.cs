/*
 * Settings dialog that edits ProjectEditorSettings.Instance directly. Init saves a snapshot of
 * those settings to a temporary file when the window is created. Cancel loads the snapshot back
 * into Instance, which throws away the edits; OK and the Close command keep them. Every one of
 * these paths then closes the window and deletes the temporary file.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;

using AlvaVio.Framework.UI.Settings;
using AlvaVio.Library;
using AlvaVio.Library.Windows;

namespace AlvaVio.Framework.ProjectEditorStarter
{
	/// <summary>
	/// Interaction logic for ProjectEditorSettingsWindow.xaml
	/// </summary>
	public partial class ProjectEditorSettingsWindow : CustomWindow
	{
		private string _tempFile;

		private void Init()
		{
			IsTransparent = true;
			Maximazable = false;
			Minimazable = false;
			SizeToContent = SizeToContent.WidthAndHeight;
			// Each window gets its own temporary file, which holds the snapshot used by Cancel.
			_tempFile = ApplicationHlp.GetASCIITempFileName();
			XmlSerializerCache.Save(ProjectEditorSettings.Instance, _tempFile);
		}

		public ProjectEditorSettingsWindow()
		{
			InitializeComponent();
			InitializeProjectCommands();
			Init();
		}

		public ProjectEditorSettingsWindow(Window win) : base(win)
		{
			InitializeComponent();
			InitializeProjectCommands();
			Init();
		}

		public void InitializeProjectCommands()
		{
			CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, CloseCommand_Executed));
		}

		/// <summary>
		/// The binding is registered on this window's CommandBindings, so the sender is the window
		/// itself.
		/// </summary>
		private static void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			((ProjectEditorSettingsWindow)sender).OnClose();
		}

		private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
		{
			OnClose();
		}

		private void Cancel_OnClick(object sender, RoutedEventArgs e)
		{
			// Replaces the edited settings with the copy saved when the window opened.
			ProjectEditorSettings.Instance = XmlSerializerCache.Load<ProjectEditorSettings>(_tempFile);
			OnClose();
		}

		void OnClose()
		{
			Close();
			File.Delete(_tempFile);
		}
	}
}
