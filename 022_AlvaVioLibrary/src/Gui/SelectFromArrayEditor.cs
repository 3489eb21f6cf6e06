using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace AlvaVio.Library.GUI
{
    /// <summary>
    /// Имя свойства объекта, которое дает перечень значений для SelectFromArrayEditor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ValuesCollectionAttribute : Attribute
    {
        public ValuesCollectionAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
    }

    /// <summary>
    /// Выбор значения свойства из перечня в выпадающем списке. Перечень задается конструктором
    /// или свойством объекта, названным атрибутом ValuesCollection.
    /// </summary>
    public class SelectFromArrayEditor : UITypeEditor
    {
        private readonly ICollection _values;

        public SelectFromArrayEditor()
        {
        }

        public SelectFromArrayEditor(ICollection values)
        {
            _values = values;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Перечень значений для свойства context.PropertyDescriptor объекта context.Instance.
        /// </summary>
        public ICollection GetValues(ITypeDescriptorContext context)
        {
            if (_values != null || context == null || context.Instance == null || context.PropertyDescriptor == null)
                return _values;
            var attribute = (ValuesCollectionAttribute)context.PropertyDescriptor.Attributes[typeof(ValuesCollectionAttribute)];
            if (attribute == null)
                return null;
            var property = TypeDescriptor.GetProperties(context.Instance)[attribute.PropertyName];
            return property == null ? null : property.GetValue(context.Instance) as ICollection;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            var values = GetValues(context);
            if (service == null || values == null)
                return value;

            using (var list = new ListBox { BorderStyle = BorderStyle.None, IntegralHeight = true })
            {
                foreach (object item in values)
                    list.Items.Add(item);
                list.SelectedItem = value;
                list.Click += (s, e) => service.CloseDropDown();
                service.DropDownControl(list);
                return list.SelectedItem ?? value;
            }
        }
    }
}
