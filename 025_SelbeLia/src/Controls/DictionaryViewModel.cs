/*
 * Backs an editable list of name/value pairs. Initialize fills PairVMs from a source dictionary
 * and hooks every pair's PropertyChanged, so that any edit, as well as any add, delete or move
 * made through the four commands, raises DataChanged. The view supplies the selection through
 * SelectedPairVM, SelectedPairVMs and SelectedPairIndex, and the commands read those fields to
 * decide where to insert, what to remove and which item to move. IsCanChange gates adding and
 * deleting, while moving up or down needs exactly one selected item.
 */
using AlvaVio.Library.MVVM.Commands;
using AlvaVio.Library.MVVM.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace SelbeLia.Controls
{
    public class DictionaryViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by the view. UpPair and DownPair move the item at this position, not SelectedPairVM.
        /// </summary>
        private int _selectedPairIndex;
        private DictionaryPairViewModel _selectedPairVM = null;
        /// <summary>
        /// Filled by the view with the current multi-selection. DeletePairs removes these items,
        /// and the move commands require it to hold exactly one.
        /// </summary>
        private List<DictionaryPairViewModel> _selectedPairVMs = new List<DictionaryPairViewModel>();
        private ObservableCollection<DictionaryPairViewModel> _pairVMs = new ObservableCollection<DictionaryPairViewModel>();
        private bool _isCanChange;

        public DictionaryViewModel()
        {
            AddPairCommand = new RelayCommand(AddPair_Executed, AddPair_CanExecute);
            DeletePairsCommand = new RelayCommand(DeletePairs_Executed, DeletePairs_CanExecute);
            UpPairCommand = new RelayCommand(UpPair_Executed, UpPair_CanExecute);
            DownPairCommand = new RelayCommand(DownPair_Executed, DownPair_CanExecute);
        }

        public int SelectedPairIndex
        {
            get => _selectedPairIndex;
            set
            {
                if (_selectedPairIndex == value)
                    return;

                _selectedPairIndex = value;
                NotifyPropertyChanged(nameof(SelectedPairIndex));
            }
        }

        public DictionaryPairViewModel SelectedPairVM
        {
            get => _selectedPairVM;
            set
            {
                if (_selectedPairVM == value)
                    return;

                _selectedPairVM = value;
                NotifyPropertyChanged(nameof(SelectedPairVM));
            }
        }

        public List<DictionaryPairViewModel> SelectedPairVMs
        {
            get => _selectedPairVMs;
            set
            {
                if (_selectedPairVMs == value)
                    return;

                _selectedPairVMs = value;
                NotifyPropertyChanged(nameof(SelectedPairVMs));
            }
        }

        public ObservableCollection<DictionaryPairViewModel> PairVMs
        {
            get => _pairVMs;
            set
            {
                if (_pairVMs == value)
                    return;

                _pairVMs = value;
                NotifyPropertyChanged(nameof(PairVMs));
            }
        }

        public bool IsCanChange
        {
            get => _isCanChange;
            set
            {
                if (_isCanChange == value)
                    return;

                _isCanChange = value;
                NotifyPropertyChanged(nameof(IsCanChange));
            }
        }

        /// <summary>
        /// The pairs come from DictionaryPairViewModel.GetPairsList, and each one is subscribed so
        /// that later edits to it raise DataChanged.
        /// </summary>
        public void Initialize(Dictionary<string, string> source, bool isCanChange)
        {
            PairVMs = new ObservableCollection<DictionaryPairViewModel>(DictionaryPairViewModel.GetPairsList(source));
            IsCanChange = isCanChange;

            foreach (var pairVM in PairVMs)
                pairVM.PropertyChanged += PairVM_PropertyChanged;
        }

        /// <summary>
        /// Tries "Настройка 1", "Настройка 2" and so on until no existing name matches, ignoring
        /// case. For example, if "Настройка 1" and "настройка 2" already exist, the result is
        /// "Настройка 3".
        /// </summary>
        private string GetUniquePairName()
        {
            int index = 1;
            string newName;

            do
            {
                newName = $"Настройка {index++}";
            } while (_pairVMs.Any(x => x.Name.Equals(newName, StringComparison.OrdinalIgnoreCase)));

            return newName;
        }

        /// <summary>
        /// Returns true when no two pairs have exactly the same name. Distinct uses the default
        /// case-sensitive string comparison, so names that differ only in case both count as
        /// distinct here.
        /// </summary>
        public bool CheckNames()
        {
            return _pairVMs.Count == _pairVMs.Select(x => x.Name).Distinct().Count();
        }

        #region Events

        public event Action DataChanged;

        #endregion

        #region Event Handlers

        private void OnDataChanged()
        {
            DataChanged?.Invoke();
        }

        private void PairVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnDataChanged();
        }

        #endregion

        #region Commands

        public ICommand AddPairCommand { get; set; }

        public ICommand DeletePairsCommand { get; set; }

        public ICommand UpPairCommand { get; set; }

        public ICommand DownPairCommand { get; set; }

        /// <summary>
        /// The new pair goes right after the selected one. With no selection, index is Count - 1,
        /// so it is appended. An empty list gives -1, and so does a selected item that is not in
        /// the list, and either way the pair is inserted at position 0.
        /// </summary>
        private void AddPair_Executed()
        {
            int index;
            var selectedPairVM = _selectedPairVM;
            if (selectedPairVM != null)
                index = _pairVMs.IndexOf(selectedPairVM);
            else
                index = _pairVMs.Count - 1;

            var pairVM = new DictionaryPairViewModel(GetUniquePairName(), string.Empty);

            _pairVMs.Insert(index + 1, pairVM);
            // The new pair becomes the selected item and is subscribed like the pairs loaded by
            // Initialize.
            SelectedPairVM = pairVM;
            pairVM.PropertyChanged += PairVM_PropertyChanged;
            OnDataChanged();
        }

        private bool AddPair_CanExecute()
        {
            return _isCanChange;
        }

        private void DeletePairs_Executed()
        {
            var pairVMs = _selectedPairVMs;
            if (pairVMs.Count == 0)
                return;
            
            // The index is taken from the last item in the selection list, measured before
            // anything is removed.
            int lastSelectedIndex = _pairVMs.IndexOf(pairVMs[pairVMs.Count - 1]);

            foreach (var pairVM in pairVMs)
            {
                _pairVMs.Remove(pairVM);
                pairVM.PropertyChanged -= PairVM_PropertyChanged;
            }

            // Picks which item to select once the removal is done. For example, with [A,B,C,D] and
            // the selection [B,C], lastSelectedIndex is 2. After removal the list is [A,D], and
            // since 2 > 1 and 2 <= 2, SelectedPairIndex becomes 1, which is D. Every other case
            // selects index 0, and an emptied list leaves the index unchanged.
            if (_pairVMs.Count > 0)
            {
                if (lastSelectedIndex > 1 && lastSelectedIndex <= _pairVMs.Count)
                    SelectedPairIndex = lastSelectedIndex - 1;
                else
                    SelectedPairIndex = 0;
            }

            OnDataChanged();
        }

        private bool DeletePairs_CanExecute()
        {
            return _isCanChange;
        }

        /// <summary>
        /// Swaps the item with its predecessor. UpPair_CanExecute is what guarantees that the index
        /// is above 0.
        /// </summary>
        private void UpPair_Executed()
        {
            int index = _selectedPairIndex;

            _pairVMs.Move(index, index - 1);
            OnDataChanged();
        }

        private bool UpPair_CanExecute()
        {
            return _selectedPairIndex > 0 && _selectedPairVMs.Count == 1;
        }

        private void DownPair_Executed()
        {
            int index = _selectedPairIndex;

            _pairVMs.Move(index, index + 1);
            OnDataChanged();
        }

        /// <summary>
        /// Checks that the next position exists. With 3 pairs, index 1 passes because 2 &lt; 3, but
        /// index 2 fails because 3 &lt; 3 is false. Exactly one item must also be selected.
        /// </summary>
        private bool DownPair_CanExecute()
        {
            var index = _selectedPairIndex;
            return index >= 0 && ++index < _pairVMs.Count && _selectedPairVMs.Count == 1;
        }

        #endregion
    }
}
