namespace ModemLib.Modem
{
    public class ModemInitCommand
    {
        // Telephony command line.
        public const string Telephone = "ATE0Q0V1X4&C1&D2&S0S0=0";

        // GSM command line.
        public const string GSM = "ATE0Q0V1X4&C1&D2&S0S0=0+CBST=71,0,1";                
    }
}
