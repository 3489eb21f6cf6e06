/*
 * Enumerates the two value-type selection modes, SelectVarType and SelectProgramType.
 */
namespace AlvaVio.Framework.SelbeLia.Dialogs
{
    public enum SelectValueTypeMode
    {
        SelectVarType,
        SelectProgramType
    }
}
