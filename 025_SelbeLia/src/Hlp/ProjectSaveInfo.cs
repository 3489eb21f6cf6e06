using System;
using AlvaVio.Library.Persistence;

namespace SelbeLia.Hlp
{
    /// <summary>
    /// When the project was last saved: a new instance holds the present time (UTC) and is stored
    /// in the system root's properties on each save.
    /// </summary>
    [SerializationType(SerializationType.Xml)]
    public class ProjectSaveInfo
    {
        public ProjectSaveInfo()
        {
            TimeSaved = DateTime.UtcNow;
        }

        public DateTime TimeSaved { get; set; }
    }
}
