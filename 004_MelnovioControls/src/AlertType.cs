/*
 * Five alert levels, with None as zero and the default value.
 */
namespace Melnovio.Controls
{
    public enum AlertType
    {
        None,
        Success,
        Info,
        Warning,
        Danger
    }
}
