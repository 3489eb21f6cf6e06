/*
 * Task kinds; members carry implicit values 0 through 6 in declaration order.
 */
namespace SelbeLia.Scheme.Helper
{
    /// <summary>
    /// Тип задачи.
    /// </summary>
    public enum ItemTaskType
    {
        Control,
        Screen,
        ScreenProtocolTask,
        SystemRequest,
        Program,
        Read,
        POU
    }
}
