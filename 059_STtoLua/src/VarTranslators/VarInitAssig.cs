/*
 * Extension method that assigns a string expression to a variable through the most specific
 * translator available. It unwraps declaration decorators until it reaches a wrapper or a
 * VarTranslator.
 */
using TranslatorST.Variables;
using STtoLua.StatementTranslators;

namespace STtoLua.VarTranslators {
    /// <summary>
    /// Класс для присваивания в переменную для её инициализации
    /// </summary>
    public static class VarInitAssig {
        /// <summary>
        /// Присвоить значение
        /// </summary>
        /// <param name="variableTranslator"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static string Assign(this IVariableTranslator variableTranslator, string expression) {
            // A decorator is replaced by the translator of the variable it wraps and tried again,
            // so nested decorators unwrap recursively.
            if (variableTranslator is TranslatorST.Var.VarDeclarationDecorator) {
                var var = (TranslatorST.Var.VarDeclarationDecorator) variableTranslator;
                return Assign(var.Var.VarTranslator, expression);
            }
            else if (variableTranslator is VarTranslators.VarTranslatorWrapper) {
                // Wrappers and VarTranslator take the string through their own Assign. Any other
                // translator falls back to a plain 'target = expression' built from its AsTarget.
                var translator = (VarTranslators.VarTranslatorWrapper) variableTranslator;
                return translator.Assign(expression);
            }
            else if (variableTranslator is VarTranslator) {
                var translator = (VarTranslator) variableTranslator;
                return translator.Assign(expression);
            }
            else
                return AssigmentTranslator.SimpleAssign(variableTranslator.AsTarget(), expression);
        }
    }
}
