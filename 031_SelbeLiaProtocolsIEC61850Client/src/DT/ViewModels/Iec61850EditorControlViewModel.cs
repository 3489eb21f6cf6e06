/*
 * Backs an editor where the user sets an IEC 61850 server's address and port, connects, browses
 * the server's node tree and picks nodes for the project. Init must run first: it supplies or
 * creates the Iec61850 object that EndPoint and Port read and write, and it captures the UI
 * synchronization context. Connecting opens the "DtConnection" connection on a background task and
 * turns the server space into tree elements. Each tree is passed to the UI thread to be added to
 * the control. Apply then gives the control's TreeItems and Trees to the Iec61850 object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using AlvaVio.Library;
using AlvaVio.Library.CustomControls;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT.Settings;

namespace SelbeLia.Protocols.IEC61850.Client.DT.ViewModels
{
	using System.Runtime.CompilerServices;
	using System.Threading;
	using System.Threading.Tasks;
	using Common;
	using Common.Data;
	using Connection.Autentication;
	using IEDExplorer;

	[Serializable]
	public class Iec61850EditorControlViewModel : IOpcDaClientControlSettings, IOpcDaConnectionSettings, INotifyPropertyChanged
	{
		/// <summary>
		/// These command fields are static and shared by all instances, and each constructor
		/// replaces ConnectToServerCommand and ApplyCommand, so the commands act on the most
		/// recently built view model.
		/// </summary>
		public static ICommand ConnectToServerCommand;

		public static ICommand SelectServerCommand;

		public static ICommand ApplyCommand { get; set; }

		public static ICommand CancelConnectServerCommand;

		/// <summary>
		/// Every node visited while the tree is enumerated is added here; each connect starts a new
		/// list.
		/// </summary>
		private List<NodeBase> _nodeIds;
		[field: NonSerialized]
		private Iec61850 _iec61850;
		[field: NonSerialized]
		private SynchronizationContext _synchronizationContext;

		public Iec61850EditorControlViewModel()
		{
			ConnectToServerCommand = new RelayCommand(ConnectToServerCommandHandler, ConnectToServerCommandCanExecute);
			ApplyCommand = new RelayCommand(ApplyCommandHandler, () => { return true; });
		}

		public Iec61850 Iec61850
		{
			get
			{
				return _iec61850;
			}
			set
			{
				_iec61850 = value;
			}
		}

		[field: NonSerialized]
		private StatusMessage _currentStatus;
		private string _endPoint;

		public string EndPoint
		{
			get
			{
				// Returns null until Init has set the protocol object.
				return _iec61850?.GetIpAddress();
			}
			set
			{
				_iec61850.SetIpAddress(value);
                OnPropertyChanged();
			}
		}

		public int Port
		{
			get
			{
				return _iec61850.GetPort();
			}
			set
			{
				_iec61850.SetPort(value);
				OnPropertyChanged();
			}
		}

		[field: NonSerialized]
		private bool _isProgressBarShow;
		public bool IsProgressBarShow
		{
			get { return _isProgressBarShow; }
			set
			{
				// Equal values raise no PropertyChanged.
				if (IsProgressBarShow == value) return;
				_isProgressBarShow = value;
				OnPropertyChanged();
			}
		}

		[field: NonSerialized]
		private string _message;
		public string Message
		{
			get { return _message; }
			set
			{
				if (Message == value) return;
				_message = value;
				OnPropertyChanged();
			}
		}

		[field: NonSerialized] private CheckedTreeView _checkedTreeViewControl = new CheckedTreeView();

		public CheckedTreeView CheckedTreeViewControl
		{
			get { return _checkedTreeViewControl; }
			set
			{
				if (CheckedTreeViewControl == value) return;
				_checkedTreeViewControl = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Holds the name of the last NodeFC reached, which labels every descendant walked below
		/// it.
		/// </summary>
		private string _fcName = string.Empty;
		private IEnumerable<ITreeViewElement> GetServerSpace(IsoConnectionParameters isoPar)
		{
			var serverSpace = _iec61850.ClientInstance.Iec61850Connection["DtConnection"].Value.GetServerSpace(isoPar).ToList();
			var treeNodes = GetServerSpaceRec(serverSpace, false);
			// Only the top level is materialised here; each element's children stay lazy iterators
			// until the tree control enumerates them.
			return treeNodes.ToList();
		}

		/// <summary>
		/// For a NodeFC named "ST" with a child "stVal", the FC element is labelled "ST" and its
		/// children recurse with isFc true, so "stVal" is also labelled "ST". Elements outside an
		/// FC get an empty label.
		/// </summary>
		private IEnumerable<ITreeViewElement> GetServerSpaceRec(IEnumerable<NodeBase> nodeCollection, bool isFc)
		{
			foreach (var node in nodeCollection)
			{
				_nodeIds.Add(node);
				if (isFc)
				{
					yield return new ItemTreeNodeNodeBaseElement(node, _fcName,
						node.GetChildNodes().Length != 0 ? GetServerSpaceRec(node.GetChildNodes(), true) : null);
				}
				else if (node is NodeFC)
				{
					_fcName = node.Name;
					yield return new ItemTreeNodeNodeBaseElement(node, node.Name,
						node.GetChildNodes().Length != 0 ? GetServerSpaceRec(node.GetChildNodes(), true) : null);
				}
				else
				{
					yield return new ItemTreeNodeNodeBaseElement(node, "",
						node.GetChildNodes().Length != 0 ? GetServerSpaceRec(node.GetChildNodes(), false) : null);
				}
			}
		}

		public void Init(params object[] parameters)
		{
			// A null parameter array or a null first argument gives a fresh Iec61850 instance.
			if (parameters != null && parameters[0] != null)
			{
				_iec61850 = (Iec61850)parameters[0];
			}
			else
			{
				_iec61850 = new Iec61850();
			}
			// Must be captured on the UI thread, since the background connect uses it to touch the
			// tree control.
			_synchronizationContext = SynchronizationContext.Current;
			// The editor's boxes were bound before Init: they read the protocol's address and port again.
			OnPropertyChanged(nameof(EndPoint));
			OnPropertyChanged(nameof(Port));
		}

		public void ConnectToServerCommandHandler()
		{
			// Host and port are taken once, before the connection opens.
			var isoPar = new IsoConnectionParameters(null)
			{
				hostname = EndPoint,
				port = Port
			};
			try
			{
				_nodeIds = new List<NodeBase>();
				IsProgressBarShow = true;
				// Connections are refreshed before the "DtConnection" entry is looked up and given
				// credentials.
				_iec61850.ClientInstance.UpdateConnections();
				_iec61850.ClientInstance.Iec61850Connection["DtConnection"].Value.SetAutenticationCredentials(
					new Iec61850AutenticationCredentials()
					{
						EndPoint = EndPoint
					});
				// Opening and walking the server run off the UI thread, and every change to the
				// tree control goes through the captured context.
				Task.Factory.StartNew(() =>
				{
					try
					{
						_iec61850.ClientInstance.Iec61850Connection["DtConnection"].Value.Open();

						_synchronizationContext.Send(d =>
						{
							CheckedTreeViewControl.Clear();
						}, null);

						var rootTreeItems = GetServerSpace(isoPar).ToList();
						rootTreeItems.ToList().ForEach(x =>
							{
								// Root items with no children are not added to the control.
								if (x.Childs != null && x.Childs.Count > 0)
								{
									_synchronizationContext.Send(d => { CheckedTreeViewControl.AddTree(x); }, null);
								}
							}
						);

						// Send blocks until the UI thread has updated the server from the trees
						// and hidden the progress bar.
						_synchronizationContext.Send(d =>
						{
							_iec61850.UpdateServerFromProject(CheckedTreeViewControl.Trees);
							IsProgressBarShow = false;
						}, null);
					}
					catch (Exception)
					{
						// An exception inside the task only hides the progress bar.
						IsProgressBarShow = false;
					}
				});
			}
			catch (Exception ex)
			{
			}
		}

		public void ApplyCommandHandler()
		{
			// TreeItems are inserted first, then Trees are passed for deletion.
			_iec61850.InsertIntoProject(CheckedTreeViewControl.TreeItems);
			_iec61850.DeleteFromProject(CheckedTreeViewControl.Trees);
		}

		private bool ConnectToServerCommandCanExecute()
		{
			return true;
		}

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
        #endregion
        #region Implementation of IOpcDaClientControlSettings

        /// <summary>
        /// Setting EndPoint raises PropertyChanged, so a bound address box shows the protocol's
        /// current address again.
        /// </summary>
        public void OnGotFocus()
		{
			EndPoint = Iec61850.GetIpAddress();
		}
		#endregion
	}
}
