/*
 * Takes an expression as a postfix list of operands and operator lexemes, builds a binary tree
 * from it, and type-checks that tree bottom-up. Checking rewrites the tree in place: power becomes
 * the caret lexeme, MOD and non-real division become standard function invocations, and operands
 * may be wrapped in conversion calls to match the common type. The static CheckOp decides the
 * common type of two operands or throws. ToString prints from the original list.
 */
using System;
using System.Collections.Generic;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.FunctionBlocks;
using static TranslatorST.FunctionBlocks.StandartFunction;
using TranslatorST.Scanner;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Expression
{
    [Serializable]
    public class ExpressionPolizList : IExpression
    {
        public Node ExpressionRoot;
        /// <summary>
        /// The postfix list as given; it is null for instances that wrap a subtree, and type
        /// checking never changes it.
        /// </summary>
        public readonly List<object> ExpressionList;

        [Serializable]
        public class Node
        {
            public object              obj;
            /// <summary>
            /// Holds two slots, left then right. Leaves have both slots null, and a node rewritten
            /// into a function call has both cleared.
            /// </summary>
            public Node[]              children;

            /// <summary>
            /// Leaves delegate to their expression. An operator node checks both children first,
            /// because the rewrite below reads their nodes and types, and then asks the static
            /// CheckOp for the common type. After a node has become a function call, a later check
            /// takes the IExpression branch and returns that call's type.
            /// </summary>
            public IType CheckOp()
            {
                var expression = obj as IExpression;
                if (expression != null) return expression.CheckOp();

                var currentOpLexeme = obj as FixedLexeme;
                if (currentOpLexeme != null)
                {
                    IType type1 = children[0].CheckOp();
                    IType type2 = children[1].CheckOp();


                    IType result = ExpressionPolizList.CheckOp(type1, type2, currentOpLexeme);

                    // A slash becomes a DIV call only when neither operand type is derived from
                    // LREAL or equal to ANY_REAL, and other operators stay as they are. The MOD
                    // and DIV calls also replace result with the function's returned type.
                    if (currentOpLexeme == FixedLexeme.Power)
                        obj = FixedLexeme.Caret;
                    else if (currentOpLexeme == FixedLexeme.Mod)
                        obj = this.CreateStandardFunction("MOD", currentOpLexeme, new List<IType> { type1, type2 }, ref result);
                    else if (currentOpLexeme == FixedLexeme.Slash && 
                        !type1.IsDerivedFrom(   ElementaryType.LREAL)
                        && type1 != ElementaryType.ANY_REAL
                        && !type2.IsDerivedFrom(ElementaryType.LREAL) && 
                        type2 != ElementaryType.ANY_REAL)
                            obj = CreateStandardFunction("DIV", currentOpLexeme, new List<IType> { type1, type2 }, ref result);

                    return result;
                }
                throw new MyBags("CheckOp");
            }

            /// <summary>
            /// Operator nodes print as left, operator and right separated by spaces, with no
            /// parentheses. Because this is declared with new, calls made through an object-typed
            /// reference use the inherited ToString instead.
            /// </summary>
            public new string ToString()
            {
                switch (obj)
                {
                    case IExpression _:
                        return obj.ToString();
                    case FixedLexeme _:
                        return children[0].ToString() + " " + obj + " " + children[1].ToString();
                    default:
                        throw new MyBags("ToString");
                }
            }

            /// <summary>
            /// Builds the call for a rewritten operator from this node's two children. A
            /// generic-typed literal Value that fits result is retyped to result, and a
            /// non-expression child is wrapped as its own ExpressionPolizList. Unless result is a
            /// date or TIME type, an operand whose type is not derived from result gets a
            /// conversion call when both types are non-generic elementary types.
            /// </summary>
            protected IExpression CreateStandardFunction(string funcName, FixedLexeme op, List<IType> opTypes,
                ref IType result)
            {
                var realOperands           = new List<IExpression>();
                for (int indexOfOperand = 0; indexOfOperand < 2; indexOfOperand++)
                {
                    var operand                  = children[indexOfOperand];
                    var value                    = operand.obj as Value;

                    if (value != null &&
                        value.Type is ElementaryType && ((ElementaryType) value.Type).IsGenericType &&
                        value.Type.IsDerivedFrom(result))
                    {
                        // Changes the literal object itself, so its narrowed type remains after
                        // this call.
                        value.Type              = result;
                        opTypes[indexOfOperand] = value.CheckOp();
                    }

                    IExpression expr = (operand.obj as IExpression) ?? new ExpressionPolizList(operand);
                    if (!result.IsDerivedFrom(ElementaryType.ANY_DATE) && 
                        !result.IsDerivedFrom(ElementaryType.TIME) &&
                        !opTypes[indexOfOperand].IsDerivedFrom(result))
                    {
                        IType               compositeElementaryType   = result;

                        if (opTypes[indexOfOperand] is ElementaryType && 
                            !((ElementaryType) opTypes[indexOfOperand]).IsGenericType && 
                            result is ElementaryType && 
                            !((ElementaryType) result).IsGenericType)
                        {
                            // The conversion name is the source type name then the target type
                            // name, so operand type INT with result DINT gives "INT_TO_DINT".
                            // compositeElementaryType then becomes that function's returned type.
                            string              convertFunc        = opTypes[indexOfOperand].Name + "_TO_" + result.Name;

                            expr = CreateStandardFunction(convertFunc, new List<IExpression> { expr },
                                new List<IType> { opTypes[indexOfOperand] }, op, ref compositeElementaryType);
                        }

                        // When no conversion was made because a generic type is on either side,
                        // the operand type is simply taken as result.
                        opTypes[indexOfOperand] = compositeElementaryType;
                    }
                    realOperands.Add(expr);
                }
                // The operands now live only in the invocation, so the children are dropped.
                children[0] = children[1] = null;

                return CreateStandardFunction(funcName, realOperands, opTypes, op, ref result);
            }

            /// <summary>
            /// Looks the name up among the standard functions and checks an informal call with
            /// argTypes, treating an unknown name like a failed check. On success, compositeType is
            /// replaced by the returned type and the caller sees it through ref.
            /// </summary>
            protected static IExpression CreateStandardFunction(string funcName, List<IExpression> args, List<IType> argTypes,
                FixedLexeme Op, ref IType compositeType)
            {

                StandardFunctions.TryGetValue(funcName, out var standardFunction);
                var info = standardFunction?.CheckInformalFunctionInvocation(argTypes) 
                    ?? new FunctionInvocationInfo { Exception = new Exception() };

                // The error names the operator word and the type being built, not the individual
                // operand types.
                if (info.Exception != null)
                    throw new SemanticErrorMessage("ST.SemanticError.IncorrectTypeOfOperandAtOperation", null, "{0} {1}",
                        Op.FixedWord, compositeType.ToString());

                IExpression funcInvocationExpression = info.Function.CreateInformalFunctionInvocation(args, info.ReturnedType);
                compositeType = info.ReturnedType;

                return funcInvocationExpression;
            }
        }
        /// <summary>
        /// Operands push leaf nodes, and an operator pops the right and then the left operand and
        /// pushes a node over them; items of any other type are ignored. For [a, b, +], the plus
        /// node gets children [a, b]. Too few operands make Pop throw InvalidOperationException,
        /// and more than one leftover node raises MyBags.
        /// </summary>
        public ExpressionPolizList(List<object> expressionList)
        {
            this.ExpressionList = expressionList;
            var expressionStack = new Stack<Node>();
            foreach (var item in expressionList)
            {
                if (item is IExpression)
                {
                    expressionStack.Push(new Node { obj = item, children = new Node[2] });
                }
                else if (item is FixedLexeme)
                {
                    var element1 = expressionStack.Pop();
                    var element2 = expressionStack.Pop();
                    expressionStack.Push(new Node { obj = item, children = new[] { element2, element1 } });
                }
            }

            if(expressionStack.Count > 1)
                throw new MyBags("ExpressionList");
        
            ExpressionRoot = expressionStack.Count > 0 ? expressionStack.Pop() : null;
        }

        /// <summary>
        /// Wraps an existing subtree so it can serve as an operand expression; ExpressionList stays
        /// null.
        /// </summary>
        protected ExpressionPolizList(Node expressionTree)
        {
            ExpressionRoot = expressionTree;
        }

        /// <summary>
        /// Здесь происходит основная проверка типов: если типы не совместимы, то выкидывается ошибка,
        /// иначе просто возвращается общий тип двух аргументов
        /// </summary>
        /// <param name="type1">Тип первого аргумент</param>
        /// <param name="type2">Тип второго аргумента</param>
        /// <param name="Op">Операция</param>
        /// <returns>Комбинированный тип двух аргументов после проверки</returns>
        public static DataType CheckOp(IType type1, IType type2, FixedLexeme Op)
        {
            // The error is built before any rule is tried and is thrown only if no rule returns.
            var myError = new SemanticErrorMessage(type1, type2, Op);

            // For numeric or bit pairs, MOD has its own rules. Two bit types give ANY_BIT, and two
            // integers or an integer with a bit type give ANY_INT. Otherwise the side that accepts
            // the other wins, with type1 chosen when both accept each other. Failing that, a
            // real-derived type1 wins, then a real-derived type2, and otherwise the result is
            // ANY_REAL.
            if (AreTypesNumOrBit(type1, type2))
            {
                if (Op == FixedLexeme.Mod)
                {
                    return GetResultTypeForModOp(type1, type2, myError);
                }
                if ((type1.IsDerivedFrom(ElementaryType.ANY_BIT) && type2.IsDerivedFrom(ElementaryType.ANY_BIT)))
                {
                    return ElementaryType.ANY_BIT;
                }
                if ((type1.IsDerivedFrom(ElementaryType.ANY_INT) && type2.IsDerivedFrom(ElementaryType.ANY_INT)) ||
                    (type1.IsDerivedFrom(ElementaryType.ANY_BIT) && type2.IsDerivedFrom(ElementaryType.ANY_INT)) ||
                    (type1.IsDerivedFrom(ElementaryType.ANY_INT) && type2.IsDerivedFrom(ElementaryType.ANY_BIT)))
                {
                    return ElementaryType.ANY_INT;
                }
                if (type1.IsAssignableFrom(type2) && type2.IsAssignableFrom(type1))
                {
                    return (DataType)type1;
                }
                if (type1.IsAssignableFrom(type2))
                {
                    return (DataType)type1;
                }
                if (type2.IsAssignableFrom(type1))
                {
                    return (DataType)type2;
                }
                if (type1.IsDerivedFrom(ElementaryType.ANY_REAL))
                {
                    return (DataType) type1;
                }
                if (type2.IsDerivedFrom(ElementaryType.ANY_REAL))
                {
                    return (DataType) type2;
                }
                return ElementaryType.ANY_REAL;
            }
            if (type1.IsDerivedFrom(ElementaryType.TIME) && type2.IsDerivedFrom(ElementaryType.TIME) && (Op == FixedLexeme.Plus || Op == FixedLexeme.Minus))
            {
                return ElementaryType.TIME;
            }
            // Since && binds tighter than ||, the other operand qualifies if it is numeric, or if
            // it is a bit type other than BOOL. This holds only for Gear and Slash, and the next
            // rule mirrors it with the operands swapped.
            if (type1.IsDerivedFrom(ElementaryType.TIME) && (type2.IsDerivedFrom(ElementaryType.ANY_NUM) || type2.IsDerivedFrom(ElementaryType.ANY_BIT) && !type2.IsDerivedFrom(ElementaryType.BOOL)) && (Op == FixedLexeme.Gear || Op == FixedLexeme.Slash))
            {
                return ElementaryType.TIME;
            }
            if (type2.IsDerivedFrom(ElementaryType.TIME) && (type1.IsDerivedFrom(ElementaryType.ANY_NUM) || type1.IsDerivedFrom(ElementaryType.ANY_BIT) && !type1.IsDerivedFrom(ElementaryType.BOOL)) && (Op == FixedLexeme.Gear || Op == FixedLexeme.Slash))
            {
                return ElementaryType.TIME;
            }
            // + и - для дат:
            if (Op == FixedLexeme.Plus || Op == FixedLexeme.Minus)
            {
                // Adding or subtracting a TIME keeps the date type, whichever side the date stands
                // on. Two values of the same date type give a TIME.
                if (type1.IsDerivedFrom(ElementaryType.ANY_DATE) && type2.IsDerivedFrom(ElementaryType.TIME))
                {
                    return (DataType)type1;
                }
                if (type1.IsDerivedFrom(ElementaryType.TIME) && type2.IsDerivedFrom(ElementaryType.ANY_DATE))
                {
                    return (DataType)type2;
                }
                if (type1.IsDerivedFrom(ElementaryType.TIME) && type2.IsDerivedFrom(ElementaryType.TIME))
                {
                    return ElementaryType.TIME;
                }
                if (type1.IsDerivedFrom(ElementaryType.ANY_DATE) && type1 == type2)//день/месяц/год/дата-время
                {
                    return ElementaryType.TIME;
                }
            }

            // Any pair that no rule above matched is rejected with the error built at the start.
            throw myError;
        }

        /// <summary>
        /// Reached only for numeric or bit pairs. An LREAL-derived divisor is rejected, and a
        /// dividend not derived from ANY_REAL keeps its own type.
        /// </summary>
        private static DataType GetResultTypeForModOp(IType type1, IType type2, SemanticErrorMessage error)
        {
            if (type2.IsDerivedFrom(ElementaryType.LREAL)) throw error;
            if (type1.IsDerivedFrom(ElementaryType.ANY_REAL))
            {
                // A narrower integer dividend takes the wider divisor's type (not a generic literal's),
                // so the divisor is never narrowed; IsAssignableFrom holds between any two integers.
                if (type1.IsDerivedFrom(ElementaryType.ANY_INT) && type2.IsDerivedFrom(ElementaryType.ANY_INT) &&
                    type2 != ElementaryType.ANY_INT && type1.IsDerivedFrom(type2)) return (DataType)type2;
                // Otherwise the result is type1 when it accepts the divisor's type, and the
                // generic ANY_INT if not.
                if (type1.IsDerivedFrom(ElementaryType.ANY_INT) && type2.IsDerivedFrom(ElementaryType.ANY_INT) &&
                    type1.IsAssignableFrom(type2)) return (DataType)type1;
                return ElementaryType.ANY_INT;
            }
            return (DataType)type1;
        }

        /// <summary>
        /// True when both types are numeric, when both are bit types, or when one is numeric and
        /// the other accepts ANY_BIT.
        /// </summary>
        private static bool AreTypesNumOrBit(IType type1, IType type2)
        {
            return type1.IsDerivedFrom(ElementaryType.ANY_NUM) && type2.IsDerivedFrom(ElementaryType.ANY_NUM) ||
                  (type1.IsDerivedFrom(ElementaryType.ANY_BIT) &&
                              type2.IsDerivedFrom(ElementaryType.ANY_BIT)) ||
                              (type1.IsDerivedFrom(ElementaryType.ANY_NUM) &&
                               type2.IsAssignableFrom(ElementaryType.ANY_BIT)) ||
                              (type2.IsDerivedFrom(ElementaryType.ANY_NUM) &&
                               type1.IsAssignableFrom(ElementaryType.ANY_BIT));
        }

        /// <summary>
        /// An empty postfix list leaves no root, so checking it raises MyBags.
        /// </summary>
        public IType CheckOp()
        {
            if(ExpressionRoot == null) throw new MyBags("ExpressionRoot");
            return ExpressionRoot.CheckOp();
        }

        public IExpressionTranslator ExpressionTranslator => Settings.GetTranslationSettings.ExpressionTranslators.GetPolizListExpressionTranslator(this);

        /// <summary>
        /// Rebuilds infix text from the stored postfix list, not from the tree, so it shows the
        /// source form even after CheckOp has replaced operators with calls; a wrapped subtree
        /// has no list and is printed from its tree.
        /// </summary>
        public override string ToString()
        {
            if (ExpressionList == null) return ExpressionRoot.ToString();
            var s = new Stack<string>();
            foreach (var item in ExpressionList)
            {
                switch (item)
                {
                    case IExpression _:
                        s.Push(item.ToString());
                        break;
                    case FixedLexeme lexeme:
                        // Pops the right operand first, so [a, b, -] prints "a - b".
                        string s2 = s.Pop();
                        string s1 = s.Pop();
                        s.Push(s1 + " " + lexeme + " " + s2);
                        break;
                }
            }
            return s.Pop();
        }
    }
}
