using System.Drawing;
using System.Windows.Forms;
using SelbeLia.Hlp;

namespace SelbeLia.Services.KKS
{
    /// <summary>
    /// Dialog editing the KKS of an object: the code is typed over the parent's (a space keeps
    /// the parent's character), and the composed code is shown under it.
    /// </summary>
    public class KKSEditorForm : Form
    {
        private readonly KKSEditorService _service;
        private readonly ITreeItemHlp _parentItem;
        private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Top };
        private readonly Label _composed = new Label { Dock = DockStyle.Top, Height = 24 };

        public KKSEditorForm(KKSEditorService service, string kks, ITreeItemHlp parentItem)
        {
            _service = service;
            _parentItem = parentItem;
            Text = "Код KKS";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 110);
            _textBox.Text = kks ?? string.Empty;
            _textBox.TextChanged += (s, e) => UpdateComposed();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(buttons);
            Controls.Add(_composed);
            Controls.Add(_textBox);
            UpdateComposed();
        }

        public string KKS
        {
            get { return _textBox.Text; }
        }

        public bool KKSEmpty
        {
            get { return string.IsNullOrWhiteSpace(_textBox.Text); }
        }

        private void UpdateComposed()
        {
            _composed.Text = _service.GetComposedMaskedKKS(_parentItem, _textBox.Text);
        }
    }

    /// <summary>
    /// Dialog editing the project's KKS format in a property grid; Cancel leaves the format as
    /// it was.
    /// </summary>
    public class KKSFormatForm : Form
    {
        private readonly KKSFormat _format;

        public KKSFormatForm(KKSFormat format)
        {
            _format = format != null ? (KKSFormat)PersistStreamWorkerCopy(format) : new KKSFormat();
            Text = "Формат KKS";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 300);
            var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = _format, ToolbarVisible = false };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(grid);
            Controls.Add(buttons);
        }

        public KKSFormat Format
        {
            get { return _format; }
        }

        private static object PersistStreamWorkerCopy(KKSFormat format)
        {
            var worker = AlvaVio.Library.Persistence.PersistStreamWorker.GetWorkerForObject(format);
            return worker.LoadObjectFromString(worker.SaveToString());
        }
    }
}
