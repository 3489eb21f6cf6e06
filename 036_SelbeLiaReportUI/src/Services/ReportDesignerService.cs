/*
 * Supplies a report designer editor for a hosted item and handles a "PreviewReport" command by
 * opening a window with a report viewer. The constructor runs the report view initialization
 * before the service is used. GetEditor records the instance's item in HostItem and passes it to a
 * new designer control, which becomes the returned disposable editor. Commands it does not match
 * go to the base service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Visual;
using SelbeLia.Report.UI.Controls;

namespace SelbeLia.Report.UI.Services
{
	[DisplayName("Сервис дизайнера отчета")]
	[ServiceDefinition(typeof(ReportDesignerServiceConfig))]
	public class ReportDesignerService : VisualService, IEditorAdapter, INotifyPropertyChanged, IDisposable
	{
		#region Constructor

		public ReportDesignerService()
		{
			// Initialization runs only when the flag says it has not yet run, so creating more
			// services does not repeat it.
			if (!ReportViewInitializer.IsInitialized)
			{
				ReportViewInitializer.Initialize();
			}
		}

		#endregion
		#region Properties

		public ItemInstance HostItem { get; set; }

		#endregion

		#region Methods

		public override bool CanExecuteCommand(string command, object commandParameter)
		{
			switch (command)
			{
				case "PreviewReport":
					// CanExecPreviewReport returns true in every case, so preview is always
					// enabled.
					return CanExecPreviewReport(commandParameter);
			}
			return base.CanExecuteCommand(command, commandParameter);
		}

		private bool CanExecPreviewReport(object commandParameter)
		{
			return true;
		}

		public override object ExecuteCommand(string command, object commandParameter)
		{
			switch (command)
			{
				case "PreviewReport":
					// The command parameter is not passed to the viewer, which is built with null.
					var window = new Window();
					window.Content = new ReportViewerControl(null);
					SystemServices.Instance.GetService<IUIService>().OpenWindow(window, false, null, null, false);
					break;
			}
			// After the preview case, control still reaches the base call, and its result is
			// returned.
			return base.ExecuteCommand(command, commandParameter);
		}

		#region IEditorAdapter implementation

		public bool HasEditor()
		{
			return true;
		}

		public VisualType GetVisualType()
		{
			return ReportTypes.Designer;
		}

		public IDisposable GetEditor(VisualInstance instance)
		{
			// HostItem is overwritten on each call, so it holds the item of the most recent
			// editor.
			HostItem = instance.ItemInstance;

			var dc = new ReportDesignerControl();
			dc.Initialize(HostItem);
			return dc;
		}

		public IEnumerable<HostPanel> GetPanels()
		{
			// No extra panels are supplied, and callers get null rather than an empty sequence.
			return null;
		}

		#endregion

		#region Уведомление об изменении свойств

		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		#endregion

		#region IDisposable members

		public void Dispose()
		{
			// Dispose only sets the flag and releases nothing else.
			Disposed = true;
		}

		#endregion

		#endregion
	}
}
