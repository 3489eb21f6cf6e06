using System.Collections.ObjectModel;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Ветвь (дополнительное окно дерева) редактора: визуальный экземпляр элемента в списке ветвей
    /// HostService; HeightDelta - изменение высоты ветви пользователем
    /// </summary>
    public class Branch : INotifyPropertyChanged
    {
        private double _heightDelta;

        public Branch(VisualInstance visualInstance, ObservableCollection<Branch> branches)
        {
            VisualInstance = visualInstance;
            Branches = branches;
        }

        public VisualInstance VisualInstance { get; private set; }

        /// <summary>
        /// Все ветви редактора (в порядке показа)
        /// </summary>
        public ObservableCollection<Branch> Branches { get; private set; }

        public double HeightDelta
        {
            get { return _heightDelta; }
            set
            {
                _heightDelta = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HeightDelta"));
            }
        }

        /// <summary>
        /// Закрывает ветвь
        /// </summary>
        public void Close()
        {
            if (!Branches.Remove(this)) return;
            VisualInstance.Dispose();
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
