/*
 * A declaration that also reports a name, which DeclarationList joins into its own Name.
 */
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.Var;

namespace TranslatorST.Auxiliary
{
    public interface IDeclarationDecorator : IDeclaration
    {
        string Name { get; }
    }
}
