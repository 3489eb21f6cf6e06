/*
 * Writes Lua metadata for structure types into the code generator's file structure and prints
 * structure literals as Lua tables. Each type is declared once per generator, tracked in
 * DeclaredTypes. TranslatedType triggers the declaration before returning the TYPES.Names
 * reference, and the overloads without a generator use LuaCodeGenerator.Current. Casts wrap the
 * value in a CopyTable call.
 */
using System.Collections.Generic;
using System.Text;
using TranslatorST.CodeGenerator;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;

namespace STtoLua.LuaTypePrinters
{
    public class StructureTypePrinter : IStructureTypePrinter
    {
        public string DeclareType(StructureType structureType)
        {
            return DeclareType(structureType, LuaCodeGenerator.Current);
        }

        public string TranslatedType(StructureType structureType)
        {
            return TranslatedType(structureType, LuaCodeGenerator.Current);
        }

        public string DeclareType(StructureType structureType, CodeGenerator codeGenerator)
        {
            if(codeGenerator.DeclaredTypes.Contains(structureType))
            {
                return string.Empty;
            }

            // A structure whose parent is not ANY_DERIVED is written as an alias: its TYPES.Names
            // entry is set to the parent's translated type.
            if (structureType.Parent != ElementaryType.ANY_DERIVED)
            {
                codeGenerator.FileStructure.Append(string.Format("TYPES.Names.{0}={1} "
                        , Transliter.Translite(structureType.Name)
                        , structureType.Parent.TypePrinter.TranslatedType()));

                LuaCodeGenerator.Current.DeclaredTypes.Add(structureType);
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();

            sb.Append("{ ");
            sb.AppendFormat("Name = '{0}', ", Transliter.Translite(structureType.Name));
            // Hashes come from GetHashCode of the structure and field names, extended through
            // Identifier.GetExtendedHash.
            sb.AppendFormat("Hash = {0}, ", Identifier.GetExtendedHash(structureType.Name.GetHashCode()));

            sb.Append("Fields = {");
            foreach (var f in structureType.Fields)
            {
                var fieldInfo = new StringBuilder();

                fieldInfo.Append("{ ");
                // Translating a field type can declare nested enumeration or structure types.
                // Because this text is built before the final append, those declarations land in
                // the file ahead of this one.
                fieldInfo.AppendFormat("Type={0}, ", (f.Value).TypePrinter.TranslatedType());
                fieldInfo.AppendFormat("Hash={0}, ", Identifier.GetExtendedHash(f.Key.GetHashCode()));
                fieldInfo.Append("} ");

                sb.AppendFormat("{0}={1}, ", Transliter.Translite(f.Key), fieldInfo);

            }
            sb.Append(" }, ");

            sb.Append(" } ");

            codeGenerator.FileStructure.AppendFormat("TYPES.Names.{0} = StuctMetadata({1}) "
                , Transliter.Translite(structureType.Name)
                , sb);

            codeGenerator.DeclaredTypes.Add(structureType);
            return string.Empty;
        }

        public string TranslatedType(StructureType structureType, CodeGenerator codeGenerator)
        {
            DeclareType(structureType);

            return string.Format("TYPES.Names.{0}", Transliter.Translite(structureType.Name));
        }

        public string TranslateValue(StructureType type, object o)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("{");
            foreach (var si in (Dictionary<string, Value>)o)
            {
                // Each dictionary key is resolved to its declared field name through FindKey and
                // then transliterated, giving text such as {a=1, b=2, }.
                sb.Append(Transliter.Translite(type.Fields.FindKey(si.Key)) + "=" + si.Value.ExpressionTranslator.Translate() + ", ");
            }
            sb.Append("}");

            return sb.ToString();
        }

        public string CastExpression(StructureType structureType, IExpression expression)
        {
            return "StandardFunctions.CopyTable(" + expression.ExpressionTranslator.Translate() + ")";
        }
    }
}
