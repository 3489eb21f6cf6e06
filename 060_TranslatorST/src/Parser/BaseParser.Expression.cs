/*
 * Parses Structured Text expressions and function declarations by recursive descent, using
 * combinators such as Sequence, Or, MayBe and NotEmptyList whose results are checked against null
 * to tell a match from a failure. Expression precedence runs from Or_expression through the XOR,
 * AND, comparison, additive, multiplicative, power and unary levels down to Primary_expression,
 * and each level parses its operands with the next tighter one. A call is recognised in an empty,
 * named-argument or positional form, and each form yields a proxy around a PouAsFunction.
 * Function_declaration chains the header, the optional variable sections and the body in one
 * Sequence, then sorts the parsed variables into parameters and locals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Library.LanguageService;
using static TranslatorST.Errors.ST;
using static TranslatorST.Errors.ST.Common;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.NameSpace;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Var;

namespace TranslatorST.Parser
{
    public partial class BaseParser
    {
        /// <summary>
        /// Parses operands joined by any of the given operators and turns them into one
        /// BoolBiOperator per operator. The Sequence is an optional non-empty list of [operand,
        /// operator] pairs followed by one final operand, so a lone operand with no operator also
        /// matches.
        /// </summary>
        protected internal IExpression BiExpressionBuilder(Func<IExpression> func,
            params FixedLexeme[] compareOperators)
        {
            // Makes sure only the first non-null operand of the chain is pushed onto
            // ParserState.LeftSideExpressionContextStack, however many pairs are parsed.
            var contextPushed = false;

            var res = Sequence(
                CreateRule(() => MayBe(
                    () => NotEmptyList(
                        () => Sequence(
                            CreateRule(() =>
                                {
                                    var exp = func();

                                    // The push happens while the rest of the chain is still being
                                    // parsed, so every later operand and operator is parsed with
                                    // this first operand on top of the stack.
                                    if (!contextPushed && exp != null)
                                    {
                                        contextPushed = true;
                                        ParserState.LeftSideExpressionContextStack.Push(exp);
                                    }

                                    return exp;
                                }),
                            CreateRule(() =>
                                Or(compareOperators))
                        )
                    )
                )),
                CreateRule(func)
            );

            // The pop runs whether or not the Sequence matched, so both a failed and a successful
            // chain leave the stack as they found it.
            if (contextPushed) ParserState.LeftSideExpressionContextStack.Pop();

            if (res == null) return null;

            // MayBe found no [operand, operator] pair, so the single operand is returned without
            // any comparison node.
            if (res[0] == null) return (IExpression)res[1];

            // Each entry is an [operand, operator] pair from the inner Sequence; the last operand
            // of the chain sits apart in res[1].
            var left = (List<object[]>)res[0];

            var list = new List<IExpression>();

            // For n pairs this builds n comparisons: each pair uses the next pair's operand as its
            // right side, and the last one uses res[1]. With a = b < c the pairs are [a,=] and
            // [b,<], giving a = b and b < c.
            for (var index = 0; index < left.Count; index++)
                if (index != left.Count - 1)
                    list.Add(new BoolBiOperator
                    {
                        FirstExpression = (IExpression)left[index][0],
                        SecondExpression = (IExpression)left[index + 1][0],
                        Op = (FixedLexeme)left[index][1]
                    });
                else
                    list.Add(new BoolBiOperator
                    {
                        FirstExpression = (IExpression)left[index][0],
                        SecondExpression = (IExpression)res[1],
                        Op = (FixedLexeme)left[index][1]
                    });


            // Two or more comparisons are joined under the Ampersand lexeme, so a = b < c becomes
            // (a = b) & (b < c).
            if (list.Count != 1)
            {
                return new MultiOperator
                {
                    ExpressionList = list,
                    Op = FixedLexeme.Ampersand
                };
            }

            // A single operator yields its BoolBiOperator directly, with no wrapping
            // MultiOperator.
            return list[0];
        }


        /// <summary>
        /// This is the loosest level, and its operands come from the XOR level, which takes AND
        /// operands, so a OR b XOR c groups as a OR (b XOR c).
        /// </summary>
        protected internal IExpression Or_expression() =>
            BoolMultiExpressionBuilder(Xor_expression, FixedLexeme.Or);

        protected internal IExpression Xor_expression() =>
            BoolMultiExpressionBuilder(And_expression, FixedLexeme.Xor);

        /// <summary>
        /// And and Ampersand are both accepted here as the same conjunction operator.
        /// </summary>
        protected internal IExpression And_expression() =>
            BoolMultiExpressionBuilder(Comprasion, FixedLexeme.And,
                FixedLexeme.Ampersand);

        /// <summary>
        /// The six comparison lexemes may be chained in any order, and each operand is built by
        /// ExpressionListBuilderStartWith from Add_expression.
        /// </summary>
        protected internal IExpression Comprasion() =>
            BiExpressionBuilder(
                () => ExpressionListBuilderStartWith(Add_expression),
                FixedLexeme.EQ, FixedLexeme.NE, FixedLexeme.LT, FixedLexeme.GT, FixedLexeme.LE,
                FixedLexeme.GE);


        /// <summary>
        /// This level and the ones below take the caller's list and return a bool for success,
        /// instead of returning an IExpression.
        /// </summary>
        protected internal bool Add_expression(IList list) => Generic_binary_expression(Term, list,
            FixedLexeme.Plus, FixedLexeme.Minus);

        protected internal bool Term(
            IList list) =>
            Generic_binary_expression(Power_expression, list, FixedLexeme.Gear, FixedLexeme.Slash,
                FixedLexeme.Mod);
        

        /// <summary>
        /// Power operands are unary expressions, so a signed operand is parsed whole before Power
        /// is seen, and a leading Minus binds tighter than Power.
        /// </summary>
        protected internal bool Power_expression(IList list) =>
            Generic_binary_expression(Unary_expression, list, FixedLexeme.Power);

        /// <summary>
        /// Accepts at most one leading Plus, Not or Minus. The operand after the sign is a
        /// Primary_expression, not another Unary_expression, so this rule does not take a second
        /// sign directly after the first.
        /// </summary>
        protected internal bool Unary_expression(IList list)
        {
            // The prefixed form is tried first and needs a sign; a plain operand is left to
            // Primary_expression.
            var unaryExpression = Or<IExpression>(
                () =>
                    {
                        IExpression exp = null;
                        FixedLexeme op = null;

                        if (Sequence(
                                CreateRule(() => op = Or(FixedLexeme.Plus, FixedLexeme.Not, FixedLexeme.Minus)),
                                CreateRule(() => exp = Primary_expression())
                            ) == null)
                            return null;
                        return new UnaryOperator()
                        {
                            Expression = exp,
                            Op = op,
                        };
                    },
                Primary_expression
                );

            // On failure nothing is appended, so the caller gets false and its list is unchanged.
            if(unaryExpression==null)return false;
            
            
            list.Add(unaryExpression);

            return true;
        }

        /// <summary>
        /// Function_invokation is tried before Variable, so a name followed by a parenthesised list
        /// is tried as a call before it is tried as a bare variable.
        /// </summary>
        protected internal IExpression Primary_expression() =>
            Or<IExpression>(
                () =>
                    {
                        IExpression exp = null;

                        // The inner part starts again at Expression, so any precedence level may
                        // appear between the parentheses, and WrappedExpression keeps the grouping
                        // in the tree.
                        var obj = Sequence(
                            CreateRule(FixedLexeme.OpenParenthesis),
                            CreateRule(() => exp = Expression()),
                            CreateRule(FixedLexeme.CloseParenthesis)
                        );

                        if (obj != null)
                        {
                            return new WrappedExpression
                            {
                                Expression = exp
                            };
                        }

                        return null;
                    },
                Constant, Formal_enumerated_value, Function_invokation, Variable);

        /// <summary>
        /// Call with a named-parameter list.
        /// </summary>
        protected internal IExpression Formal_function_invokation()
        {
            PouName functionName = null;
            List<IParameter> parameters = null;

            // At least one comma-separated Param_assigment is required here. Empty parentheses are
            // matched by Empty_function_invokation, which is tried first.
            if (Sequence(
                    CreateRule(() => functionName = Function_name()),
                    CreateRule(FixedLexeme.OpenParenthesis),
                    CreateRule(() => parameters = NotEmptyDelimeterList<IParameter>(Param_assigment, FixedLexeme.Comma)),
                    CreateRule(FixedLexeme.CloseParenthesis)
                ) != null)
            {
                var pou = new PouAsFunction(functionName);

                return new FormalFunctionInvocationProxy(pou, parameters);
            }

            return null;
        }

        /// <summary>
        /// Parses a positional call: a name, then at least one comma-separated Expression inside
        /// parentheses.
        /// </summary>
        protected internal IExpression Informal_function_invokation()
        {
            PouName functionName = null;

            List<IExpression> parameters = null;

            if (Sequence(
                    CreateRule(() => functionName = Function_name()),
                    CreateRule(FixedLexeme.OpenParenthesis),
                    CreateRule(() => parameters = NotEmptyDelimeterList<IExpression>(Expression, FixedLexeme.Comma)),
                    CreateRule(FixedLexeme.CloseParenthesis)
                ) != null)
            {
                var pou = new PouAsFunction(functionName);

                return new InformalFunctionInvocationProxy(pou, parameters);
            }

            return null;
        }

        /// <summary>
        /// Formal_function_invokation comes before Informal_function_invokation, so an argument
        /// list is tried as Param_assigment entries before it is read as plain expressions.
        /// </summary>
        protected internal IExpression Function_invokation() =>
            Or<IExpression>(Empty_function_invokation, Formal_function_invokation, Informal_function_invokation);

        protected internal IExpression Empty_function_invokation()
        {
            PouName functionName = null;

            if (Sequence(
                    CreateRule(() => functionName = Function_name()),
                    CreateRule(FixedLexeme.OpenParenthesis),
                    CreateRule(FixedLexeme.CloseParenthesis)
                ) != null)
            {
                var pou = new PouAsFunction(functionName);

                // An empty call is stored as a formal call with an empty parameter list, so it
                // shares FormalFunctionInvocationProxy with the named-argument form.
                return new FormalFunctionInvocationProxy(pou, new List<IParameter>());
            }

            return null;
        }


        /// <summary>
        /// Besides the PouName rule, the keywords Mod, Not, Or, Xor and And are accepted as
        /// function names, so a call such as AND(x, y) can parse. The keyword's FixedWord becomes
        /// the only part of the name.
        /// </summary>
        protected internal PouName Function_name() =>
            Or<PouName>(() =>
            {
                var lexeme = Or(FixedLexeme.Mod, FixedLexeme.Not, FixedLexeme.Or, FixedLexeme.Xor,
                    FixedLexeme.And);

                if (lexeme != null)
                    return new PouName(new List<string>() { lexeme.FixedWord },ParserState);
                return null;
            }, PouName);

        /// <summary>
        /// Parses the local VAR section of a function. CONSTANT is the only retain option passed,
        /// and each entry is parsed by Var_init_decl.
        /// </summary>
        protected internal List<IVar> Function_var_decls() => Generic_var_declarations(
            AccessEnum.Local, FixedLexeme.Var,
            new RetainEnum[]
            {
                RetainEnum.CONSTANT,
            },
            Var_init_decl);

        /// <summary>
        /// Parses FUNCTION name : type [var blocks] body END_FUNCTION. The rules carry localized
        /// messages describing what was expected at each position.
        /// </summary>
        protected internal IFunction Function_declaration()
        {
            List<IVar> vars = null;
            IType returnedType = null;
            string name = null;
            Statement.Statement functionBody = null;

            // Only the variable sections are optional: when MayBe matches nothing, vars stays
            // null, and the check after the Sequence relies on that.
            var result = Sequence(
                CreateRule(FixedLexeme.Function),
                CreateRule(() => name = IsName(), Common.Declaration.Function,
                    AlvaVio.Library.LanguageService.LanguageService.GetString("ST.For.FunctionName"),
                    TranslatorST.Scanner.Lexeme.FixedLexeme.Function.GetFixedWordInComas()),
                CreateRule(FixedLexeme.Colon, Common.Declaration.Function, FixedLexeme.Colon.GetFixedWordInComas(),
                    LanguageService.GetString("ST.After.FunctionName")),
                CreateRule(() => returnedType = Non_generic_type_name(), Common.Declaration.Function,
                    AlvaVio.Library.LanguageService.LanguageService.GetString("ST.For.ReturnedType"),
                    FixedLexeme.Colon.GetFixedWordInComas()),
                CreateRule(() => MayBe(() => vars = Function_var_decl())),
                CreateRule(() =>
                    functionBody = Function_body(),
                    Common.Declaration.Function,
                    LanguageService.GetString("ST.For.FunctionBody"),
                    null),
                CreateRule(FixedLexeme.EndFunction, Common.Declaration.Function, FixedLexeme.EndFunction.GetFixedWordInComas(),
                    LanguageService.GetString("ST.After.FunctionBody"))
            );

            if (result == null)
                return null;

            // The function is constructed first, and its Params and Local collections are filled
            // afterwards from vars.
            var function = new Function(name, returnedType, functionBody, this.ParserState);

            if (vars != null)
            {
                // Input, Output and InputOutput variables become parameters in parsed order, and
                // Local ones go to Local. Any other access, such as Temp or External, throws
                // NotSupportedException.
                foreach (var var in vars)
                    switch (var.Access)
                    {
                        case AccessEnum.Input:
                        case AccessEnum.Output:
                        case AccessEnum.InputOutput:
                            function.Params.Add(var);
                            break;
                        case AccessEnum.Local:
                            function.Local.Add(var);

                            break;
                        default:
                            throw new NotSupportedException();
                    }
            }

            return function;
        }

        /// <summary>
        /// Collects one or more I/O or local VAR sections and merges them with Enumerable.Union,
        /// which keeps only the first of entries that IVar's default equality treats as equal. A
        /// null from NotEmptyList passes through the ?. chain, so the result is null when no
        /// section is found.
        /// </summary>
        public List<IVar> Function_var_decl() => NotEmptyList(() => Or(Io_var_declarations, Function_var_decls))
            ?.Aggregate((IEnumerable<IVar>)new List<IVar>(), (n, r) => n.Union(r))
            .ToList();

        /// <summary>
        /// The three kinds are tried in order: input, then output, then in-out sections.
        /// </summary>
        protected internal List<IVar> Io_var_declarations() => Or(Input_declarations, Output_declarations,
            Input_output_declarations);

        /// <summary>
        /// Statement_list receives EndFunction as the lexeme that ends the body.
        /// </summary>
        protected internal Statement.Statement Function_body() => Statement_list(FixedLexeme.EndFunction);
    }
}
