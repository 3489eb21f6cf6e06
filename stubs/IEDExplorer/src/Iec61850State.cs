// Stand-in for IEDExplorer (not served): the state the worker hands to its callback once the IED's model is read.
namespace IEDExplorer
{
    public class Iec61850State
    {
        public Iec61850Model DataModel = new Iec61850Model();
    }

    public class Iec61850Model
    {
        /// <summary>The IED: its children are the logical devices.</summary>
        public NodeIed ied;
    }
}
