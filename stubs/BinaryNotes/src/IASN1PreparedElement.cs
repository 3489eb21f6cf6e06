// Stand-in for BinaryNotes' org.bn.coders.IASN1PreparedElement (library not served by NuGet).
namespace org.bn.coders
{
    public interface IASN1PreparedElement
    {
        void initWithDefaults();

        IASN1PreparedElementData PreparedData { get; }
    }
}
