/*
 * Holds one archived parameter: its global ID, its item pin ID and the deadband used when
 * archiving it.
 */
namespace Controllers.Configuration.RTConfig
{
    using SelbeLia.Hlp;

    internal class ArchiveItemRTConfig
    {
        public int IdGlobal;
        public PinIDInItem IdMS;
        public double Deadband;

        public ArchiveItemRTConfig(int idGlobal, PinIDInItem idMS, double deadband)
        {
            this.IdGlobal = idGlobal;
            this.IdMS = idMS;
            this.Deadband = deadband;
        }
    }
}
