/*
 * A sink with a single method that takes one text message per call.
 */
namespace SelbeLia.Logging
{
    public interface ILogger
    {
        void Message(string message);
    }
}
