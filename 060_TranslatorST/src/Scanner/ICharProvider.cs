/*
 * Source of characters for the scanner, along with the current position as a Region.
 */
using TranslatorST.Auxiliary;

namespace TranslatorST.Scanner
{
    public interface ICharProvider
    {
        char GetC();
        Region Region { get; }
    }
}
