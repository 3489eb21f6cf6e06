using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using AlvaVio.Library;
using AlvaVio.Library.CustomControls;
using AlvaVio.Library.MVVM.Commands;
using Opc.Ua;
using SelbeLia.Controllers.Adapters.Protocols.OPC.Common.Data;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Common;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Common.Helpers;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.Settings;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.ViewModels
{
    using Attributes = Opc.Ua.Attributes;
    /// <summary>
    /// Модель представления редактора OPC UA: адрес сервера, дерево его узлов и вставка выбранных узлов в проект.
    /// </summary>
    public class OpcUaEditorControlViewModel : IOpcUaEditorSettings, INotifyPropertyChanged
    {
        private OpcUaProtocol _opcUaProtocol;
        private string _message;
        private bool _showNodeAttributes;
        private bool _isExpandedAttributePanel;

        public OpcUaEditorControlViewModel()
        {
            ConnectToServerCommand = new RelayCommand(ConnectToServer, () => _opcUaProtocol != null && !string.IsNullOrEmpty(EndPoint));
            SelectServerCommand = new RelayCommand(() => _opcUaProtocol?.ShowSettings(), () => _opcUaProtocol?.HostItem != null);
            CheckedTreeViewControl.GroupCheckBoxCheckedHandler += (sender, e) => _opcUaProtocol?.InsertIntoProject(CheckedTreeViewControl.TreeItems);
            CheckedTreeViewControl.GroupCheckBoxUnCheckedHandler += (sender, e) => _opcUaProtocol?.DeleteFromProject(CheckedTreeViewControl.Trees);
        }

        public ICommand ConnectToServerCommand { get; }

        public ICommand SelectServerCommand { get; }

        public CheckedTreeView CheckedTreeViewControl { get; } = new CheckedTreeView();

        /// <summary>
        /// Адрес сервера хранится в настройках протокола.
        /// </summary>
        public string EndPoint
        {
            get { return _opcUaProtocol?.GetEndPoint(); }
            set
            {
                _opcUaProtocol.SetEndPoint(value);
                OnPropertyChanged();
            }
        }

        public bool ShowNodeAttributes
        {
            get { return _showNodeAttributes; }
            set
            {
                _showNodeAttributes = value;
                OnPropertyChanged();
            }
        }

        public bool IsExpandedAttributePanel
        {
            get { return _isExpandedAttributePanel; }
            set
            {
                _isExpandedAttributePanel = value;
                OnPropertyChanged();
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Привязывает редактор к протоколу; остальные параметры не используются.
        /// </summary>
        public void Init(OpcUaProtocol opcUaProtocol, object parameter1, object parameter2, object parameter3, object parameter4)
        {
            _opcUaProtocol = opcUaProtocol;
            _opcUaProtocol.ClientInstance.OpcClientControlSettings = this;
            OnPropertyChanged(nameof(EndPoint));
        }

        /// <summary>
        /// Подключается к серверу, читает его адресное пространство с атрибутами переменных и отмечает узлы, уже
        /// вставленные в проект.
        /// </summary>
        public void ConnectToServer()
        {
            Message = OpcUaClientStatusMessage.CreateMessage(StatusMessage.Connecting);
            try
            {
                var clientInstance = _opcUaProtocol.ClientInstance;
                clientInstance.UpdateOpcUaConnections(EndPoint);
                var connection = clientInstance.OpcUaConnections[AppConfig.DtConnection].Value;
                connection.Open();
                if (!connection.IsConnected)
                {
                    Message = OpcUaClientStatusMessage.CreateMessage(StatusMessage.ServerDoNotAvailbale);
                    return;
                }

                Message = OpcUaClientStatusMessage.CreateMessage(StatusMessage.NodeLoading);
                clientInstance.DictionaryForAttributes = new Dictionary<string, Dictionary<uint, object>>();
                CheckedTreeViewControl.Clear();
                foreach (var tree in Browse(connection, ObjectIds.ObjectsFolder, clientInstance.DictionaryForAttributes))
                {
                    CheckedTreeViewControl.AddTree(tree);
                }
                _opcUaProtocol.UpdateServerFromProject(CheckedTreeViewControl.Trees);
                Message = OpcUaClientStatusMessage.CreateMessage(StatusMessage.NodeLoadingCompleted);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                Message = OpcUaClientStatusMessage.CreateMessage(StatusMessage.NodeLoadError, ex.Message);
            }
        }

        /// <summary>
        /// Узлы-объекты становятся группами, переменные - листьями; атрибуты переменных записываются по строке
        /// идентификатора узла.
        /// </summary>
        private static List<ITreeViewElement> Browse(OpcUaConnection connection, NodeId nodeId, Dictionary<string, Dictionary<uint, object>> attributes)
        {
            var result = new List<ITreeViewElement>();
            foreach (var reference in connection.GetServerSpace(nodeId))
            {
                var name = reference.DisplayName?.Text ?? reference.BrowseName?.ToString();
                if (reference.NodeClass == NodeClass.Variable)
                {
                    var identifiers = Attributes.GetIdentifiers();
                    var values = connection.GetAttributes(new[] { reference }, identifiers);
                    var nodeAttributes = new Dictionary<uint, object>();
                    for (int i = 0; i < identifiers.Length && i < values.Count; i++)
                    {
                        // OpcUaProtocol.GetSystemType reads the data type back as a string.
                        nodeAttributes[identifiers[i]] = identifiers[i] == Attributes.DataType ? values[i].Value?.ToString() : values[i].Value;
                    }
                    attributes[reference.NodeId.ToString()] = nodeAttributes;
                    result.Add(new ItemTreeNodeReference(name, reference.NodeId.ToString()));
                }
                else if (reference.NodeClass == NodeClass.Object)
                {
                    var childs = Browse(connection, reference.NodeId, attributes);
                    if (childs.Any())
                    {
                        result.Add(new ItemTreeNodeReference(name, reference.NodeId.ToString(), childs));
                    }
                }
            }
            return result;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
