// Stand-in for Stimulsoft's engine service base (Stimulsoft.Base.Services.StiService), not served: a
// service the engine offers (database, adapter, data source), which can be switched off.
namespace Stimulsoft.Base.Services
{
    public abstract class StiService
    {
        /// <summary>
        /// A disabled service is not offered by the engine.
        /// </summary>
        public bool ServiceEnabled { get; set; } = true;

        public virtual string ServiceName
        {
            get { return GetType().Name; }
        }
    }
}
