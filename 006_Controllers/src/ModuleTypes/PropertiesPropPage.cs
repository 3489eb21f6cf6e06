using System.Windows.Forms;
using SelbeLia.Common.PropPage;
using FB.TreeStruct;
using FB.TreeStruct.Properties.View;

namespace Controllers.ModuleTypes
{
    /// <summary>
    /// Страница свойств модуля ввода-вывода: свойства экземпляра в PropertyGrid.
    /// </summary>
    public class PropertiesPropPage : MSPropPage
    {
        private readonly PropertyGrid _grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        private ObjectWithProps _props;

        public PropertiesPropPage()
        {
            Controls.Add(_grid);
            _grid.PropertyValueChanged += (s, e) => SetDirtyIfInit();
        }

        protected override void InitPage()
        {
            base.InitPage();
            var instance = ((FBHostObject)_object).Instance;
            _props = new ObjectWithProps(instance.Properties, instance);
            _grid.SelectedObject = _props;
            _grid.Enabled = !InRuntime;
        }

        protected override void ApplyChanges()
        {
            base.ApplyChanges();
            _props.ApplyChanges();
        }
    }
}
