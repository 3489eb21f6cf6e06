/*
 * Specifications from which a type can be created, alone or paired with its initial value.
 * ISpecification adds creating a DataType and a TryGetType lookup.
 */
using System.Collections.Generic;
using TranslatorST.Expression;
using TranslatorST.Variables;

namespace TranslatorST.DataTypes.Specification
{
    public interface ISpecInit
    {
        IType Create();
        KeyValuePair<IType, Value> TryGetTypeAndInit();
    }

    public interface ISpecification: ISpecInit
    {
        DataType CreateDataType();
        IType TryGetType();
    }
}
