/*
 * Prints ST structure types. A code generator's DeclaredTypes ensures each structure is handled
 * once; the single-argument members use JSCodeGenerator.Current, and the overloads take a
 * generator explicitly. TranslatedType declares before returning the transliterated name. Values
 * become object literals keyed by transliterated field names, and casts copy through
 * StandartFunctions.CopyTable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TranslatorST.CodeGenerator;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.DataTypes;
using  TranslatorST.Expression;
using AlvaVio.Library.LanguageService;

namespace STtoJS.JSTypePrinters
{
    public class StructureTypePrinter : IStructureTypePrinter
    {
        public string DeclareType(StructureType structureType)
        {
            return DeclareType(structureType, JSCodeGenerator.Current);
        }

        public string TranslatedType(StructureType structureType)
        {
            return TranslatedType(structureType, JSCodeGenerator.Current);
        }

        public string DeclareType(StructureType structureType, TranslatorST.CodeGenerator.CodeGenerator codeGenerator)
        {
            if (codeGenerator.DeclaredTypes.Contains(structureType))
                return string.Empty;
            // A structure whose Parent is not ANY_DERIVED is only marked as declared, with no
            // field description built.
            if (structureType.Parent != ElementaryType.ANY_DERIVED)
            {
                codeGenerator.DeclaredTypes.Add(structureType);
                return string.Empty;
            }
            var sb = new StringBuilder();
            sb.Append("{ ");
            sb.AppendFormat("Name = '{0}', ", Transliter.Translite(structureType.Name));
            // Type and field hashes come from Identifier.GetExtendedHash applied to the .NET
            // string hash of the name.
            sb.AppendFormat("Hash = {0}, ", Identifier.GetExtendedHash(structureType.Name.GetHashCode()));
            sb.Append("Fields = {");
            foreach (var item in structureType.Fields)
            {
                var itemBuilder = new StringBuilder();
                itemBuilder.Append("{ ");
                itemBuilder.AppendFormat("Type={0}, ", item.Value.TypePrinter.TranslatedType());
                itemBuilder.AppendFormat("Hash={0}, ", Identifier.GetExtendedHash(item.Key.GetHashCode()));
                itemBuilder.Append("} ");
                sb.AppendFormat("{0}={1}, ", Transliter.Translite(item.Key), itemBuilder);
            }
            sb.Append(" }, ");
            sb.Append(" } ");
            codeGenerator.DeclaredTypes.Add(structureType);
            return string.Empty;
        }

        public string TranslatedType(StructureType structureType, TranslatorST.CodeGenerator.CodeGenerator codeGenerator)
        {
            DeclareType(structureType, codeGenerator);
            return Transliter.Translite(structureType.Name);
        }

        public string TranslateValue(StructureType type, object o)
        {
            var value = new StringBuilder();

            value.Append("{");
            // o must be a dictionary from field name to Value. Each key goes through
            // type.Fields.FindKey before transliteration, and each value is printed by its own
            // expression translator. The result looks like {a:1, b:2, }, with a trailing
            // separator.
            foreach (var val in (IDictionary<string, Value>)o)
            {
                value.Append(Transliter.Translite(type.Fields.FindKey(val.Key)) + ":" +
                             val.Value.ExpressionTranslator.Translate() + ", ");
            }
            value.Append("}");
            return value.ToString();
        }

        public string CastExpression(StructureType structureType, IExpression expression)
        {
            // Unlike the array cast, this text ends with a semicolon and a CRLF line break.
            return "StandartFunctions.CopyTable(" + expression.ExpressionTranslator.Translate() + "); \r\n";
        }
    }
}
