using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using AlvaVio.Library;
using AlvaVio.Library.CustomControls;
using AlvaVio.Library.MVVM.Commands;
using OpcDaPipe;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.Common;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT.ViewModels
{
    /// <summary>
    /// Модель представления редактора OPC DA: адрес сервера и дерево его элементов, прочитанное через OpcDaPipe
    /// (written from OpcDaClientControl's bindings, after the OPC UA and OPC HDA editors).
    /// </summary>
    public class OpcDaEditorControlViewModel : INotifyPropertyChanged
    {
        private OpcDaProtocol _opcDaProtocol;
        private string _message;

        public OpcDaEditorControlViewModel()
        {
            ConnectToServerCommand = new RelayCommand(ConnectToServer, () => _opcDaProtocol != null && !string.IsNullOrEmpty(EndPoint));
            SelectServerCommand = new RelayCommand(SelectServer, () => _opcDaProtocol?.HostItem != null);
        }

        public ICommand ConnectToServerCommand { get; }

        public ICommand SelectServerCommand { get; }

        public CheckedTreeView CheckedTreeViewControl { get; } = new CheckedTreeView();

        /// <summary>
        /// Адрес сервера хранится в настройках протокола.
        /// </summary>
        public string EndPoint
        {
            get { return _opcDaProtocol?.GetEndPoint(); }
            set
            {
                _opcDaProtocol.SetEndPoint(value);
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
        /// Привязывает редактор к протоколу; второй параметр не используется.
        /// </summary>
        public void Init(OpcDaProtocol opcDaProtocol, object parameter)
        {
            _opcDaProtocol = opcDaProtocol;
            OnPropertyChanged(nameof(EndPoint));
        }

        /// <summary>
        /// Подключается к серверу, показывает его дерево и отмечает элементы, уже вставленные в проект.
        /// </summary>
        public void ConnectToServer()
        {
            try
            {
                var service = new OpcDaService();
                service.Connect(EndPoint);
                CheckedTreeViewControl.Clear();
                foreach (ITreeViewElement tree in service.GetServiceSpace())
                {
                    CheckedTreeViewControl.AddTree(tree);
                }
                _opcDaProtocol.UpdateServerFromProject(CheckedTreeViewControl.Trees);
                Message = null;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                Message = ex.Message;
            }
        }

        private void SelectServer()
        {
            _opcDaProtocol.ShowSettings();
            OnPropertyChanged(nameof(EndPoint));
        }

        /// <summary>
        /// Окно выбора сервера немодальное: адрес, выбранный в нём, редактор перечитывает, когда снова получает фокус.
        /// </summary>
        public void OnGotFocus()
        {
            OnPropertyChanged(nameof(EndPoint));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
