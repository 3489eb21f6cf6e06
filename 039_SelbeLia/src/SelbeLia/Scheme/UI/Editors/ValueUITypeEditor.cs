/*
 * Property-grid editor that opens the value-type selection window with variable, simple, local,
 * library and array type choices enabled, and with the function-block, name, access, modifier,
 * initial value, inverse and edge choices disabled. The current value's string seeds the
 * selection, and the edited item becomes the window's Var. The window binds to the item's nearest
 * POU-type parent or, if there is none, to the item itself. A Result of true returns the selected
 * type string, and any other result returns the original value unchanged. The modal editor is
 * offered only for properties the presenter does not report as read-only.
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
    /// Редактор для диалога "Выбор типа значения".
    /// </summary>
    public class ValueUITypeEditor : UITypeEditor
    {
        /// <see cref="UITypeEditor.EditValue"/>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            
            var window = new SelectValueTypeWindow(Application.Current.MainWindow);
            window.WindowContent.IsSelectVarTypeEnabled = true;
            window.WindowContent.IsSelectSimpleTypeEnabled = true;
            window.WindowContent.IsSelectLocalTypeEnabled = true;
            window.WindowContent.IsSelectLibTypeEnabled = true;
            window.WindowContent.IsSelectArrayTypeEnabled = true;
            window.WindowContent.IsSelectFBEnabled = false;
            window.WindowContent.IsSelectNameEnabled = false;
            window.WindowContent.IsSelectAccessEnabled = false;
            window.WindowContent.IsSelectLocalAccessEnabled = false;
            window.WindowContent.IsSelectModifierEnabled = false;
            window.WindowContent.IsSelectInitialValueEnabled = false;
            window.WindowContent.IsSelectInverseEnabled = false;
            window.WindowContent.IsSelectEdgeEnabled = false;
            // With a null value SelectedType is not set, so the window keeps its own initial
            // selection.
            if (value != null)
            {
                window.WindowContent.SelectedType = value.ToString();
            }


            var propertiesContext = context.Instance as PropertiesPresenterObject;
            
            // Получение родительского ItemInstance.
            var propertyItemInstance = propertiesContext.PropertiesPresenterService.Instance as ItemInstance;
            window.WindowContent.Var = propertyItemInstance;
            var parentItem = propertyItemInstance.FindParent(SchemeTypes.POUType);
            if (parentItem != null)
            {
                propertyItemInstance = parentItem;
            }
            
            window.DataContext = propertyItemInstance;
            
            window.ShowDialog();
            
            // Result is compared with true, so both false and null keep the old value.
            if (window.WindowContent.Result == true)
            {
                return window.WindowContent.SelectedType;
            }
            return value;
        }

        /// <see cref="UITypeEditor.GetEditStyle"/>
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            var propertiesContext = context.Instance as PropertiesPresenterObject;
            // A context object that is not a PropertiesPresenterObject gets no editor at all,
            // because its read-only state cannot be queried.
            if (propertiesContext == null) return UITypeEditorEditStyle.None;
            return propertiesContext.IsReadonly(context.PropertyDescriptor.Name) ? UITypeEditorEditStyle.None : UITypeEditorEditStyle.Modal;
        }
    }    
}
