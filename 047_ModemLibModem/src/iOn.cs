/*
 * Pairs an IOn callback target with a marker passed back on completion.
 */
namespace ModemLib.Modem
{
    public class iOn
    {
        public IOn ion;
        public object value;
        public iOn(IOn ion, object value) { this.ion = ion; this.value = value; }
    }
}
