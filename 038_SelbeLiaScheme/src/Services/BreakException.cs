/*
 * Exception type with no message or extra data, so only its type tells it apart.
 */
namespace SelbeLia.Scheme.Services
{
    public class BreakException : System.Exception
    {
        public BreakException()
        {
        }
    }
}
