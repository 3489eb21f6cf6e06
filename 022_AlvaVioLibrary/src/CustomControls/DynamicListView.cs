using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AlvaVio.Library.Attributes;

namespace AlvaVio.Library.CustomControls
{
    /// <summary>
    /// A list view that makes its columns from the public properties of its items: the header
    /// is the display name, the width bounds come from WidthAttribute, a property with
    /// BindingAttribute(TwoWay) is edited in a text box, and AlignmentAttribute places the cell.
    /// </summary>
    public class DynamicListView : ListView
    {
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            View = CreateView(GetItemType(newValue));
        }

        /// <summary>
        /// Fits each column to its content again (within its width bounds).
        /// </summary>
        public void ResizeColumns()
        {
            var view = View as GridView;
            if (view == null)
                return;
            foreach (var column in view.Columns)
            {
                column.Width = 0;
                column.Width = double.NaN;
            }
        }

        private static Type GetItemType(IEnumerable items)
        {
            if (items == null)
                return null;
            var type = items.GetType();
            var generic = type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IEnumerable<>));
            if (generic != null)
                return generic.GetGenericArguments()[0];
            var first = items.Cast<object>().FirstOrDefault();
            return first == null ? null : first.GetType();
        }

        private static GridView CreateView(Type itemType)
        {
            var view = new GridView();
            if (itemType == null)
                return view;
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(itemType))
            {
                if (!property.IsBrowsable)
                    continue;
                var binding = new Binding(property.Name);
                var bindingAttribute = (BindingAttribute)property.Attributes[typeof(BindingAttribute)];
                var alignment = (AlignmentAttribute)property.Attributes[typeof(AlignmentAttribute)];
                var width = (WidthAttribute)property.Attributes[typeof(WidthAttribute)];

                var column = new GridViewColumn { Header = property.DisplayName };
                if (bindingAttribute != null && bindingAttribute.Mode == BindingMode.TwoWay)
                {
                    binding.Mode = BindingMode.TwoWay;
                    binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    var editor = new FrameworkElementFactory(typeof(TextBox));
                    editor.SetBinding(TextBox.TextProperty, binding);
                    if (alignment != null)
                    {
                        editor.SetValue(VerticalAlignmentProperty, alignment.Vertical);
                        editor.SetValue(HorizontalAlignmentProperty, alignment.Horizontal);
                    }
                    column.CellTemplate = new DataTemplate { VisualTree = editor };
                }
                else
                {
                    column.DisplayMemberBinding = binding;
                }
                if (width != null)
                    column.Width = Math.Max(width.MinWidth, 0);
                view.Columns.Add(column);
            }
            return view;
        }
    }
}
