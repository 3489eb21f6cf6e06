/*
 * Builds the three menus a project toolbar binds to: one item per configuration to start a new
 * project, one per template type of the selected configuration, and one per recent project to
 * reopen it. Each property builds its collection on first read and keeps it, so later changes to
 * the configurations, the selected configuration or the recent list do not show. Clicking an item
 * passes its Header or Tag, with the owning window cast to ProjectEditorWindow, to ProjectHelper.
 */
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Framework.UI.Windows;
using Ribbon.Controls;
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls.Toolbars
{
	public class ProjectToolbar : Control
	{
		/// <summary>
		/// Cached collections stay null until their property is first read, and are never rebuilt
		/// after that.
		/// </summary>
		private MenuItemCollection projectConfigurationsMenu;
		private MenuItemCollection projectTypesMenu;
		private MenuItemCollection recentProjects;

		static ProjectToolbar()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ProjectToolbar), new FrameworkPropertyMetadata(typeof(ProjectToolbar)));
		}

		public MenuItemCollection ProjectConfigurationsMenu
		{
			get
			{
				if (projectConfigurationsMenu == null)
				{
					projectConfigurationsMenu = new MenuItemCollection();

					foreach (string text in AppStatic.Instance.Configurations)
					{
						MenuItem menuItem = new MenuItem
						{
							Header = text
						};
						projectConfigurationsMenu.Add(menuItem);
						menuItem.Click += menuItem_Click;
					}
				}
				return projectConfigurationsMenu;
			}
		}

		private void menuItem_Click(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if (menuItem != null)
			{
				// The Header here is the configuration name string set in
				// ProjectConfigurationsMenu.
				ProjectHelper.CreateNewProject(ProjectHelper.GetOwnerWindow(this) as ProjectEditorWindow, menuItem.Header.ToString(), false);
			}
		}

		private void menuItem2_Click(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if (menuItem != null)
			{
				// Header holds the ProjectTemplateType itself, so the template object, not its
				// text, reaches CreateNewProject. The configuration is whichever one is selected
				// at click time.
				ProjectHelper.CreateNewProject(ProjectHelper.GetOwnerWindow(this) as ProjectEditorWindow, AppStatic.Instance.SelectedConfiguration, false, menuItem.Header as ProjectTemplateType);
			}
		}

		private void menuItem3_Click(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if (menuItem != null)
			{
				// The ProjectInfo travels in Tag because Header holds only its display string.
				ProjectHelper.OpenProject(ProjectHelper.GetOwnerWindow(this) as ProjectEditorWindow, (menuItem.Tag as ProjectInfo), false, null);
			}
		}

		public MenuItemCollection ProjectTypesMenu
		{
			get
			{
				if (projectTypesMenu == null)
				{
					projectTypesMenu = new MenuItemCollection();
					ProjectTemplateType[] templates = ProjectInfo.GetProjectBrowsableTypes(AppStatic.Instance.Settings.ConfigPath, AppStatic.Instance.SelectedConfiguration);
					foreach (var template in templates)
					{
						MenuItem menuItem = new MenuItem
						{
							Header = template						
						};
						projectTypesMenu.Add(menuItem);
						menuItem.Click += menuItem2_Click;
					}
				}
				return projectTypesMenu;
			}
		}

		public MenuItemCollection RecentProjects
		{
			get
			{
				if (recentProjects == null)
				{
					recentProjects = new MenuItemCollection();

					foreach (ProjectInfo recentProject in ProjectEditorSettings.Instance.RecentProjects)
					{
						// Null entries in the stored recent list are skipped rather than shown as
						// empty items.
						if (recentProject != null)
						{
							MenuItem menuItem = new MenuItem
							{
								Header = recentProject.ToString(),
								Tag = recentProject
							};
							recentProjects.Add(menuItem);
							menuItem.Click += menuItem3_Click;
						}
					}
				}
				return recentProjects;
			}
		}
	}
}
