using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.Services.Project.LinksRecovery;

namespace AlvaVio.Framework.UI.Dialogs.LinksRecovery.Mvvm
{
    /// <summary>
    /// Модель диалога восстановления связей: строки связей, счётчики доступных и отмеченных строк,
    /// восстановление отмеченных связей (Recover) или отказ (Cancel); результат передаётся в setResult,
    /// после чего диалог закрывается (CloseDialog)
    /// </summary>
    public class LinksRecoveryViewModel : IStatisticsManager, ISelectionManager, INotifyPropertyChanged
    {
        private readonly Action<bool?> _setResult;

        public LinksRecoveryViewModel(List<RecoveryLinkBase> recoveryLinks, Action<bool?> setResult)
        {
            _setResult = setResult;
            Rows = new ObservableCollection<LinkRecoveryRowViewModel>(
                recoveryLinks.Select(link => new LinkRecoveryRowViewModel(link, this, this)));
            CountStats();
        }

        public ObservableCollection<LinkRecoveryRowViewModel> Rows { get; private set; }

        /// <summary>
        /// Имена внешних элементов строк (подсказки поиска)
        /// </summary>
        public IEnumerable<string> OuterNames
        {
            get { return Rows.Select(r => r.OuterFullDisplayName).Where(n => !string.IsNullOrEmpty(n)).Distinct().ToList(); }
        }

        public int EnabledCount { get; private set; }

        public int CheckedCount { get; private set; }

        public int SelectionsCount
        {
            get { return Rows.Count(r => r.IsSelected); }
        }

        public event Action CloseDialog;

        public void CountStats()
        {
            // строки ещё создаются в конструкторе
            if (Rows == null) return;
            EnabledCount = Rows.Count(r => r.IsEnabled);
            CheckedCount = Rows.Count(r => r.IsChecked);
            OnPropertyChanged(nameof(EnabledCount));
            OnPropertyChanged(nameof(CheckedCount));
        }

        /// <summary>
        /// Строка отмечена единственной выбранной, только когда выбрана она одна
        /// </summary>
        public void RaiseSingleSelectedChanged(bool oneIsSelected, ISingleSelectable singleSelectable)
        {
            var single = SelectionsCount == 1;
            foreach (var row in Rows)
            {
                var value = single && row.IsSelected;
                if (row.IsSingleSelected != value)
                    row.IsSingleSelected = value;
            }
            OnPropertyChanged(nameof(SelectionsCount));
        }

        /// <summary>
        /// Восстанавливает отмеченные связи; возвращает строки, связи которых восстановить не удалось
        /// </summary>
        public List<LinkRecoveryRowViewModel> Recover()
        {
            var failed = new List<LinkRecoveryRowViewModel>();
            foreach (var row in Rows.Where(r => r.IsChecked && r.IsEnabled).ToList())
            {
                if (row.RecoveryLink.TryRecover() != LinkRecoveryResult.SeeminglyRecovered)
                    failed.Add(row);
            }
            Finish(true);
            return failed;
        }

        public void Cancel()
        {
            Finish(false);
        }

        private void Finish(bool result)
        {
            _setResult?.Invoke(result);
            CloseDialog?.Invoke();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
