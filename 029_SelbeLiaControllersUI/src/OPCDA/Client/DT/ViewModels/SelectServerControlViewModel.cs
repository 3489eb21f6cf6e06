using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using AlvaVio.Library.MVVM.Commands;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.Common;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT.ViewModels
{
    /// <summary>
    /// Модель представления выбора OPC DA сервера: выбранный адрес записывается в протокол.
    /// </summary>
    public class SelectServerControlViewModel : INotifyPropertyChanged
    {
        private IOpcDaProtocol _opcDaProtocol;
        private string _endPoint;

        public SelectServerControlViewModel()
        {
            SelectCommand = new RelayCommand(Select, () => _opcDaProtocol != null && !string.IsNullOrEmpty(EndPoint));
        }

        /// <summary>
        /// Выбор сервера завершён.
        /// </summary>
        public event Action SelectionOfCompleted;

        public ICommand SelectCommand { get; }

        public string EndPoint
        {
            get { return _endPoint; }
            set
            {
                _endPoint = value;
                OnPropertyChanged();
            }
        }

        public void Init(IOpcDaProtocol opcDaProtocol)
        {
            _opcDaProtocol = opcDaProtocol;
            EndPoint = opcDaProtocol.GetEndPoint();
        }

        public void Select()
        {
            _opcDaProtocol.SetEndPoint(EndPoint);
            SelectionOfCompleted?.Invoke();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
