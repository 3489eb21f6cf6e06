/*
 * Prints class blocks to Lua by reusing the base function-block pipeline and overriding its hooks.
 * The metadata is emitted as ObjectMetadata. Each program held by the class adds its own variable
 * entry to the Vars table. During type declaration, the class's program declarations are checked
 * and declared. __init gets one line per declaration, which builds the program instance with an
 * empty init table. Each hook writes nothing when the block is not a ClassBlock or its list is
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TranslatorST;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Var;

namespace STtoLua.FunctionBlocks
{
    /// <summary>
    /// Печать Классов
    /// </summary>
    public class ClassBlockPrinter: FunctionBlockPrinter
    {
        /// <summary> Получить печать классов </summary>
        public static new FunctionBlockPrinter GetClassBlockPrinter { get; }

        /// <inheritdoc />
        protected ClassBlockPrinter() { }

        /// <inheritdoc />
        static ClassBlockPrinter()
        {
            // This is the single shared instance. The constructor is protected, so callers go
            // through GetClassBlockPrinter.
            GetClassBlockPrinter = new ClassBlockPrinter();
        }

        /// <inheritdoc />
        public override string TranslateValue(FunctionBlock functionBlock, object o)
        {
            StringBuilder i = new StringBuilder(NewFB(functionBlock));

            i.Append("({");
            foreach (var pair in (Dictionary<string, Value>)o)
            {
                ITypePrinter type;
                IVar var;
                if (!functionBlock.InputParams.TryGetValue(pair.Key, out var) &&
                    !functionBlock.InputOutputParams.TryGetValue(pair.Key, out var))
                {
                    DataType field;
                    // Unknown keys are looked up in AlarmBlock.InternalFields, as in the alarm
                    // printer. If that also fails, the value cannot be printed and a semantic
                    // error is thrown.
                    if (AlarmBlock.InternalFields.TryGetValue(pair.Key, out field) == false || field == null)
                    {
                        throw new SemanticErrorMessage(null, null,
                            "Не найдено поле {0} у {1}", pair.Key, functionBlock.Name);

                    }
                    type = field.TypePrinter;
                }
                else
                    type = var.CheckOp().TypePrinter;

                i.Append(TransliteField(pair.Key) + "=" + type.CastExpression(pair.Value) + ", ");
            }
            i.Append("}) ");

            return i.ToString();
        }

        /// <inheritdoc />
        protected override string GetMetadataType()
        {
            return "ObjectMetadata";
        }

        /// <inheritdoc />
        protected override void CreateAdditionalMetadataVars(FunctionBlock functionBlock, StringBuilder metadata)
        {
            // The base CreateMetadata calls this before the Vars table is closed, so these entries
            // sit alongside the block's own variables.
            if (!(functionBlock is ClassBlock classBlock) || classBlock.Programs == null)
            {
                return;
            }

            foreach(Program prog in classBlock.Programs)
            {
                metadata.Append(CreateVarMetadata(prog));
            }
        }

        /// <inheritdoc />
        protected override void CreateProgramInit(FunctionBlock functionBlock)
        {
            if (!(functionBlock is ClassBlock classBlock) || classBlock.ProgramDeclarations == null)
            {
                return;
            }
            foreach(var progDecl in classBlock.ProgramDeclarations)
            {
                var progName = Transliter.Translite(progDecl.Name);
                // Example: a declaration whose transliterated name is P yields self.P = P({});
                // inside __init.
                FileStructure.Append(SelfStr + progName + " = " + progName + "({});" );
            }
        }

        /// <inheritdoc />
        protected override string GetProgramMetadata(FunctionBlock functionBlock)
        {
            if (!(functionBlock is ClassBlock classBlock) || classBlock.ProgramDeclarations == null)
            {
                return "";
            }
            StringBuilder metadata = new StringBuilder();
            // Builds the same per-program entries as CreateAdditionalMetadataVars but returns them
            // as a string instead of writing them into a builder.
            foreach(Program prog in classBlock.Programs)
            {
                metadata.Append(CreateVarMetadata(prog));
            }
            return metadata.ToString();
        }

        /// <inheritdoc />
        protected override void CreateProgramDeclarations(FunctionBlock functionBlock)
        {
            if (!(functionBlock is ClassBlock classBlock) || classBlock.ProgramDeclarations == null)
            {
                return;
            }
            foreach(var progDecl in classBlock.ProgramDeclarations)
            {
                // CheckDeclare runs before Declare for each declaration. The base DeclareType sets
                // visibility to None just before calling this method.
                progDecl.CheckDeclare();
                progDecl.Declare();
            }
        }
    }
}
