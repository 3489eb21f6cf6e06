/*
 * Hosts a WatchList table in a tool window that ribbon tool panels create, show, hide and close
 * through IToolDialog. The first CreateDialog(panel) call subscribes to type unloading, opens the
 * window through the UI service and hides it again, then stores it in the static Instance that
 * later calls return. A weak reference tracks the panel that last asked for the window, so that
 * panel's IsDialogVisible flag can be reset whenever the window hides or another panel takes over.
 * A real close happens only after trueclose is set, by CloseDialog or by the unload handler.
 */
using System;
using AlvaVio.Library.Windows;
using AlvaVio.Framework.Core.DataModel.Types;
using SelbeLia.Controllers.RT.Services.ProjectManager;
using System.Windows;
using Ribbon.Controls;

namespace SelbeLia.Controller.RT.UI.Windows
{
	public class WatchWindow : CustomWindow<SelbeLia.Controllers.RT.UI.Tables.WatchList>, IToolDialog
	{
		/// <summary>
		/// Shared window returned by both CreateDialog overloads; CloseDialog and the unload
		/// handler set it back to null.
		/// </summary>
		public static WatchWindow Instance;

		/// <summary>
		/// Weak, so the window does not keep the requesting panel alive; Target is checked before
		/// each use because the panel may already have been collected.
		/// </summary>
		private WeakReference ToolPanel;
		/// <summary>
		/// Must be true before Close is called, otherwise CustomWindow_Closing cancels the close
		/// and only hides the window.
		/// </summary>
		private bool trueclose;
		public bool _instancing;
		public WatchWindow() :
			base()
		{
			Init();
		}

		public WatchWindow(Window win) :
			base(win)
		{
			Init();
		}

		static WatchWindow()
		{

			// Points the default style key at CustomWindow, so this window takes the base window
			// style.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(WatchWindow), new FrameworkPropertyMetadata(typeof(CustomWindow)));
		}

		private static void Instance_Unload(object sender, EventArgs e)
		{
			// The handler detaches itself first, so it runs once for each subscription made in
			// CreateDialog.
			TypesManager.Instance.Unload -= new EventHandler(Instance_Unload);
			if (Instance != null)
			{
				Instance.trueclose = true;
				Instance.DataContext = null;
				Instance.Close();
				Instance = null;
			}
		}

		public void Init()
		{
			IsTransparent = true;
			this.Maximazable = false;
			this.Minimazable = false;
			this.Closable = true;

			this.Title = SelbeLia.Controllers.RT.UI.Properties.Resources.WatchWindow_Init_Редактор_набора_наблюдений;

			this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			this.Height = 500;
			this.Width = 800;
			this.MinWidth = 80;
			this.MinHeight = 80;
			this.ShowInTaskbar = false;

			WindowContent.FontSize = 12;

			// One binding object serves both the table's Source and the window's DataContext; the
			// path goes from the item to its project, then to the WatchService entry and its
			// current watch collection.
			var b = new System.Windows.Data.Binding("ItemInstance.ProjectInstance.Services[WatchService].CurrentWatch");
			WindowContent.SetBinding(SelbeLia.Controllers.RT.UI.Tables.WatchList.SourceProperty, b);
			this.SetBinding(DataContextProperty, b);

		}
		/// <summary>
		/// Unless CloseDialog or the type unload set trueclose, closing is cancelled and turned
		/// into a hide, so the window and its bindings can be shown again.
		/// </summary>
		protected override void CustomWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{

			if (trueclose)
			{
				return;
			}

			e.Cancel = true;
			Hide();
			if ((ToolPanel != null) && (ToolPanel.Target is ToolPanel))
			{
				((ToolPanel)ToolPanel.Target).IsDialogVisible = false;
			}
			ToolPanel = null;

		}

		public IToolDialog CreateDialog(ToolPanel panel)
		{
			// Clears the flag on the previous panel before the reference is replaced, so only the
			// newest requesting panel counts as showing the dialog.
			if ((ToolPanel != null) && (ToolPanel.Target is ToolPanel))
			{
				((ToolPanel)ToolPanel.Target).IsDialogVisible = false;
			}
			ToolPanel = new WeakReference(panel);

			// Only the first call subscribes, opens and stores the window; later calls just
			// retarget ToolPanel and return the existing Instance, which can be a different object
			// from this.
			if (Instance == null)
			{
				TypesManager.Instance.Unload += new EventHandler(Instance_Unload);

				// The window is opened only for a VisualInstance data context, but Instance is
				// stored either way.
				var v = panel.DataContext as AlvaVio.Framework.Core.DataModel.Instances.VisualInstance;
				if (v != null)
				{
					this.DataContext = panel.DataContext;
					var ui = AlvaVio.Framework.Core.Services.System.SystemServices.Instance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
					if (ui != null)
					{
						ui.OpenWindow(this, false, null, null);
					}
					// Opening and then hiding at once registers the window with the UI service
					// without showing it; ShowDialog opens it again later.
					Hide();
				}

				Instance = this;

			}
			return Instance;
		}

		public void HideDialog(ToolPanel panel)
		{
			Hide();
			if ((ToolPanel != null) && (ToolPanel.Target is ToolPanel))
			{
				((ToolPanel)ToolPanel.Target).IsDialogVisible = false;
			}
			ToolPanel = null;
		}

		public void ShowDialog(ToolPanel panel)
		{
			var ui = AlvaVio.Framework.Core.Services.System.SystemServices.Instance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
			if (ui != null)
			{
				ui.OpenWindow(this, false, null, null);
			}
		}

		public void CloseDialog()
		{
			trueclose = true;
			this.DataContext = null;
			this.Close();
			Instance = null;

		}


		/// <summary>
		/// When Instancing is false this branch runs on every call. It returns Instance, which
		/// stays null unless an earlier call stored it.
		/// </summary>
		public IToolDialog CreateDialog(object dataContext, string source, object SelectedItem)
		{
			if ((Instance == null) || !Instancing)
			{

				if ((ToolPanel != null) && (ToolPanel.Target is ToolPanel))
				{
					((ToolPanel)ToolPanel.Target).IsDialogVisible = false;
				}
				ToolPanel = null;

				this.DataContext = dataContext;

				// The source is a binding path evaluated against the dataContext given to this
				// call, and it replaces the table binding made in Init.
				var b = new System.Windows.Data.Binding(source);
				WindowContent.SetBinding(SelbeLia.Controllers.RT.UI.Tables.WatchList.SourceProperty, b);


				var ui = AlvaVio.Framework.Core.Services.System.SystemServices.Instance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
				if (ui != null)
				{
					ui.OpenWindow(this, false, null, null);
				}

				if (Instancing)
				{
					Instance = this;
				}

			}
			return Instance;
		}
		public bool Instancing
		{ get => _instancing; set => _instancing = value; }

    }
}
