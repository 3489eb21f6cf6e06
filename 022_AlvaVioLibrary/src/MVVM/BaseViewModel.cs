using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AlvaVio.Library.MVVM.ViewModels
{
    /// <summary>
    /// Модель представления с уведомлением об изменении свойств.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
