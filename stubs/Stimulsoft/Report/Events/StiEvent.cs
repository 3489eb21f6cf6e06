// Stand-in for Stimulsoft's StiEvent (Stimulsoft.Report.Events), not served: an event of a report
// component with the script that handles it.
namespace Stimulsoft.Report.Events
{
    public class StiEvent
    {
        private string script = string.Empty;

        public string Script
        {
            get { return script; }
            set { script = value ?? string.Empty; }
        }

        public override string ToString()
        {
            return Script;
        }
    }
}
