using AlvaVio.Framework.Core.Common;
using AlvaVio.Library;
using SelbeLia.Hlp;
using AlvaVio.Library.IO;

namespace SelbeLia.Controllers.Adapters.Hlp
{
    /// <summary>
    /// Представляет проект SelbeLia (SCD, требующий для запуска SelbeLia)
    /// </summary>
    public class StandaloneProjectHlp : IProjectHlp
    {
        /// <summary>
        /// Standalone projects have no current computer and always return null.
        /// </summary>
        public override ComputerHlp CurrentComputer
        {
            get { return null; }
        }
    }
}
