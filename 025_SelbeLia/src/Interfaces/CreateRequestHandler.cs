/*
 * Declares a parameterless delegate type whose callbacks return a request string.
 */
namespace SelbeLia.Interfaces
{
    public delegate string CreateRequestHandler();
}
