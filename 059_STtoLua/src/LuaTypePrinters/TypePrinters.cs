using TranslatorST.DataTypes.TypePrinters;

namespace STtoLua.LuaTypePrinters
{
    /// <summary>
    /// Класс печати типов Lua
    /// </summary>
    public class TypePrinters : ITypePrinters
    {
        /// <summary>
        /// The constructor is private, so the only instance is the static GetTypePrinter, and the
        /// Lua translator shares one set of type printers.
        /// </summary>
        private TypePrinters()
        {
            // Each concrete printer is exposed both as its own class through a public settable
            // property and as its interface through ITypePrinters, so replacing a property also
            // changes what the interface hands out.
            SubrangeTypePrinter = new SubrangeTypePrinter();
            StructureTypePrinter = new StructureTypePrinter();
            StringTypePrinter = new StringTypePrinter();
            SimpleTypePrinter = new SimpleTypePrinter();
            EnumeratedTypePrinter = new EnumeratedTypePrinter();
            ElementaryTypePrinter = new ElementaryTypePrinter();
            ArrayTypePrinter = new ArrayTypePrinter();
        }

        /// <see cref="ITypePrinters.ArrayTypePrinter"/>
        IArrayTypePrinter ITypePrinters.ArrayTypePrinter => ArrayTypePrinter;

        /// <summary>
        /// <see cref="ArrayTypePrinter"/>
        /// </summary>
        public ArrayTypePrinter ArrayTypePrinter { get; set; }

        /// <see cref="ITypePrinters.ElementaryTypePrinter"/>
        IElementaryTypePrinter ITypePrinters.ElementaryTypePrinter => ElementaryTypePrinter;

        /// <summary>
        /// <see cref="ElementaryTypePrinter"/>
        /// </summary>
        public ElementaryTypePrinter ElementaryTypePrinter { get; set; }

        /// <see cref="ITypePrinters.EnumeratedTypePrinter"/>
        IEnumeratedTypePrinter ITypePrinters.EnumeratedTypePrinter => EnumeratedTypePrinter;

        /// <summary>
        /// <see cref="EnumeratedTypePrinter"/>
        /// </summary>
        public EnumeratedTypePrinter EnumeratedTypePrinter { get; set; }

        /// <see cref="ITypePrinters.SimpleTypePrinter"/>
        ISimpleTypePrinter ITypePrinters.SimpleTypePrinter => SimpleTypePrinter;

        /// <summary>
        /// <see cref="SimpleTypePrinter"/>
        /// </summary>
        public SimpleTypePrinter SimpleTypePrinter { get; set; }

        /// <see cref="ITypePrinters.StringTypePrinter"/>
        IStringTypePrinter ITypePrinters.StringTypePrinter => StringTypePrinter;

        /// <summary>
        /// <see cref="StringTypePrinter"/>
        /// </summary>
        public StringTypePrinter StringTypePrinter { get; set; }

        /// <see cref="ITypePrinters.StructureTypePrinter"/>
        IStructureTypePrinter ITypePrinters.StructureTypePrinter => StructureTypePrinter;

        /// <summary>
        /// <see cref="StructureTypePrinter"/>
        /// </summary>
        public StructureTypePrinter StructureTypePrinter { get; set; }

        /// <see cref="ITypePrinters.SubrangeTypePrinter"/>
        ISubrangeTypePrinter ITypePrinters.SubrangeTypePrinter => SubrangeTypePrinter;

        /// <summary>
        /// <see cref="SubrangeTypePrinter"/>
        /// </summary>
        public SubrangeTypePrinter SubrangeTypePrinter { get; set; }

        /// <summary>
        /// Возвращает печать типов Lua
        /// </summary>
        public static TypePrinters GetTypePrinter { get; } = new TypePrinters();
    }
}
