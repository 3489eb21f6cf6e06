/*
 * Assigns a string expression through whatever kind of translator is given. A
 * VarDeclarationDecorator is unwrapped to its variable's translator and checked again, wrappers
 * and VarTranslator use their string Assign, and any other translator gets a plain "target =
 * expression;".
 */
using TranslatorST.Variables;
using TranslatorST.Var;

namespace STtoJS.VarTranslators
{
    public static class VarInitAssig
    {
        public static string Assign(this IVariableTranslator variableTranslator, string expression)
        {
            // Decorators are checked first so that the translator they wrap is dispatched on its
            // own type.
            if (variableTranslator is VarDeclarationDecorator)
                return Assign(((VarDeclarationDecorator)variableTranslator).Var.VarTranslator, expression);

            if (variableTranslator is VarTranslators.VarTranslatorWrapper)
                return ((VarTranslators.VarTranslatorWrapper)variableTranslator).Assign(expression);

            // Subclasses such as EdgeSaver match here, and their Assign override produces the
            // result.
            if (variableTranslator is VarTranslator)
                return ((VarTranslator) variableTranslator).Assign(expression);

            return STtoJS.StatementTranslators.AssigmentTranslator.SimpleAssign(variableTranslator.AsTarget(), expression);
        }
    }
}
