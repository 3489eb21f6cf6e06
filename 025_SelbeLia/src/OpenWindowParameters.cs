/*
 * Pairs a source attribute with the attribute of the window to open.
 */
using SelbeLia.Hlp;

namespace SelbeLia
{
    public class OpenWindowParameters
    {
        public IAttributeHlp SourceAttribute;
        public IAttributeHlp WindowAttribute;
    }
}
