using System.Windows.Forms;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Library.Gui
{
    /// <summary>
    /// Диалог редактирования объекта в таблице свойств. Редактируется копия объекта (он должен быть
    /// сериализуемым), так что при отмене исходный объект не меняется.
    /// </summary>
    public class PropertyGridForm : Form
    {
        private readonly PropertyGrid _propertyGrid;

        public PropertyGridForm(string caption, object editedObject)
        {
            Text = caption;
            Width = 400;
            Height = 450;
            StartPosition = FormStartPosition.CenterParent;

            EditedObject = BinarySerializerHlp.DeserializeObject(BinarySerializerHlp.SerializeObject(editedObject));

            _propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = EditedObject };
            var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var buttonCancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var panelButtons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            panelButtons.Controls.Add(buttonOk);
            panelButtons.Controls.Add(buttonCancel);
            Controls.Add(_propertyGrid);
            Controls.Add(panelButtons);
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// Редактируемая копия объекта.
        /// </summary>
        public object EditedObject { get; private set; }
    }
}
