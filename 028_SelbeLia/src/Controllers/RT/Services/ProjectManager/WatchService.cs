using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using SelbeLia.Controller.RT.UI.Windows;

namespace SelbeLia.Controllers.RT.Services.ProjectManager
{
    /// <summary>
    /// Сервис наблюдения: наборы наблюдений проекта и текущий набор.
    /// </summary>
    [DisplayName("Сервис наблюдения")]
    [ServiceDefinition(typeof(WatchServiceConfig))]
    public class WatchService : ProjectService, INotifyPropertyChanged
    {
        private WatchCollection _currentWatch;

        public WatchService()
        {
            var main = new WatchCollection { Name = SelbeLia.Controllers.RT.UI.Properties.Resources.WatchService_Watches_Основной_набор };
            Watches = new ObservableCollection<WatchCollection> { main };
            _currentWatch = main;
        }

        /// <summary>
        /// Наборы наблюдений; первый из них - основной набор.
        /// </summary>
        public ObservableCollection<WatchCollection> Watches { get; }

        /// <summary>
        /// Текущий набор наблюдений.
        /// </summary>
        public WatchCollection CurrentWatch
        {
            get { return _currentWatch; }
            set
            {
                if (_currentWatch == value)
                    return;
                _currentWatch = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CurrentWatch"));
            }
        }

        /// <summary>
        /// Можно ли добавить наблюдения за перетаскиваемыми элементами.
        /// </summary>
        public bool CanAddWatches(ItemInstance[] context, VisualInstance activeDocument)
        {
            return context != null && context.Length > 0 && CurrentWatch != null;
        }

        /// <summary>
        /// Добавляет в текущий набор наблюдение за каждым элементом.
        /// </summary>
        public void AddWatches(ItemInstance[] context, VisualInstance activeDocument)
        {
            if (!CanAddWatches(context, activeDocument))
                return;
            foreach (var item in context)
            {
                CurrentWatch.Add(new Watch(this) { Name = item.DisplayName, Expression = "[" + item.FullName + "]" });
            }
        }

        /// <summary>
        /// Открывает редактор текущего набора наблюдений.
        /// </summary>
        public void EditWatches()
        {
            var window = WatchWindow.Instance ?? new WatchWindow();
            window.CreateDialog(ProjectInstance.RootItem, "ProjectInstance.Services[WatchService].CurrentWatch", null);
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
