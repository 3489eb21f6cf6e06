/*
 * Full-screen switch direction: Enter is zero and Exit is one.
 */
namespace BelvaLia.Interpreters.Core
{
   public enum FullScreenDirection
    {
        Enter = 0,
        Exit = 1
    }
}
