// Stand-in for IEDExplorer (not served): the environment a worker is created with. The code hands a new one to each
// worker; nothing is read from it.
namespace IEDExplorer
{
    public class Env
    {
    }
}
