/*
 * A declared variable. It is both an expression-capable variable and a declaration, with a name,
 * type, initial value, access section and retain mode. Access and retain have setters, so both can
 * change after construction. Metadata is free text.
 */
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.Variables;

namespace TranslatorST.Var
{
    public interface IVar : IVariable, IDeclaration
    {
        string Name { get; }
        IVarTranslator VarTranslator { get; }
        AccessEnum Access { get; }
        void SetAccess(AccessEnum access);
        RetainEnum Retain { get; }
        Value Init { get; }
        void SetRetain(RetainEnum retainEnum);
        IType Type { get; }
        bool IsOverritenValue { get; }
        string Metadata { get; set; }
    }
}
