/*
 * Property grid editor that edits a date value in a modal window. GetEditStyle offers the modal
 * button only for editable properties of a PropertiesPresenterObject. EditValue shows a date/time
 * picker seeded from the item's value service, writes the chosen value back as a string and
 * returns the service's string form.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Drawing.Design;
using AlvaVio.Library.CustomControls;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Framework.UI.PropGrid.Stimulsoft;

namespace AlvaVio.Framework.UI
{
    public class DateUIEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            DateTimePicker control = new DateTimePicker();

            Window form = new Window
            {
                Owner = Application.Current.MainWindow,
                Title = "Выбор даты/времени",
                WindowStyle = WindowStyle.ToolWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Content = control,
                Width = 250,
                Height = 80
            };

            // The edited item comes from the wrapped property descriptor when one is supplied,
            // otherwise from an Instance member read dynamically off the context.
            ItemInstance instance = null;
            if (context.PropertyDescriptor != null)
                instance = ((AlvavioWrappedPropertyDescriptor)context.PropertyDescriptor).Wrap.Instance;
            else
                instance = ((dynamic)context).Instance;

            // The value service is looked up by type name at run time and used through dynamic, so
            // Value and ValueString are bound only when called.
            Type valueTypeServiceType = TypesManager.Instance.ResolveType("ValueTypeService");
            dynamic valueTypeService = instance.GetService(valueTypeServiceType);
            #region Определение даты по умолчанию
            var currentValue = valueTypeService.Value; //значение в поле в момент изменения

            // An unset value, DateTime.MinValue, would open the picker at year one, so the current
            // time is offered instead.
            if (currentValue == DateTime.MinValue)
                currentValue = DateTime.Now;

            control.SelectedDateTime = currentValue;
            #endregion Определение даты по умолчанию

            // Blocks until the window closes. Its result is not checked, so the picker's value is
            // written back however the window is closed.
            form.ShowDialog();
            
            valueTypeService.Value = ConversionUtils.Convert(control.SelectedDateTime, typeof(string));

            return valueTypeService.ValueString;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            PropertiesPresenterObject propObj = context.Instance as PropertiesPresenterObject;
            if (propObj == null)
                return UITypeEditorEditStyle.None;

            // Read-only properties get no edit button.
            if (propObj.IsReadonly(context.PropertyDescriptor.Name))
                return UITypeEditorEditStyle.None;

            return UITypeEditorEditStyle.Modal;
        }
    }
}
