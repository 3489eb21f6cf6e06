/*
 * One printer for each type kind. These kind-specific printers take the type as an argument,
 * unlike ITypePrinter, which is bound to a single type.
 */
using TranslatorST.DataTypes;

namespace TranslatorST.DataTypes.TypePrinters
{
    public interface ITypePrinters
    {
        IArrayTypePrinter ArrayTypePrinter { get; }
        IElementaryTypePrinter ElementaryTypePrinter { get; }
        IEnumeratedTypePrinter EnumeratedTypePrinter { get; }
        ISimpleTypePrinter SimpleTypePrinter { get; }
        IStringTypePrinter StringTypePrinter { get; }
        IStructureTypePrinter StructureTypePrinter { get; }
        ISubrangeTypePrinter SubrangeTypePrinter { get; }
    }
}
