/*
 * Shows a modal list of labelled checkboxes and reports which ones the user left checked, as a
 * bool array aligned by index with the labels. The constructor builds one CheckboxParameters row
 * per label from the initial flags, and the XAML then binds to the window itself. OK copies each
 * row's IsSelected back into SelectedElementsResult. Cancel, or closing the window without a
 * result, clears every flag to false.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using AlvaVio.Library.Windows;
using AlvaVio.Framework.UI.Windows;

namespace AlvaVio.Framework.ProjectEditorStarter
{
    /// <summary>
    /// Логика взаимодействия для CheckboxListDialog.xaml
    /// </summary>
    public partial class CheckboxListDialog : CustomWindow, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged, INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name; the DialogTitle and DialogMessage setters
        /// call it only when the value really changes.
        /// </summary>
        public void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged, INotifyPropertyChanged

        #region Public

        /// <summary>
        /// Filled in label order, so row i corresponds to checkBoxItems[i] and
        /// SelectedElementsResult[i].
        /// </summary>
        public ObservableCollection<CheckboxParameters> Source { get; set; }

        string _dialgTitle;
        public string DialogTitle
        {
            get
            {
                return _dialgTitle;
            }
            set
            {
                if (value != _dialgTitle)
                {
                    _dialgTitle = value;
                    this.OnPropertyChanged("DialogTitle");
                }
            }
        }

        string _dialogMessage;
        public string DialogMessage
        {
            get
            {
                return _dialogMessage;
            }
            set
            {
                if (value != _dialogMessage)
                {
                    _dialogMessage = value;
                    this.OnPropertyChanged("DialogMessage");
                }
            }
        }

        /// <summary>
        /// Output flags. When the caller passes selectedIndexes, this is that same array, so OK,
        /// Cancel or a close without a result overwrite the caller's array in place.
        /// </summary>
        public bool[] SelectedElementsResult { get; set; }
        #endregion Public

        #region Private

        private readonly string[] _checkBoxItem;

        #endregion Private

        #region Constructors

        public CheckboxListDialog(string[] checkBoxItems, string dialodMessage, string dialogTitle, bool[] selectedIndexes)
        {
            Source = new ObservableCollection<CheckboxParameters>();
            _checkBoxItem = checkBoxItems;
            // With no initial flags, every item starts checked: for three labels, new bool[3] is
            // {false,false,false}, and negating gives {true,true,true}. A supplied array must be
            // at least as long as checkBoxItems, or the loop below throws
            // IndexOutOfRangeException.
            bool[] selectedIndxs = selectedIndexes ?? new bool[_checkBoxItem.Length].Select(x => !x).ToArray();
            SelectedElementsResult = selectedIndxs;
            DialogTitle = dialogTitle;
            DialogMessage = dialodMessage;
            // DialogResult stays null when the window is closed by any route other than the two
            // buttons, such as the title-bar close, and then all flags are cleared just as Cancel
            // does. Owner is reactivated so focus returns to the calling window.
            this.Closing += (sender, e) =>
                            {
                                if (Owner != null)
                                    Owner.Activate();
                                if (DialogResult == null)
                                    System.Array.Clear(SelectedElementsResult, 0, SelectedElementsResult.Length);
                            };
            // Rows are built before InitializeComponent, and DataContext is assigned last, after
            // the layout transform.
            for (int i = 0; i < _checkBoxItem.Length; i++)
            {
                Source.Add(new CheckboxParameters{ElementName = _checkBoxItem[i], IsSelected = SelectedElementsResult[i]});
            }
            InitializeComponent();
            var fe = Content as FrameworkElement;
            if (fe != null)
                fe.LayoutTransform = AboutWindow.GetTransform();
            DataContext = this;
        }

        #endregion

        #region Event handlers

        private void ButtonClick_Ok(object sender, RoutedEventArgs e)
        {
            // Writes each row's check state back by index; the array keeps its length.
            for (int i = 0; i < Source.Count; i++)
            {
                if (Source[i].IsSelected)
                {
                    SelectedElementsResult[i] = true;
                }
                else
                {
                    SelectedElementsResult[i] = false;
                }
            }
            this.DialogResult = true;
            Close();
        }

        private void ButtonClick_Cancel(object sender, RoutedEventArgs e)
        {
            // Cancel reports that nothing is selected by setting every flag to false.
            System.Array.Clear(SelectedElementsResult, 0, SelectedElementsResult.Length);
            this.DialogResult = false;
            Close();
        }

        #endregion

        public class CheckboxParameters
        {
            public string ElementName { get; set; }
            public bool IsSelected { get; set; }
        }
    }

}
