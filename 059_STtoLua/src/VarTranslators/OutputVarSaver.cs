/*
 * Translates a reference to an output of a function block instance for reading, as a target and
 * for assignment. Each path switches the shared visibility prefix off while translating the output
 * variable, so the output is not qualified with 'self.'. It may then drop the output's first
 * character, switches visibility back on, and prepends the instance expression and a dot. The
 * declaration forms and the Value property throw NotSupportedException.
 */
using TranslatorST;
using TranslatorST.Expression;
using TranslatorST.Var;

namespace STtoLua.VarTranslators {
    /// <summary>
    /// Сохранение выходной переменной функционального блока
    /// </summary>
    internal class OutputVarSaver : IVarTranslator {
        private VarOfFunctionBlock VarOfFunctionBlock { get; }
        public OutputVarSaver(VarOfFunctionBlock varOfFunctionBlock) {
            VarOfFunctionBlock = varOfFunctionBlock;
        }

        /// <inheritdoc />
        public string Translate() {
            // Visibility is switched off only around the output's own translation, so the instance
            // expression below still receives its scope prefix.
            VarTranslators.VarTranslatorWrapper.OffVisibility();
            var outputVarTranslate = VarOfFunctionBlock.OutputVar.VarTranslator.Translate();
            // When AddPrefixToFBVar is false, for standard, alarm and external blocks, the first
            // character of the translated output name is removed.
            if (!STtoLua.VarTranslators.VarTranslators.AddPrefixToFBVar(VarOfFunctionBlock.FunctionBlock))
                outputVarTranslate = outputVarTranslate.Remove(0, 1);
            VarTranslators.VarTranslatorWrapper.OnVisibility();
            // An output with global access gets no instance prefix, and the result is only the
            // translated output.
            var varTranslate = VarOfFunctionBlock.OutputVar.Access != AccessEnum.Global
                                   ? VarOfFunctionBlock.Var.VarTranslator.Translate() + "."
                                   : "";
            return (varTranslate) + outputVarTranslate;
        }

        /// <inheritdoc />
        public string AsTarget() {
            VarTranslators.VarTranslatorWrapper.OffVisibility();
            // Same steps as Translate, but using the output variable's target form.
            var outputVarTranslate = VarOfFunctionBlock.OutputVar.VarTranslator.AsTarget();

            if (!VarTranslators.AddPrefixToFBVar(VarOfFunctionBlock.FunctionBlock))
                outputVarTranslate = outputVarTranslate.Remove(0, 1);
            VarTranslators.VarTranslatorWrapper.OnVisibility();
            var varTranslate = VarOfFunctionBlock.OutputVar.Access != AccessEnum.Global
                                   ? VarOfFunctionBlock.Var.VarTranslator.Translate() + "."
                                   : "";
            return (varTranslate) + outputVarTranslate;
        }

        /// <inheritdoc />
        public string Assign(IExpression expression) {
            // The cast uses the checked type of the block output reference itself, computed before
            // visibility is switched off.
            var cast = VarOfFunctionBlock.CheckOp().TypePrinter.CastExpression(expression);
            VarTranslators.VarTranslatorWrapper.OffVisibility();
            var translate = VarInitAssig.Assign(VarOfFunctionBlock.OutputVar.VarTranslator, cast);
            if (!VarTranslators.AddPrefixToFBVar(VarOfFunctionBlock.FunctionBlock))
                translate = translate.Remove(0, 1);
            VarTranslators.VarTranslatorWrapper.OnVisibility();

            // Unlike reading and targeting, assignment prefixes the instance whatever the output's
            // access is.
            return VarOfFunctionBlock.Var.VarTranslator.Translate() + "." + translate;
        }

        #region IVarPrinter
        /// <summary>
        /// Невозможно для этого класса.
        /// </summary>
        string IVarPrinter.DeclareProperty() {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Невозможно для этого класса.
        /// </summary>
        string IVarPrinter.DeclareField() {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Невозможно для этого класса.
        /// </summary>
        /// <returns></returns>
        string IVarPrinter.AsFuncParam() {
            throw new System.NotSupportedException();
        }

        /// <inheritdoc />
        public string Name() {
            // Name returns the same string as Translate, including the instance prefix.
            return Translate();
        }

        #endregion
        #region IValueSaver
        /// <inheritdoc />
        Value IValueSaver.Value {
            get { throw new System.NotSupportedException(); }
            set { throw new System.NotSupportedException(); }
        }
        #endregion
    }
}
