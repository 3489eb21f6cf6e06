/*
 * Declares one contract that turns a value into display text within a project.
 */
using SelbeLia.Hlp;

namespace SelbeLia.Inheritance
{
    public interface IConverterToDisplayValue
    {
        string GetDisplayValue(object value, IProjectHlp project);
    }
}
