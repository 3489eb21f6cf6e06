/*
 * Printer for structure types. Besides the usual declaration, type name, value and cast members,
 * it has DeclareType and TranslatedType overloads that also take a CodeGenerator, so a caller can
 * route output through a specific generator instead of the default.
 */
using TranslatorST.CodeGenerator;
using TranslatorST.DataTypes;

namespace TranslatorST.DataTypes.TypePrinters
{
    public interface IStructureTypePrinter
    {
        string DeclareType(StructureType structureType);
        string DeclareType(StructureType structureType, CodeGenerator.CodeGenerator codeGenerator);
        string TranslatedType(StructureType structureType);
        string TranslatedType(StructureType structureType, CodeGenerator.CodeGenerator codeGenerator);
        string TranslateValue(StructureType type,object o);
        string CastExpression(StructureType structureType, Expression.IExpression expression);
    }
}
