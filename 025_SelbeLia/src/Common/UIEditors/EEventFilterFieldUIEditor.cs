/*
 * Drop-down property-grid editor for EEventFilterField flags. It reads the current value and
 * checks the matching members in a LocalizedEnumCheckedListBox. It then shows the list through the
 * editor service and, after the drop-down closes, sums the checked members back into one flags
 * value.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using AlvaVio.Library.Gui;

using SelbeLia.Interfaces;

namespace SelbeLia.Common.UIEditors
{

    #region Редактор свойств EEventFilterField

    public class EEventFilterFieldUIEditor : UITypeEditor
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
            // Without a context, a provider or an editor service, the value is returned unchanged.
            if (context != null && provider != null)
            {
                IWindowsFormsEditorService service =
                    (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                Type typeOfEnum = typeof(EEventFilterField);

                if (service != null)
                {
                    // Create CheckedListBox control
                    // А при создании внутри приходит только Enum
                    LocalizedEnumCheckedListBox lb = new LocalizedEnumCheckedListBox(typeOfEnum);
                    List<uint> elist = new List<uint>();

                    EEventFilterField[] enumValues = (EEventFilterField[])Enum.GetValues(typeOfEnum);

                    // A member counts as set when all of its bits are in the value, so a
                    // zero-valued member, if the enum has one, always matches. The value must be a
                    // boxed EEventFilterField or the cast throws.
                    for (int i = 0; i < enumValues.Length; i++)
                    {
                        // Если в текущем свойстве присутствует флаг 
                        if ((((EEventFilterField)value) & enumValues[i]) == enumValues[i])
                        {
                            elist.Add((uint)enumValues[i]);
                        }
                    }

                    uint[] earr = elist.ToArray();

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
                            // Each collected number is turned back into the enum through its
                            // decimal string.
                            objects.Add(Enum.Parse(typeOfEnum, earr[i].ToString()));
                        }
                        lb.Values = objects.ToArray();
                    }

                    lb.Tag = service;

                    // Show dropdown control
                    service.DropDownControl(lb);
                    // Checked members are added rather than OR-ed. With single-bit members 1 and 4
                    // checked the result is 5, and with nothing checked it is 0.
                    uint result = 0;
                    for (int i = 0; i < lb.Values.Length; i++)
                    {
                        result += (uint)((EEventFilterField)lb.Values[i]);
                    }

                    // Enum.Parse on the numeric string yields that value even when no single
                    // member has it.
                    value = Enum.Parse(typeof(EEventFilterField), result.ToString());
                }
            }
            // UITypeEditor.EditValue returns the value it receives, so this returns the edited
            // result.
            return base.EditValue(context, provider, value);
        }

        /// <summary>
        /// Возвращает стиль редактора - выпадающий список
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Without a context the base style, None, applies and no drop-down is offered.
            if (context != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle(context);
        }
    }

    #endregion
}
