/*
 * A data type as the checker and printers see it. It is a declaration and a specification, and it
 * can be compared with other types. It answers derivation and assignability questions, checks
 * values, and has a default value that can be overwritten, along with its size, number category
 * flags and a hash. As<T> and Is<T> let callers test or convert to a specific kind of type without
 * a direct cast.
 */
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.Specification;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;

namespace TranslatorST
{
    public interface IType: ISpecInit, IDeclaration, System.IEquatable<IType>
    {
        ITypePrinter TypePrinter { get; }
        
        bool IsDerivedFrom(IType type);
        bool IsAssignableFrom(IType type);
        Value CheckValue(Value value);
       
        string Name { get; }
        
        Value DefaultValue { get; }
        bool IsOveritedDefaultValue { get; }
        void SetDefaultValue(Value defaultValue);
        void SetName(string name);
       
        int SizeOf { get; }
        bool IsIntegral { get; }
        bool IsReal { get; }
        bool IsSigned { get; }
        uint TypeHash { get; }

        DataType CreateChild();
        
        T As<T>() where T: class;
        bool Is<T>() where T : class;
    }
}
