using System;
using System.Windows.Forms;
using AlvaVio.Library.Inheritable;
using SelbeLia.Common;
using SelbeLia.Hlp;

namespace SelbeLia.Archive.UI.Controls
{
    /// <summary>
    /// Общие настройки архивирования объекта: архив контроллера, в который записывать архив элементов
    /// (PropID.Archives.ControllerArchiveId; пустое поле - как у родителя).
    /// </summary>
    public class CommonArchiveSettingsControl : UserControl
    {
        private readonly Label _label;
        private readonly TextBox _textBoxControllerArchiveId;
        private ITreeObjectHlp _item;
        private bool _loading;

        public event EventHandler Changed;

        public CommonArchiveSettingsControl()
        {
            _label = new Label { Dock = DockStyle.Top, Text = "ID архива контроллера" };
            _textBoxControllerArchiveId = new TextBox { Dock = DockStyle.Top };
            _textBoxControllerArchiveId.TextChanged += OnTextChanged;
            Controls.Add(_textBoxControllerArchiveId);
            Controls.Add(_label);
        }

        /// <summary>
        /// Собственное значение объекта; null - значение наследуется.
        /// </summary>
        public int? ControllerArchiveId
        {
            get
            {
                int id;
                return int.TryParse(_textBoxControllerArchiveId.Text, out id) ? id : (int?)null;
            }
            set
            {
                _loading = true;
                _textBoxControllerArchiveId.Text = value.HasValue ? value.Value.ToString() : string.Empty;
                _loading = false;
            }
        }

        public void Init(ITreeObjectHlp item, bool inRuntime)
        {
            _item = item;
            var id = new Inheritable<int>();
            item.Properties.GetInheritableProperty(CatID.Archives, (int)PropID.Archives.ControllerArchiveId, id);
            ControllerArchiveId = id.Inherited ? (int?)null : id.Value;
            _textBoxControllerArchiveId.Enabled = !inRuntime;
        }

        public void Apply()
        {
            var id = new Inheritable<int>();
            if (ControllerArchiveId.HasValue)
                id.Value = ControllerArchiveId.Value;
            else
                id.Inherited = true;
            _item.Properties.SetInheritableProperty(CatID.Archives, (int)PropID.Archives.ControllerArchiveId, id);
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            if (!_loading)
                Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
