/*
 * Stores the controller driver passed to its constructor and exposes no other state or behaviour.
 */
using ICSharpCode.SharpZipLib.Zip;
using AlvaVio.Library;
using SelbeLia.RT.Statistic;



namespace Controllers.RT.Statistics
{
    public class PerfomanceStatistics
    {
        private readonly ControllerDriver _driver;

        public PerfomanceStatistics(ControllerDriver driver)
        {
            _driver = driver;
        }
    }
}
