/*
 * Produces a type object on request and reports the name of the type it builds.
 */
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;

namespace TranslatorST.DataTypes
{
    public interface ITypeBuilder
    {
        IType CreateType();
        string Name { get; }
    }
}
