/*
 * Gathers the JavaScript printers for each kind of ST type into one shared instance. The private
 * constructor builds it, and GetTypePrinter exposes it. Callers holding ITypePrinters reach the
 * printers through explicit interface properties that return the public concrete properties.
 */
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;

namespace STtoJS.JSTypePrinters
{
    public class TypePrinters : ITypePrinters
    {
        private TypePrinters()
        {
            SubrangeTypePrinter = new SubrangeTypePrinter();
            StructureTypePrinter = new StructureTypePrinter();
            StringTypePrinter = new StringTypePrinter();
            SimpleTypePrinter = new SimpleTypePrinter();
            EnumeratedTypePrinter = new EnumeratedTypePrinter();
            ElementaryTypePrinter = new ElementaryTypePrinter();
            ArrayTypePrinter = new ArrayTypePrinter();
        }

        /// <summary>
        /// The static readonly field is initialised once before first use, so every caller sees the
        /// same printer set.
        /// </summary>
        private static readonly TypePrinters TypePrinter = new TypePrinters();

        public static TypePrinters GetTypePrinter
        {
            get { return TypePrinter; }
        }

        IArrayTypePrinter ITypePrinters.ArrayTypePrinter
        {
            get { return ArrayTypePrinter; }
        }
/// <summary>
/// The public setters let a caller replace a printer on the shared instance. The replacement is
/// then also returned through the interface to every user of GetTypePrinter.
/// </summary>
public ArrayTypePrinter ArrayTypePrinter { get; set; }
        IElementaryTypePrinter ITypePrinters.ElementaryTypePrinter
        {
            get { return ElementaryTypePrinter; }
        }
public ElementaryTypePrinter ElementaryTypePrinter { get; set; }
        IEnumeratedTypePrinter ITypePrinters.EnumeratedTypePrinter
        {
            get { return EnumeratedTypePrinter; }
        }
public EnumeratedTypePrinter EnumeratedTypePrinter { get; set; }
        ISimpleTypePrinter ITypePrinters.SimpleTypePrinter
        {
            get { return SimpleTypePrinter; }
        }
public SimpleTypePrinter SimpleTypePrinter { get; set; }
        IStringTypePrinter ITypePrinters.StringTypePrinter
        {
            get { return StringTypePrinter; }
        }
public StringTypePrinter StringTypePrinter { get; set; }
        IStructureTypePrinter ITypePrinters.StructureTypePrinter
        {
            get { return StructureTypePrinter; }
        }
public StructureTypePrinter StructureTypePrinter { get; set; }
        ISubrangeTypePrinter ITypePrinters.SubrangeTypePrinter
        {
            get { return SubrangeTypePrinter; }
        }
        public SubrangeTypePrinter SubrangeTypePrinter { get; set; }
    }
}
