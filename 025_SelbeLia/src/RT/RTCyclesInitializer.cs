/*
 * Adds cycle setup to the preparation stages that RTManager.OnPrepareRuntime passes in. At
 * prsInitRuntime it creates the data-archive cycle, after connections it registers the cycles
 * statistic with the statistic service, and at prsStartRuntime it adds COM statistics; other
 * stages do nothing.
 */
using System;
using SelbeLia.Hlp;
using SelbeLia.RT.Statistic;
using SelbeLiaLib;

namespace SelbeLia.RT
{
    class RTCyclesInitializer
    {
        public void Initialize(EPrepareRuntimeState state)
        {
            switch (state)
            {
                case EPrepareRuntimeState.prsInitRuntime:
                    CreateDataArchiveCycle();
                    break;
                case EPrepareRuntimeState.prsAfterSetConnections:
                    AddStatisticAgent();
                    break;
                case EPrepareRuntimeState.prsStartRuntime:
                    AddComStatistic();
                    break;
            }
        }

        private void CreateDataArchiveCycle()
        {
            // Period 50 ms, pause 10 ms, key "DataArchive". This must happen at prsInitRuntime,
            // before RTCycles.Start, because AddCycle throws afterwards.
            var dataArchiveCycle = RTManager.Instance.RTCycles.AddNewCycle(TimeSpan.FromMilliseconds(50), TimeSpan.FromMilliseconds(10), "Поток архивирования данных", "DataArchive");
            dataArchiveCycle.AddWorker(RTManager.Instance.Project.ScanManager.DataArchiveCycle);
        }
        
        private void AddStatisticAgent()
        {
            RTManager.Instance.GetService<IStatisticService>().RegisterStatisticHolder(RTManager.Instance.RTCycles.Statistic);
        }

        private void AddComStatistic()
        {
            RTManager.Instance.RTCycles.Statistic.AddComStatistic();
        }
    }
}
