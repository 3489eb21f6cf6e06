using System.Collections.Generic;

namespace Controllers.Configuration.RTConfig
{
    /// <summary>
    /// Одна задача архива в конфигурации архива контроллера: список её параметров.
    /// </summary>
    internal class ArchiveTaskRTConfig
    {
        public readonly List<ArchiveItemRTConfig> Items = new List<ArchiveItemRTConfig>();
    }
}
