/*
 * Turns a parsed list of structure fields, each a name plus a type with an optional initializer,
 * into an unnamed StructureType. Create checks that the names are unique, resolves each field's
 * type and initial value through TryGetTypeAndInit, and builds the type with those values as its
 * default. The ISpecInit members expose the same result. StructureElementInit pairs a field name
 * with an initial value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.Auxiliary;
using TranslatorST.Errors;
using TranslatorST.Expression;
using AlvaVio.Library.LanguageService;

namespace TranslatorST.DataTypes.Specification
{
    [Serializable]
    public class StructureElementDeclaration
    {
        public string FieldName { get; set; }

        public ISpecInit Type { get; set; }
    }

    [Serializable]
    public class StructureDeclaration : ISpecInit
    {
        public List<StructureElementDeclaration> Fields;

        public StructureDeclaration(List<StructureElementDeclaration> fields)
        {
            Fields = fields;
        }

        public StructureType Create()
        {
            var valdic = new IgnoreKeyCaseDictionary<Value>();
            var typedic = new IgnoreKeyCaseDictionary<DataType>();
            // Names are compared with OrdinalIgnoreCase, so fields x, X and y give 2 distinct
            // names against a count of 3, and the declaration is rejected.
            if (Fields.ConvertAll(structureElement => structureElement.FieldName).Distinct(StringComparer.OrdinalIgnoreCase).Count() != Fields.Count)
                throw new SemanticErrorMessage(LanguageService.GetString("ST.Common.Declaration.StructureDeclaration"), null, LanguageService.GetString("ST.SemanticError.IncorectSetOfStructureValues"));

            foreach (var structureElementDeclaration in Fields)
            {
                var keyValue = structureElementDeclaration.Type.TryGetTypeAndInit();
                // Only types that are a DataType are accepted; otherwise the field is reported by
                // name.
                var type = keyValue.Key.As<DataType>();
                if (type == null)
                    throw new SemanticErrorMessage(LanguageService.GetString("ST.Common.Declaration.StructureDeclaration"), null,
                                                   string.Format(LanguageService.GetString("ST.SemanticError.IllegalTypeOf"),
                                                   structureElementDeclaration.FieldName));
                typedic.Add(structureElementDeclaration.FieldName, type);
                // The value can be null when a field has no initializer.
                valdic.Add(structureElementDeclaration.FieldName, keyValue.Value);
            }
            // A null name makes the structure anonymous; the collected field values become its
            // default value.
            return new StructureType(null, typedic, new Value(null, valdic));
        }

        public KeyValuePair<IType, Value> TryGetTypeAndInit()
        {
            // Create runs again on each call, so every call yields a new structure type object.
            var structType = Create();
            return new KeyValuePair<IType, Value>(structType, structType.DefaultValue);
        }

        IType ISpecInit.Create()
        {
            return Create();
        }
    }
    [Serializable]
    public class StructureElementInit
    {
        public string FieldName { get; set; }

        public Value FieldInit { get; set; }
    }
}
