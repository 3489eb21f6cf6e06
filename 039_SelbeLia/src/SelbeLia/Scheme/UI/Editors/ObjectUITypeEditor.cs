/*
 * Property-grid editor that lets the user pick a function-block type in the shared value-type
 * selection window, with every other selection option switched off. The current value's string
 * seeds the selection, and the edited item is passed to the window as Var. The window itself binds
 * to that item's nearest POU-type parent, or to the item when there is no such parent. If the
 * window reports a Result of true, the chosen type string replaces the value, and any other result
 * leaves the value as it was. Unlike the journal-filter and value-type editors, GetEditStyle
 * offers the modal editor without checking read-only state.
 */
using System;
using System.Drawing.Design;
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Framework.SelbeLia.Windows;
using SelbeLia.Scheme.Common;

namespace SelbeLia.Scheme.UI.Editors
{
    /// <summary>
    /// Редактор для диалога с настойкой типа данных FB (поле Object).
    /// </summary>
    public class ObjectUITypeEditor : UITypeEditor
    {
        /// <see cref="UITypeEditor.EditValue"/>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            var window = new SelectValueTypeWindow(Application.Current.MainWindow);
            window.WindowContent.IsSelectVarTypeEnabled = false;
            window.WindowContent.IsSelectSimpleTypeEnabled = false;
            window.WindowContent.IsSelectLocalTypeEnabled = false;
            window.WindowContent.IsSelectLibTypeEnabled = false;
            window.WindowContent.IsSelectArrayTypeEnabled = false;
            // Only the function-block choice is enabled, and the other flags are cleared so the
            // dialog offers nothing else.
            window.WindowContent.IsSelectFBEnabled = true;
            window.WindowContent.IsSelectNameEnabled = false;
            window.WindowContent.IsSelectAccessEnabled = false;
            window.WindowContent.IsSelectLocalAccessEnabled = false;
            window.WindowContent.IsSelectModifierEnabled = false;
            window.WindowContent.IsSelectInitialValueEnabled = false;
            window.WindowContent.IsSelectInverseEnabled = false;
            window.WindowContent.IsSelectEdgeEnabled = false;
            if (value != null)
            {
                window.WindowContent.SelectedType = value.ToString();
            }
            var propertiesContext = context.Instance as PropertiesPresenterObject;

            // Получение родительского ItemInstance.
            var propertyItemInstance = propertiesContext.PropertiesPresenterService.Instance as ItemInstance;
            // Var is set to the edited item itself before the variable is rebound to the parent,
            // so the window gets both the item and its POU context.
            window.WindowContent.Var = propertyItemInstance;
            var parentItem = propertyItemInstance.FindParent(SchemeTypes.POUType);
            if (parentItem != null)
            {
                propertyItemInstance = parentItem;
            }
            
            window.DataContext = propertyItemInstance;
            
            window.ShowDialog();

            if (window.WindowContent.Result == true)
            {
                return window.WindowContent.SelectedType;
            }
            return value;
        }

        /// <see cref="UITypeEditor.GetEditStyle"/>
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
