/*
 * Type tests and casts on IVar that look through one VarDeclarationDecorator layer, so a decorated
 * variable is judged by the variable it wraps. A null variable gives false or null.
 */
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes.Specification;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.NameSpace;
using TranslatorST.Parser;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Variables;

namespace TranslatorST.Var
{
    public static class VarAs
    {
        public static T As<T>(this IVar var)
            where T : class, IVar
        {
            // Because the decorator is unwrapped first, As<VarDeclarationDecorator> on a decorator
            // returns null unless its inner variable is itself a decorator.
            if (var is VarDeclarationDecorator)
            {
                var declerationDecoratorVar = (VarDeclarationDecorator)var;
                return declerationDecoratorVar.Var as T;
            }
            return var as T;
        }

        public static bool Is<T>(this IVar var)
            where T : class, IVar
        {
            if (var is VarDeclarationDecorator)
            {
                var declerationDecoratorVar = (VarDeclarationDecorator)var;
                return declerationDecoratorVar.Var is T;
            }
            return var is T;
        }
    }
}
