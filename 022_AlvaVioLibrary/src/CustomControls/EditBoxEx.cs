using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlvaVio.Library.CustomControls
{
    /// <summary>
    /// Value box that shows Value with a display template and switches to an edit template
    /// (text box, or list/toggle for StandartValues) on double click; Enter or leaving the box
    /// ends the edit, Escape ends it and restores the value it started with.
    /// </summary>
    public class EditBoxEx : Control, INotifyPropertyChanged
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(string), typeof(EditBoxEx),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty StandartValuesProperty =
            DependencyProperty.Register("StandartValues", typeof(IEnumerable), typeof(EditBoxEx));

        public static readonly DependencyProperty AlwaysInEditModeProperty =
            DependencyProperty.Register("AlwaysInEditMode", typeof(bool), typeof(EditBoxEx),
                new PropertyMetadata(false, OnTemplateSelectorChanged));

        public static readonly DependencyProperty EditTemlateProperty =
            DependencyProperty.Register("EditTemlate", typeof(ControlTemplate), typeof(EditBoxEx),
                new PropertyMetadata(null, OnTemplateSelectorChanged));

        public static readonly DependencyProperty DisplayTemplateProperty =
            DependencyProperty.Register("DisplayTemplate", typeof(ControlTemplate), typeof(EditBoxEx),
                new PropertyMetadata(null, OnTemplateSelectorChanged));

        /// <summary>
        /// Выравнивание текста (наследуется элементами шаблона, как у TextBlock).
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty =
            TextBlock.TextAlignmentProperty.AddOwner(typeof(EditBoxEx));

        public TextAlignment TextAlignment
        {
            get { return (TextAlignment) GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }

        protected bool _isEditing;
        private string _valueBeforeEdit;

        public EditBoxEx()
        {
            Loaded += (sender, e) => UpdateTemplate();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Value
        {
            get { return (string) GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public IEnumerable StandartValues
        {
            get { return (IEnumerable) GetValue(StandartValuesProperty); }
            set { SetValue(StandartValuesProperty, value); }
        }

        public bool AlwaysInEditMode
        {
            get { return (bool) GetValue(AlwaysInEditModeProperty); }
            set { SetValue(AlwaysInEditModeProperty, value); }
        }

        public ControlTemplate EditTemlate
        {
            get { return (ControlTemplate) GetValue(EditTemlateProperty); }
            set { SetValue(EditTemlateProperty, value); }
        }

        public ControlTemplate DisplayTemplate
        {
            get { return (ControlTemplate) GetValue(DisplayTemplateProperty); }
            set { SetValue(DisplayTemplateProperty, value); }
        }

        public bool IsEditing
        {
            get { return _isEditing; }
            set
            {
                if (_isEditing == value)
                    return;
                if (value)
                    _valueBeforeEdit = Value;
                _isEditing = value;
                OnPropertyChanged("IsEditing");
            }
        }

        /// <summary>
        /// The edit template is kept while this is set (the editor was opened by the pointer).
        /// </summary>
        public bool MouseEntered { get; set; }

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (EditBoxEx) d;
            box.OnPropertyChanged("Value");
            box.OnValueChanged();
        }

        private static void OnTemplateSelectorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EditBoxEx) d).UpdateTemplate();
        }

        protected virtual void OnValueChanged()
        {
        }

        protected virtual void ShowEditor()
        {
            IsEditing = true;
            UpdateTemplate();
        }

        protected virtual void HideEditor()
        {
            MouseEntered = false;
            ApplyEditAndCancel();
            UpdateTemplate();
        }

        /// <summary>
        /// Ends the edit, keeping the edited Value.
        /// </summary>
        protected void ApplyEditAndCancel()
        {
            IsEditing = false;
        }

        protected void CancelEdit()
        {
            if (!IsEditing)
                return;
            Value = _valueBeforeEdit;
            IsEditing = false;
            MouseEntered = false;
            UpdateTemplate();
        }

        /// <summary>
        /// Two standard values are edited with a toggle instead of a list.
        /// </summary>
        protected bool IsToggleTemplate()
        {
            return StandartValues != null && StandartValues.Cast<object>().Count() == 2;
        }

        protected virtual void UpdateTemplate()
        {
            ControlTemplate template;
            if (_isEditing || AlwaysInEditMode || MouseEntered)
                template = EditTemlate
                           ?? TryFindResource(StandartValues == null ? "TextBoxEditTemplate"
                               : IsToggleTemplate() ? "ToggleEditTemplate" : "ComboBoxEditTemplate") as ControlTemplate;
            else
                template = DisplayTemplate ?? TryFindResource("TextBlockDisplayTemplate") as ControlTemplate;
            if (template != null)
                Template = template;
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (!IsEditing)
                ShowEditor();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!IsEditing)
                return;
            if (e.Key == Key.Enter)
            {
                HideEditor();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                CancelEdit();
                e.Handled = true;
            }
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if (!(bool) e.NewValue && IsEditing)
                HideEditor();
        }
    }
}
