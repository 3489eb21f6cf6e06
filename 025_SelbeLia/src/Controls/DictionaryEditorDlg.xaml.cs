/*
 * Provides a modal dialog that lets the user view and edit a string-to-string dictionary as a list
 * of name/value rows. The caller passes a dictionary to ShowDialog, which loads it into the view
 * model and blocks until the user closes the window. The view model's DataChanged event sets a
 * dirty flag while the dialog is open. Only an Apply with passing name checks, after at least one
 * change, rebuilds a dictionary from the row view models through
 * DictionaryPairViewModel.GetDictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlvaVio.Library.Attributes;
using AlvaVio.Library.DictionaryEditor;
using AlvaVio.Library.MVVM.ViewModels;
using SelbeLia.Attributes;
using SelbeLia.Hlp;
using SelbeLia.Services.WindowService;

namespace SelbeLia.Controls
{
    public partial class DictionaryEditorDlg : BaseWindow, IDictionaryEditor
    {
        /// <summary>
        /// Set by ViewModel_DataChanged and never cleared, so any edit during the dialog counts
        /// even if it is later undone.
        /// </summary>
        private bool _isDataChanged;

        public DictionaryEditorDlg() : base()
        {
            InitializeComponent();
            WindowsManagementService.CenterToMainWindow(this);
            Title = SelbeLia.Resources.Properties.Resources.AdditionalSettings;
        }

        public bool? ShowDialog(Dictionary<string, string> source,
            bool isCanChange, out Dictionary<string, string> newSource)
        {
            _viewModel.Initialize(source, isCanChange);
            // Subscribing after Initialize means a DataChanged raised while loading the source is
            // not counted as an edit, and unsubscribing afterwards keeps the handler scoped to
            // this one modal session.
            _viewModel.DataChanged += ViewModel_DataChanged;
            var result = ShowDialog();
            _viewModel.DataChanged -= ViewModel_DataChanged;

            // Returns null when the user made no changes or did not apply them, so the caller keeps its own dictionary.
            newSource = result == true && _isDataChanged ? DictionaryPairViewModel.GetDictionary(_viewModel.PairVMs) : null;
            return result;
        }

        private void ViewModel_DataChanged()
        {
            _isDataChanged = true;
            // Column widths are recalculated on each change so edited text stays visible.
            _lstViewPairs.ResizeColumns();
        }

        private void BtnApply_OnClick(object sender, RoutedEventArgs e)
        {
            // If CheckNames fails, DialogResult stays unset and the window remains open for
            // correction.
            if (_viewModel.CheckNames())
            {
                DialogResult = true;
            }
            else
            {
                SelbeLiaHlp.Instance.ShowInfoDialog("Названия настроек должны быть уникальными");
            }
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void LstViewPairs_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Going through CanExecute keeps the Delete key under the same rules as the command's
            // bound controls, such as a read-only dialog or an empty selection.
            if (e.Key == Key.Delete && _viewModel.DeletePairsCommand.CanExecute(null))
            {
                _viewModel.DeletePairsCommand.Execute(null);
            }
        }

        private void LstViewPairs_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectedItems is a non-generic list, so it is cast and copied into a fresh list on
            // every selection change.
            _viewModel.SelectedPairVMs = _lstViewPairs.SelectedItems
                .Cast<DictionaryPairViewModel>()
                .ToList();
        }
    }

    public class DictionaryPairViewModel : BaseViewModel
    {
        private string _name;

        [Width(150, double.PositiveInfinity)]
        [Binding(System.Windows.Data.BindingMode.TwoWay)]
        [Alignment(VerticalAlignment.Stretch, HorizontalAlignment.Stretch)]
        [LDisplayName("Title")]
        [LDescription("Title")]
        public string Name
        {
            get { return _name; }
            set
            {
                // Skipping equal values avoids redundant change notifications, which would
                // otherwise reach whatever tracks edits through them.
                if (_name == value)
                    return;
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        private string _value;

        [Width(200, double.PositiveInfinity)]
        [Binding(System.Windows.Data.BindingMode.TwoWay)]
        [Alignment(VerticalAlignment.Stretch, HorizontalAlignment.Stretch)]
        [LDisplayName("Value")]
        [LDescription("Value")]
        public string Value
        {
            get { return _value; }
            set
            {
                if (_value == value)
                    return;
                _value = value;
                NotifyPropertyChanged("Value");
            }
        }

        public DictionaryPairViewModel(string name, string value)
        {
            // Assigning through the setters raises notifications for non-null initial values,
            // because both fields start as null.
            Name = name;
            Value = value;
        }

        public static List<DictionaryPairViewModel> GetPairsList(Dictionary<string, string> dictionary)
        {
            //  Преобразует словарь в коллекцию Pair вьюмоделей
            var pairVMs = new List<DictionaryPairViewModel>(dictionary.Count);

            // Rows follow the dictionary's enumeration order, one row per key.
            foreach (var pair in dictionary)
            {
                pairVMs.Add(new DictionaryPairViewModel(pair.Key, pair.Value));
            }

            return pairVMs;
        }

        public static Dictionary<string, string> GetDictionary(ObservableCollection<DictionaryPairViewModel> pairs)
        {
            // Capacity is preset to the row count, since each row adds at most one entry.
            var dictionary = new Dictionary<string, string>(pairs.Count);

            foreach (var pair in pairs)
            {
                // Dictionary.Add throws on a duplicate or null name. The dialog's Apply button
                // checks names first, and only an applied dialog reaches this line.
                dictionary.Add(pair.Name, pair.Value);
            }

            return dictionary;
        }
    }
}
