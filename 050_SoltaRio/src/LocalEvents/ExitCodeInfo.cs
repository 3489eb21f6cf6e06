using SoltaRio.Bus;
using SoltaRio.Shared.Dtos.Common;

namespace SoltaRio.LocalEvents
{
    /// <summary>
    /// Holds information on process about to exit
    /// </summary>
    public class ExitCodeInfo : ILocalEvent
    {
        /// <summary>
        /// Holds on return code information
        /// </summary>
        public ReturnCodeInfo ReturnCodeInfo { get; set; }
    }
}
