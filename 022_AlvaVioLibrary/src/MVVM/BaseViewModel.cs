using System.ComponentModel;

namespace AlvaVio.Library.MVVM.ViewModels
{
    /// <summary>
    /// Модель представления с уведомлением об изменении свойств.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
