#region using
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using AlvaVio.Library.MVVM.Commands;
using SelbeLia.Protocols.OpcHda.Client.Common;
#endregion

namespace SelbeLia.Protocols.OpcHda.Client.DT.ViewModels
{
    /// <summary>
    /// Модель представления выбора OPC HDA сервера: выбранный адрес записывается в протокол.
    /// </summary>
    public class SelectServerControlViewModel : INotifyPropertyChanged
    {
        private Common.OpcHda _opcHda;
        private string _endPoint;

        public SelectServerControlViewModel()
        {
            SelectCommand = new RelayCommand(Select, () => !string.IsNullOrEmpty(EndPoint));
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

        public void Init(Common.OpcHda opcHda)
        {
            _opcHda = opcHda;
            EndPoint = opcHda.EndPoint;
        }

        public void Select()
        {
            _opcHda.EndPoint = EndPoint;
            SelectionOfCompleted?.Invoke();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
