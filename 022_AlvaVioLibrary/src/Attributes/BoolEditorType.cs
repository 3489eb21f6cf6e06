/*
 * Two editor kinds for boolean values: CheckBox and ToggleButton.
 */
namespace AlvaVio.Library.Attributes
{
    public enum BoolEditorType
    {
        CheckBox,
        ToggleButton
    }
}
