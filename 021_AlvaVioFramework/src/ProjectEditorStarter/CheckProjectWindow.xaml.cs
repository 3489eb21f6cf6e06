/*
 * Single-instance window that lists errors found when a project is checked. Instance creates the
 * window lazily, and the Closing handler clears the static field so the next access builds a new
 * window. Assigning Errors binds the list control to it. The check button runs the project check
 * again, shows a confirmation through IUIService and closes the window. The copy button puts all
 * errors on the clipboard, one per line.
 */
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Collections.Generic;

using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library.Windows;
using AlvaVio.Framework.UI.Windows;
using AlvaVio.Framework.UI.Properties;

namespace AlvaVio.Framework.ProjectEditorStarter
{
	/// <summary>
	/// Interaction logic for CheckProjectWindow.xaml
	/// </summary>
	public partial class CheckProjectWindow
	{
		public ProjectInstance Project
		{
			get;
			set;
		}

		List<string> _errors;
		public List<string> Errors
		{
			get { return _errors; }
			set
			{
				_errors = value;
				// The control is bound to this list reference, and a List<string> raises no change
				// events, so assigning a new list is what refreshes the view.
				List.ItemsSource = Errors;
			}
		}

		static CheckProjectWindow _instance;
		public static CheckProjectWindow Instance
		{
			get
			{
				return _instance ?? (_instance = new CheckProjectWindow());
			}
		}

		/// <summary>
		/// Конструктор окна ошибок
		/// </summary>
		public CheckProjectWindow()
		{
			InitializeComponent();
			Closing += ErrorWindow_Closing;
			(Content as FrameworkElement).LayoutTransform = AboutWindow.GetTransform();
		}

		/// <summary>
		/// Закрытие окна ошибок
		/// </summary>
		private static void ErrorWindow_Closing(object sender, CancelEventArgs e)
		{
			// A closed WPF window cannot be shown again, so the static field is cleared and
			// Instance then creates a new window.
			_instance = null;
		}

		/// <summary>
		/// Проверка проекта
		/// </summary>
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			if (Project != null)
			{
					// The check is run with true and its result replaces Errors before the message
					// is shown and the window closes.
					Errors = Project.ManagementService.CheckProject(true);
					IUIService uiService = SystemServices.Instance.GetService<IUIService>();
					uiService.Show(UI.Properties.Resources.CheckProjectWindow_Button_Click_Проверка, UI.Properties.Resources.CheckProjectWindow_Button_Click_Все_ошибки_исправлены, null);
					this.Close();
			}
		}

		/// <summary>
		/// Функция копирования ошибок в буфер обмена
		/// </summary>
		void CopyClick(object sender, RoutedEventArgs e)
		{
			StringBuilder buff = new StringBuilder();
			// Errors must be set before copying, because foreach over null throws. Each error is
			// followed by CRLF, so the errors "a" and "b" give "a\r\nb\r\n".
			foreach (string err in Errors)
			{
				buff.Append(err);
				buff.Append("\r\n");
			}
				Clipboard.SetData(DataFormats.UnicodeText, buff.ToString());
		}

		/// <summary>
		/// Закрытие окна
		/// </summary>
		private void Button_Click_1(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
