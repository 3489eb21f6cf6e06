/*
 * A table control for editing the WatchCollection bound as its Source. It has three routed
 * commands that add a watch, delete one watch and clear all watches. These commands are created
 * once in the static constructor and bound at class level, so every WatchTable handles them.
 * Adding a watch needs the ProjectInstance stored in Tag so it can reach the WatchService.
 * Deleting and clearing first ask for confirmation in a modal Yes/No window owned by the main
 * window, then dispose the watches they remove.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlvaVio.Library.CustomControls;
using AlvaVio.Library.CustomWindows;
using AlvaVio.Framework.UI.Tables;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Controllers.RT.Services;
using SelbeLia.Controllers.RT.Services.ProjectManager;

namespace SelbeLia.Scheme.UI.Tables
{
	public class WatchTable : TableControl<WatchTable>
	{
		#region Dependency Properties

		/// <summary>
		/// Declared new, so it hides a base-class member of the same name; a change runs the
		/// OnPropertyChanged callback given in the metadata.
		/// </summary>
		public static new DependencyProperty ShortProperty = DependencyProperty.Register("Short",
			typeof(bool),
			typeof(WatchTable),
			new PropertyMetadata(OnPropertyChanged));

		public new bool Short
		{
			get { return (bool)GetValue(ShortProperty); }
			set { SetValue(ShortProperty, value); }
		}

		#endregion
		#region Constructors and Destructors

		static WatchTable()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(WatchTable),
				new FrameworkPropertyMetadata(typeof(WatchTable)));
			// The command bindings are registered here, once per class, so they already exist
			// before the first table is built.
			InitializeCommands();
		}

		#endregion

		public WatchTable()
		{
			Settings.RenamableHeaders = false;
			Settings.MultiSort = false;
			// Headers cannot be renamed and sorting uses one column at a time, with
			// ItemInstanceComparer as the default ordering.
			defaultComparer = new ItemInstanceComparer();
		}

		/// <summary>
		/// Открывает редактор наборов наблюдений проекта таблицы.
		/// </summary>
		public void EditWatches()
		{
			(Tag as ProjectInstance)?.GetService<WatchService>()?.EditWatches();
		}

		public override ViewBase GetView(string res)
		{
			// Looks the resource up by a ComponentResourceKey tied to WatchTable; returns null if
			// the key is missing or the resource is not a ViewBase.
			return TryFindResource(new ComponentResourceKey(typeof(WatchTable), res)) as ViewBase;
		}

		public override CollectionViewSource GetGroup(string res)
		{
			return TryFindResource(new ComponentResourceKey(typeof(WatchTable), res)) as CollectionViewSource;
		}

		#region Comands
		private static RoutedCommand addWatchCommmand;

		public static RoutedCommand AddWatchCommmand
		{
			get { return addWatchCommmand; }
		}
		private static RoutedCommand deleteWatchCommmand;

		public static RoutedCommand DeleteWatchCommmand
		{
			get { return deleteWatchCommmand; }
		}
		private static RoutedCommand clearWatchesCommmand;

		public static RoutedCommand ClearWatchesCommmand
		{
			get { return clearWatchesCommmand; }
		}
		private static void InitializeCommands()
		{
			addWatchCommmand = new RoutedCommand("AddWatch", typeof(WatchTable));
			CommandManager.RegisterClassCommandBinding(typeof(WatchTable), new CommandBinding(addWatchCommmand, OnAddWatchCommand));

			deleteWatchCommmand = new RoutedCommand("DeleteWatch", typeof(WatchTable));
			CommandManager.RegisterClassCommandBinding(typeof(WatchTable), new CommandBinding(deleteWatchCommmand, OnDeleteWatchCommand));

			clearWatchesCommmand = new RoutedCommand("ClearWatchesCommmand", typeof(WatchTable));
			// Only the clear command has a CanExecute handler, so add and delete are always
			// enabled.
			CommandManager.RegisterClassCommandBinding(typeof(WatchTable), new CommandBinding(clearWatchesCommmand, OnClearWatchesCommand, OnCanClearWatchesCommand));
		}

		private static void OnAddWatchCommand(object sender, ExecutedRoutedEventArgs e)
		{
			WatchTable prjtbl = sender as WatchTable;
			if (prjtbl == null)
			{
				return;
			}

			// Nothing is added unless Source is a WatchCollection, Tag holds a project and that
			// project has a WatchService; the new watch gets the localized default name.
			WatchCollection watches = prjtbl.Source as WatchCollection;
			if (watches != null)
			{
				ProjectInstance prj = prjtbl.Tag as ProjectInstance;
				if (prj == null)
				{
					return;
				}

				var service = prj.GetService<WatchService>();
				if (service == null)
				{
					return;
				}

				watches.Add(new Watch(service) {Name = SelbeLia.Controllers.RT.UI.Properties.Resources.WatchTable_OnAddWatchCommand_Наблюдение });
			}
		}

		private static void OnDeleteWatchCommand(object sender, ExecutedRoutedEventArgs e)
		{
			WatchTable prjtbl = sender as WatchTable;
			if (prjtbl == null)
			{
				return;
			}

			// The watch to delete comes from the DataContext of the element that raised the
			// command, such as a button inside a row, not from the table's selection.
			FrameworkElement element = e.OriginalSource as FrameworkElement;
			if (element == null)
			{
				return;
			}
			Watch watch = element.DataContext  as Watch;
			if (watch == null)
			{
				return;
			}

			WatchCollection watches = prjtbl.Source as WatchCollection;
			if (watches != null)
			{
				YesNoWindow window = new YesNoWindow();
				window.Title = SelbeLia.Controllers.RT.UI.Properties.Resources.WatchTable_OnDeleteWatchCollectionCommand_Подтверждение;
				window.Message = string.Format(SelbeLia.Controllers.RT.UI.Properties.Resources.WatchTable_OnDeleteWatchCommand_Удалить_наблюдение__0___, watch.Name);
				window.Owner = Application.Current.MainWindow;
				window.YesButtonName = SelbeLia.Controllers.RT.UI.Properties.Resources.WatchTable_OnDeleteWatchCollectionCommand_Да;
				window.NoButtonName = SelbeLia.Controllers.RT.UI.Properties.Resources.WatchTable_OnDeleteWatchCollectionCommand_Нет;
				window.ShowDialog();
				// A null result, for example when the window is closed without an answer, counts
				// as No, just like an explicit false.
				if (!window.Result.HasValue || (window.Result.Value == false))
				{
					return;
				}
				// The watch is removed from the collection before it is disposed.
				watches.Remove(watch);
				watch.Dispose();
			}
		}

		private static void OnCanClearWatchesCommand(object sender, CanExecuteRoutedEventArgs e)
		{
			WatchTable watchtbl = sender as WatchTable;
			if (watchtbl == null)
			{
				return;
			}

			WatchCollection watches = watchtbl.Source as WatchCollection;
			// Enabled only when Source is a WatchCollection holding at least one watch; for
			// example, Count 0 disables the command.
			if ((watches != null) && (watches.Count > 0))
			{
				e.CanExecute = true;
				return;
			}
			e.CanExecute = false;
		}

		private static void OnClearWatchesCommand(object sender, ExecutedRoutedEventArgs e)
		{
			WatchTable watchtbl = sender as WatchTable;
			if (watchtbl == null)
			{
				return;
			}

			WatchCollection watches = watchtbl.Source as WatchCollection;
			if (watches != null)
			{
				YesNoWindow window = new YesNoWindow();
				window.Title = SelbeLia.Controllers.RT.UI.Properties.Resources.WatchTable_OnDeleteWatchCollectionCommand_Подтверждение;
				window.Message = String.Format(SelbeLia.Controllers.RT.UI.Properties.Resources.WatchTable_OnClearWatchesCommand_Удалить_все_наблюдения_из_набора_);
				window.Owner = Application.Current.MainWindow;
				window.YesButtonName = SelbeLia.Controllers.RT.UI.Properties.Resources.WatchTable_OnDeleteWatchCollectionCommand_Да;
				window.NoButtonName = SelbeLia.Controllers.RT.UI.Properties.Resources.WatchTable_OnDeleteWatchCollectionCommand_Нет;
				window.ShowDialog();
				if (!window.Result.HasValue || (window.Result.Value == false))
				{
					return;
				}
				// Each watch is disposed before the collection is cleared; the loop does not
				// change the collection, so iterating it directly works.
				foreach (var watch in watches)
				{
					watch.Dispose();
				}
				watches.Clear();
			}
		}


		#endregion
	}
}
