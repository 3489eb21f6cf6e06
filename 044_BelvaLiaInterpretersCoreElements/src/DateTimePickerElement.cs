/*
 * Declares DateTimePickerElement as a TextBoxElement, inheriting InputType, MaxLength and Mask
 * unchanged.
 */
namespace BelvaLia.Interpreters.Core.Elements{
    public class DateTimePickerElement : TextBoxElement{
        public DateTimePickerElement():base()
        {
        }
    }
}
