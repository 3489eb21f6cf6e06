/*
 * Builds the Lua text for one translation. The constructor writes a prelude that creates the
 * GLOBAL, RETAIN and TYPES tables and installs no-op fallbacks for the metadata functions.
 * TranslateIR then declares each parsed declaration under a lock. Generate appends the declaration
 * of each program variable and returns all the accumulated text.
 */
using TranslatorST;

namespace STtoLua {
    /// <inheritdoc />
    internal class LuaCodeGenerator : TranslatorST.CodeGenerator.CodeGenerator {
        /// <summary>
        /// Assigned by the constructor, so it refers to the most recently created generator.
        /// </summary>
        internal static LuaCodeGenerator Current { get; private set; }

        /// <inheritdoc />
        public LuaCodeGenerator() {
            Current = this;
            // Each 'if not X' guard keeps a table the host has already defined, while TYPES.Names,
            // RETAIN.Vars and RETAIN.VarIDs are replaced with empty tables unconditionally.
            AllCode.AppendLine("if not GLOBAL then GLOBAL = {} end; ");
            AllCode.AppendLine("if not RETAIN then RETAIN = {} end; ");
            AllCode.AppendLine("if not TYPES then TYPES = {} end; ");
            AllCode.AppendLine("TYPES.Names = {} ");
            AllCode.AppendLine("RETAIN.Vars = {} ");
            AllCode.AppendLine("RETAIN.VarIDs = {} ");
            // Any metadata function the host leaves undefined is bound to this no-op, so generated
            // calls to it do nothing instead of failing.
            AllCode.AppendLine("function dummyFunction(...)  end; ");
            AllCode.AppendLine("if not ObjectMetadata then ObjectMetadata= dummyFunction end; ");
            AllCode.AppendLine("if not FBMetadata then FBMetadata = dummyFunction end; ");
            AllCode.AppendLine("if not EnumeratedMetadata then EnumeratedMetadata = dummyFunction end; ");
            AllCode.AppendLine("if not ArrayMetadata then ArrayMetadata = dummyFunction end; ");
            AllCode.AppendLine("if not ElementaryMetadata then ElementaryMetadata = dummyFunction end; ");
            AllCode.AppendLine();
        }

        /// <inheritdoc />
        protected override void TranslateIR(TranslatorST.Parser.ParserInternalForm parserInternalForm) {
            // Declarations run while holding the lock on the current settings object, so they are
            // serialised with any other code that locks the same object.
            lock (Settings.GetTranslationSettings) {
                parserInternalForm.Declarations.ForEach(d => d.Declare());
            }
        }

        /// <inheritdoc />
        public override string Generate() {
            // Program variables are declared after everything already in AllCode, so their code
            // comes last in the output.
            foreach (var p in DefinitePrograms) {
                AllCode.AppendLine(p.Var.Declare());
            }
            return AllCode.ToString();
        }

        /// <inheritdoc />
        public override string Translite(string source) {
            return Transliter.Translite(source);
        }
    }
}
