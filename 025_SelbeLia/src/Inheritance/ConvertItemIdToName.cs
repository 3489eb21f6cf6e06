using System;
using SelbeLia.Hlp;

namespace SelbeLia.Inheritance
{
    /// <summary>
    /// Shows an object ID as the full name of the project object that has it; an unknown ID stays
    /// a number.
    /// </summary>
    public class ConvertItemIdToName : IConverterToDisplayValue
    {
        public string GetDisplayValue(object value, IProjectHlp project)
        {
            if (value == null)
                return string.Empty;
            var id = Convert.ToInt32(value);
            var item = project == null ? null : project.SafeItemByID(id);
            return item != null ? item.FullName : id.ToString();
        }
    }

    /// <summary>
    /// Shows a pin's value type (a VARIANT type number) by its name.
    /// </summary>
    public class ConvertVarTypeToDisplayValueOfPinValueType : IConverterToDisplayValue
    {
        public string GetDisplayValue(object value, IProjectHlp project)
        {
            if (value == null)
                return string.Empty;
            return ((System.Runtime.InteropServices.VarEnum)Convert.ToInt32(value)).ToString();
        }
    }
}
