#region using
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using AlvaVio.Library;
using AlvaVio.Library.CustomControls;
using AlvaVio.Library.MVVM.Commands;
using SelbeLia.Protocols.OpcHda.Client.Common;
using SelbeLia.Protocols.OpcHda.Client.DT.Settings;
#endregion

namespace SelbeLia.Protocols.OpcHda.Client.DT.ViewModels
{
    /// <summary>
    /// Модель представления редактора OPC HDA: адрес сервера и дерево его элементов.
    /// </summary>
    public class OpcHdaEditorControlViewModel : INotifyPropertyChanged
    {
        private Common.OpcHda _opcHda;
        private string _message;

        public OpcHdaEditorControlViewModel()
        {
            ConnectToServerCommand = new RelayCommand(ConnectToServer);
            SelectServerCommand = new RelayCommand(SelectServer);
        }

        public ICommand ConnectToServerCommand { get; }

        public ICommand SelectServerCommand { get; }

        public CheckedTreeView CheckedTreeViewControl { get; } = new CheckedTreeView();

        public string EndPoint
        {
            get { return _opcHda?.EndPoint; }
            set
            {
                _opcHda.EndPoint = value;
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
        /// parameters[0] — протокол OpcHda; без него создаётся новый.
        /// </summary>
        public void Init(params object[] parameters)
        {
            _opcHda = parameters?[0] as Common.OpcHda ?? new Common.OpcHda();
            OnPropertyChanged(nameof(EndPoint));
        }

        public void ConnectToServer()
        {
            try
            {
                CheckedTreeViewControl.Clear();
                foreach (ITreeViewElement tree in _opcHda.GetServerSpace())
                {
                    CheckedTreeViewControl.AddTree(tree);
                }
                _opcHda.UpdateServerFromProject(CheckedTreeViewControl.Trees);
                Message = null;
            }
            catch (Exception ex)
            {
                Message = ex.Message;
            }
        }

        private void SelectServer()
        {
            _opcHda.HostItem.ProjectInstance.GetService<IOpcHdaProtocolUiService>().SelectServer(_opcHda);
            OnPropertyChanged(nameof(EndPoint));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
