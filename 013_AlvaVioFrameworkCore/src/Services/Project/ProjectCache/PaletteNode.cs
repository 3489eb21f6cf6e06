using System.Collections.ObjectModel;
using System.ComponentModel;

namespace AlvaVio.Framework.Core.Services.Project.ProjectCache
{
    /// <summary>
    /// Узел (категория) палитры элементов
    /// </summary>
    public class PaletteNode : INotifyPropertyChanged
    {
        public bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsSelected
        {
            get { return _isSelected; }
        }

        public void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    public class PaletteNodeCollection : ObservableCollection<PaletteNode>
    {
    }
}
