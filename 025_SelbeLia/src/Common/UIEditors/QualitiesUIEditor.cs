/*
 * Two drop-down property-grid editors share one pattern: build a control, preselect it from the
 * current value, show it through IWindowsFormsEditorService, and read the choice back after it
 * closes. QualitiesUIEditor edits an array of OpcQualityBits numbers with a checked list.
 * SeverityUIEditor edits a uint severity with a six-item combo box whose bands match
 * SeverityTypeConverter.UintToString.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using AlvaVio.Library.Gui;

using SelbeLia.Hlp.Pins;

namespace SelbeLia.Common.UIEditors
{

    #region Редактор свойств QualityBits

    public class QualitiesUIEditor : UITypeEditor
    {
        /// <summary>
        /// Эта функция вызывается из PropertyGrid
        /// для редактирования свойства.
        /// </summary>
        /// <param name="context">Component\property context</param>
        /// <param name="provider">Services object</param>
        /// <param name="value">Current value of property</param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // With no context, provider or editor service, the value passes through unchanged.
            if (context != null && provider != null)
            {
                IWindowsFormsEditorService service =
                    (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                Type typeOfEnum = typeof(OpcQualityBits);

                if (service != null)
                {
                    // Create CheckedListBox control
                    // А при создании внутри приходит только Enum
                    LocalizedEnumCheckedListBox lb = new LocalizedEnumCheckedListBox(typeOfEnum);
                    
                    // Expects a uint[] or null. Null shows nothing checked, and any other type
                    // makes the cast throw.
                    uint[] earr = (uint[])value;

                    if (earr == null)
                    {
                        // Check nothing
                        lb.Values = new object[0];
                    }
                    else
                    {
                        List<object> objects = new List<object>();

                        // Check items
                        for (int i = 0; i < earr.Length; i++)
                        {
                            // Each number is mapped to its OpcQualityBits member through its
                            // decimal string.
                            objects.Add(Enum.Parse(typeOfEnum, earr[i].ToString()));
                        }
                        lb.Values = objects.ToArray();
                    }

                    lb.Tag = service;

                    // Show dropdown control
                    service.DropDownControl(lb);
                    // The result array follows the order of lb.Values; with nothing checked it is
                    // empty, not null.
                    List<uint> result = new List<uint>();
                    for (int i = 0; i < lb.Values.Length; i++)
                    {
                        result.Add((uint)((OpcQualityBits)lb.Values[i]));
                    }

                    value = result.ToArray();
                }
            }

            // The base editor returns the value unchanged, so this returns the new array.
            return base.EditValue(context, provider, value);
        }

        /// <summary>
        /// Возвращает стиль редактора - выпадающий список
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // A drop-down is offered only when there is a context; otherwise the base style None
            // applies.
            if (context != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle(context);
        }
    }

    #endregion

    /// <summary>
    /// Edits a uint severity by band rather than by exact number.
    /// </summary>
    public class SeverityUIEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && provider != null)
            {
                IWindowsFormsEditorService service =
                    (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                if (service != null)
                {
                    // A new combo box is built on every edit.
                    ComboBox lb = new ComboBox();
                    // DropDownList prevents free typing, so the selection is always one of the six
                    // labels added below.
                    lb.DropDownStyle = ComboBoxStyle.DropDownList;
                    lb.Items.Add("Низкий");
                    lb.Items.Add("Обычный");
                    lb.Items.Add("Средний");
                    lb.Items.Add("Высокий");
                    lb.Items.Add("Очень высокий");
                    lb.Items.Add("Максимальный");

                    // The value must be a boxed uint; other types make the cast throw.
                    uint val = (uint)value;

                    // Uses the same thresholds as SeverityTypeConverter.UintToString: 700 selects
                    // index 2, "Средний", while 701 selects index 3.
                    if (val > 950)
                    {
                        lb.SelectedIndex = 5;
                    }
                    else if (val > 850)
                    {
                        lb.SelectedIndex = 4;
                    }
                    else if (val > 700)
                    {
                        lb.SelectedIndex = 3;
                    }
                    else if (val > 400)
                    {
                        lb.SelectedIndex = 2;
                    }
                    else if (val > 150)
                    {
                        lb.SelectedIndex = 1;
                    }
                    else
                    {
                        lb.SelectedIndex = 0;
                    }

                    // Show dropdown control
                    service.DropDownControl(lb);

                    // Each label writes back the lowest value of its band; for example, "Высокий"
                    // gives 701, which UintToString maps back to "Высокий". Closing without a
                    // change still replaces the value, so 800 becomes 701.
                    switch ((string)lb.SelectedItem)
                    {
                        // "Низкий" resets the value to 0, the bottom of the lowest band.
                        case "Низкий":
                            value = (uint)0;
                            break;
                        case "Обычный":
                            value = (uint)151;
                            break;
                        case "Средний":
                            value = (uint)401;
                            break;
                        case "Высокий":
                            value = (uint)701;
                            break;
                        case "Очень высокий":
                            value = (uint)851;
                            break;
                        case "Максимальный":
                            value = (uint)951;
                            break;
                    }
                }
            }

            return base.EditValue(context, provider, value);
        }

        /// <summary>
        /// Возвращает стиль редактора - выпадающий список
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // As in the other editors, a drop-down is offered only when there is a context.
            if (context != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle(context);
        }
    }
}
