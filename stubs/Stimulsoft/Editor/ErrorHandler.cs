// Stand-in for Stimulsoft's editor error handling (Stimulsoft.Editor), not served: how engine errors reach
// the user (NotifyUser: through StiExceptionProvider.CustomExceptionProvider).
namespace Stimulsoft.Editor
{
    public enum ErrorBehavior
    {
        Throw,
        NotifyUser
    }

    public static class ErrorHandler
    {
        public static ErrorBehavior ErrorBehavior { get; set; } = ErrorBehavior.Throw;
    }
}
