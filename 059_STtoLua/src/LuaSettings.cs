/*
 * Connects the translator core to the Lua back end. Each property returns a shared singleton
 * printer or translator from the Lua namespaces. CreateCodeGenerator registers this object as the
 * global translation settings and starts a fresh LuaCodeGenerator. The single instance lives in a
 * static field and is reached through GetTranslationSettings. Because the constructor is
 * protected, other instances can only come from subclasses.
 */
using System;
using TranslatorST;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Statement;
using TranslatorST.Var;

namespace STtoLua {
    /// <inheritdoc />
    public class LuaSettings : ITranslationSettings {
        /// <summary>
        /// Shared instance, reachable from subclasses, whose own GetTranslationSettings return this
        /// same object.
        /// </summary>
        protected static readonly ITranslationSettings TranslationSettings = new LuaSettings();

        /// <inheritdoc />
        public ITypePrinters TypePrinters {
            get { return LuaTypePrinters.TypePrinters.GetTypePrinter; }
        }

        /// <inheritdoc />
        public ISavers Savers {
            get { return VarTranslators.VarTranslators.GetVarTranslators; }
        }

        /// <inheritdoc />
        public IStaticFunctionBlockPrinter FunctionBlockPrinter {
            get { return FunctionBlocks.FunctionBlockPrinter.GetFunctionBlockPrinter; }
        }

        /// <inheritdoc />
        public IStaticFunctionBlockPrinter AlarmBlockPrinter {
            get { return FunctionBlocks.AlarmBlockPrinter.GetBlockPrinter; }
        }

        /// <inheritdoc />
        public IStaticFunctionBlockPrinter ScaleBlockPrinter {
            get { return FunctionBlocks.ScaleBlockPrinter.GetBlockPrinter; }
        }

        /// <inheritdoc />
        public IStaticFunctionBlockPrinter ClassBlockPrinter {
            get { return FunctionBlocks.ClassBlockPrinter.GetClassBlockPrinter; }
        }

        /// <inheritdoc />
        public IStaticFunctionBlockPrinter StandardFunctionBlockPrinter {
            get { return FunctionBlocks.StandardFunctionBlockPrinter.GetStandardFunctionBlockPrinter; }
        }

        /// <inheritdoc />
        public IStaticFunctionPrinter FunctionPrinter {
            get { return FunctionBlocks.FunctionPrinter.GetFunctionPrinter; }
        }

        /// <inheritdoc />
        public TranslatorST.CodeGenerator.CodeGenerator CreateCodeGenerator() {
            // Registers this object globally before building the generator, so code that reads
            // Settings.GetTranslationSettings, such as the statement translators, reaches this
            // instance and the new generator. Each call replaces the previous generator.
            Settings.GetTranslationSettings = this;
            CurrentCodeGenerator = new LuaCodeGenerator();
            return CurrentCodeGenerator;
        }

        /// <inheritdoc />
        public IStatementTranslators StatementTranslators {
            get { return STtoLua.StatementTranslators.StatementTranslators.GetStatementTranslators; }
        }

        /// <inheritdoc />
        public TranslatorST.SFC.ISFCStatementTranslators SFCStatementTranslators
        {
            get { return SFCStatmentTranslators.SFCStatementTranslators.Instance; }
        }

        /// <inheritdoc />
        public IExpressionTranslators ExpressionTranslators {
            get { return STtoLua.ExpressionTranslators.ExpressionTranslators.GetExpressionTranslators; }
        }

        /// <inheritdoc />
        TranslatorST.CodeGenerator.CodeGenerator ITranslationSettings.CurrentCodeGenerator {
            // Explicit implementation that exposes the internal LuaCodeGenerator as the core's
            // base generator type.
            get { return CurrentCodeGenerator; }
        }

        /// <summary>
        /// Null until CreateCodeGenerator has run.
        /// </summary>
        internal LuaCodeGenerator CurrentCodeGenerator { get; private set; }

        public bool DebugMode { get; set; }

        /// <inheritdoc />
        protected LuaSettings() {
            // Debug output is off unless a caller sets DebugMode afterwards.
            DebugMode = false;
        }

        /// <inheritdoc />
        public static ITranslationSettings GetTranslationSettings {
            get { return TranslationSettings; }
        }

        /// <summary>
        /// DateTime.MinValue is returned unchanged. Any other value is converted to UTC, which
        /// applies the local offset when its kind is Local or Unspecified.
        /// </summary>
        public static DateTime TranslateDateTime(DateTime dateTime) {
            return dateTime == DateTime.MinValue ? dateTime : dateTime.ToUniversalTime();
        }
    }
}
