/*
 * Issues scheme connections numbered 0, 1, 2 and so on, counted separately for each factory
 * instance.
 */
namespace BelvaLia.Interpreters.Core.Elements.Connection
{
    public class ConnectionFactory
    {
        private int idCounter = 0;

        public SchemeConnection CreateSchemeConnection()
        {
            return new SchemeConnection(idCounter++);
        }
    }
}
