using System;
using System.Collections.Generic;

namespace SelbeLia.Hlp.Archive
{
    /// <summary>
    /// The data archives opened during one runtime (one manager per RTManager): each is opened
    /// once, through the first pin that reads it, and all are closed when the runtime ends.
    /// </summary>
    public class ArchivesManager : IDisposable
    {
        private readonly List<DataArchiveHlp> _archives = new List<DataArchiveHlp>();

        /// <summary>
        /// Called once by the library's initializer; the archives keep no process-wide state, so
        /// there is nothing to prepare before the first runtime.
        /// </summary>
        public static void Init()
        {
        }

        public DataArchiveHlp GetArchiveForPin(ITreePinHlp pin)
        {
            var archive = pin.DataArchiveItem.Archive;
            lock (_archives)
            {
                var known = _archives.Find(a => ReferenceEquals(a.DataArchive, archive.DataArchive));
                if (known != null)
                    return known;
                _archives.Add(archive);
            }
            return archive;
        }

        public void Dispose()
        {
            lock (_archives)
            {
                foreach (var archive in _archives)
                    archive.Dispose();
                _archives.Clear();
            }
        }
    }
}
