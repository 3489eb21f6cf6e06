/*
 * Runs cleaning on one runtime cycle per project, named after the project and ticking every
 * minute. Each provider added to it gets a cleaner that becomes a worker on that cycle.
 * CreateAndAddCycle has to run before AddProviderForCleaning, because the latter adds to _cycle.
 */
using SelbeLia.Cycles;
using SelbeLia.Hlp;
using SelbeLia.RT;
using System;

namespace SelbeLia.Archive.Events.Cleaning
{
    internal class CleaningManager
    {
        private string _cycleId;
        private RTCycle _cycle;

        private CleaningManager()
        {

        }

        public static CleaningManager New(IProjectHlp project)
        {
            CleaningManager obj = new CleaningManager();
            obj.Init(project);
            return obj;
        }

        private void Init(IProjectHlp project)
        {
            _cycleId = string.Format("Сообщения (очистка): ({0})", project.DisplayName);
        }

        public void CreateAndAddCycle()
        {
            _cycle = new RTCycle(TimeSpan.FromMinutes(1), TimeSpan.Zero, _cycleId);
            RTManager.Instance.RTCycles.AddCycle(_cycle, _cycleId);
        }

        public void AddProviderForCleaning(DBProviderBase provider)
        {
            CleanerBase cleaner = provider.CreateCleaner();
            // The cleaner is also stored on the provider.
            provider.Cleaner = cleaner;
            _cycle.AddWorker(cleaner);
        }
    }
}
