/*
 * Declares the three-member StiOffsetMode enumeration: Box, Shift and Bottom.
 */
namespace Stimulsoft.Report.Wpf
{
    public enum StiOffsetMode
    {
        Box,
        Shift,
        Bottom
    }
}
