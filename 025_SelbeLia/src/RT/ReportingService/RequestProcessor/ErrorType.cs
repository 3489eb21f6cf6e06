/*
 * Error kinds numbered explicitly 0 to 2, so their integer values stay fixed.
 */
namespace SelbeLia.RT.ReportingService.RequestProcessor
{
    public enum ErrorType
    {
        UnknownRequest = 0,
        Exception = 1,
        UnknownRequestID = 2
    }
}
