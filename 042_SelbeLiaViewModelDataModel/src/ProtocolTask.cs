/*
 * Identified element pairing a protocol type name with its parameters.
 */
using TranslatorST.Metadata;

namespace SelbeLia.View.Model.DataModel
{
    public class ProtocolTask : BaseIDElement
    {
        public string ProtocolType { get; set; }

        public Parameter[] Parameters;
    }
}
