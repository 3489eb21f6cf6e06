// Stand-in for IEDExplorer (not served): where the worker connects to.
namespace IEDExplorer
{
    public class IsoConnectionParameters
    {
        public string hostname;
        public int port = 102;

        /// <param name="authentication">Authentication of the association; none is done here, the code passes null.</param>
        public IsoConnectionParameters(object authentication)
        {
        }
    }
}
