/*
 * Parses IEC 61131-3 Structured Text, including SFC steps, transitions and actions, into
 * declaration decorators that later stages check and export. Grammar methods are composed from the
 * rule helpers Sequence, Or, MayBe and CreateRule. Every grammar method reads lexemes through the
 * shared BufferLexeme and returns null when its construct does not match. Parse loops over
 * top-level declarations and collects them into Declarations, recording syntax errors in the
 * lazily created ParserState. CheckDeclare and GetInternalForm then read what Parse collected, and
 * GetInternalForm yields a result only when no error was recorded.
 */
namespace TranslatorST.Parser
{
    using Auxiliary;
    using DataTypes;
    using DataTypes.Specification;
    using Errors;
    using Expression;
    using FunctionBlocks;
    using AlvaVio.Library.LanguageService;
    using NameSpace;
    using Scanner;
    using SFC;
    using Statement;
    using System;
    
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;

    using TranslatorST.Scanner.Lexeme;

    using Action = TranslatorST.SFC.Action;
    

    /// <summary>Базовый класс парсера языка ST.</summary>
    public partial class BaseParser
    {
        #region Поля и свойства

        /// <summary>Разобранные глобальные объявления.</summary>
        private List<IDeclarationDecorator> _declarations;


        /// <summary>Лексема, прочитанная лексическим анализатором последней.</summary>
        protected readonly BufferLexeme BufferLexeme;


        /// <summary>Состояние парсера.</summary>
        private ParserStateClass _parserState;

        /// <summary>Состояние парсера.</summary>
        public ParserStateClass ParserState
        {
            // The state is created on first access and takes the current value of
            // _isMainPOUCompiling. The string constructor therefore sets that flag before it first
            // touches ParserState; otherwise the state would be built with the default true.
            get { return _parserState ?? (_parserState = new ParserStateClass(this, _isMainPOUCompiling)); }
        }


        /// <summary>Объект для блокировки потоков.</summary>
        public static readonly object ParserSyncObject = new object();


        /// <summary>Поток, выполняющий парсинг (если задан, то парсинг может
        /// выполнять только он и только парсинг).</summary>
        public static Thread LockThread = null;


        /// <summary>Библиотека предопределенных функций, функциональных блоков и типов.</summary>
        public static readonly ParserInternalForm StandardLibrary;

        /// <summary>Ключевые слова, которые также могут быть идентификаторами.</summary>
        protected static readonly FixedLexeme[] FixedWordAsIdentifiers = { FixedLexeme.Time };

        /// <summary>Системные константы.</summary>
        protected internal static IgnoreKeyCaseDictionary<Value> SystemConstants =
            new IgnoreKeyCaseDictionary<Value>()
            {
                {"OBJECTID" , new ConstantValue(ElementaryType.DINT, 256L, "ObjectId") }
            };
        #endregion

        /// <summary>
        /// Задает экземпляр интерфейса для работы с версией компилируемого проекта
        /// </summary>
        public void SetResolver(IResolver resolver)
        {
            // Passes the resolver on to the shared parser state, so the scanner and every node
            // built with this ParserState see it.
            ParserState.SetResolver(resolver);
        }

        #region Стандартные функции для проверки отдельных конструкций

        #region Sequential_function_chart
        /// <summary>Разбор sequential_function_chart. Синтаксис: sfc_network {sfc_network}</summary>
        private Statement Sequential_function_chart()
        {
            // NotEmptyList gathers SFC networks one after another and gives null when not even one
            // network matched.
            var sfcStatements = NotEmptyList<Statement>(Sfc_network);

            // A single network is returned as it is, and two or more are wrapped in a
            // StatementList. For example, a chart with three SFC ... END_SFC blocks yields a
            // StatementList of three SFCNetwork items.
            return sfcStatements == null 
                ? null
                : sfcStatements.Count == 1
                    ? sfcStatements[0]
                    : new StatementList(sfcStatements);
        }


        /// <summary>Разбор sfc_network. Синтаксис: SFC initial_step {step | transition | action | subsequence_definition* | selection_definition* | simultaneous_sequence_definition* | connection_definition*} END_SFC</summary>
        private SFCNetwork Sfc_network()
        {
            // Both locals are filled from inside the rule lambdas, so they hold results only after
            // Sequence has run those rules.
            Step initialStep = null;
            List<SFCStatement> sfcStatements = null;
            // The initial step must come first; the code treats a non-null result of Sequence as
            // success of the whole chain.
            if (Sequence(
                    CreateRule(() => initialStep = Initial_step()),
                    CreateRule(() => sfcStatements = NotEmptyList(
                        () => Sfc_statement_decorator(Step, Transition, ActionDec))))
                != null)
                return new SFCNetwork(initialStep, sfcStatements ?? new List<SFCStatement>());
            return null;
        }

        private SFCStatement Sfc_statement_decorator(params Func<SFCStatement>[] sfcStatements)
        {
            // Peeks one lexeme only to record where the statement starts, then puts the saved
            // buffer position back so that the chosen alternative reads that lexeme again.
            var cur = ItemAtBuf;
            GetLex();
            Region beginRegion = CurLexRegion;
            ItemAtBuf = cur;
            // Tries the given parsers in the order passed. Sfc_network passes Step, Transition,
            // then ActionDec.
            var result = Or(sfcStatements);
            if (result == null)
                return null;
            // The region captured before parsing is the start of the statement, not the position
            // after it.
            result.Region = beginRegion;
            result.ParserState = ParserState;
            return result;
        }


        /// <summary>Разбор initial_step. Синтаксис: INITIAL_STEP identifier : {action_association ;(ОПУЩЕНО)} END_STEP</summary>
        private Step Initial_step()
        {
            // Same grammar as an ordinary step, but it expects the INITIAL_STEP keyword; the
            // Initial flag is then set on the result.
            var resultStep = Step(FixedLexeme.InitialStep);
            if (resultStep == null)
                return null;
            resultStep.Initial = true;
            return resultStep;
        }

        /// <summary>Разбор step. Синтаксис: STEP identifier : {action_association ;} END_STEP</summary>
        private Step Step()
        {
            // An ordinary step uses the STEP keyword, so Initial stays at its default.
            return Step(FixedLexeme.Step);
        }

        private Step Step(FixedLexeme stepKind)
        {
            string name = null;
            List<ActionAssociation> actionAssociations = null;
            // The first rule (the keyword) has no error message; the later rules carry messages
            // naming what was expected after the step keyword, such as the name, the colon or
            // END_STEP.
            if (Sequence(
                    CreateRule(stepKind),
                    CreateRule(() => name = IsName(), stepKind.GetFixedWordInComas(),LanguageService.GetString("ST.For.Step"), stepKind.GetFixedWordInComas()),
                    CreateRule(FixedLexeme.Colon, stepKind.GetFixedWordInComas(), FixedLexeme.Colon.GetFixedWordInComas(), null),
                    CreateRule(() => actionAssociations = Arg_list(Action_association, FixedLexeme.Semi)),
                    CreateRule(FixedLexeme.EndStep, stepKind.GetFixedWordInComas(), FixedLexeme.EndStep.GetFixedWordInComas(), null)
                ) != null)
            {
                // A missing association list becomes an empty list, so ActionAssociations is never
                // null on a parsed step.
                return new Step
                {
                    Name = name,
                    ActionAssociations = actionAssociations ?? new List<ActionAssociation>(),
                    ParserState = ParserState
                };
            }
            return null;
        }

        /// <summary>Разбор action_association. Синтаксис: identifier ( [N | R | S | L | D | P | SD | DS | SL] , {identifier,} ) | simple_action_qualifier ( {identifier ,} )</summary>
        private ActionAssociation Action_association()
        {
            string actionName = null;
            List<string> indicatorNames = null;
            ActionQualifier actionQualifier = null;
            // Fetched but not used in the rules below.
            var forIndicatorName = LanguageService.GetString("ST.For.SFC.IndicatarName");
            // Grammar: action name, '(', optional qualifier, optional comma, list of indicator
            // names, ')'. For example, A1(S, I1, I2) gives name A1, qualifier S and indicators I1
            // and I2, and A1() gives a default qualifier and no indicators.
            if (Sequence(
                    CreateRule(() => actionName = IsName()),
                    CreateRule(FixedLexeme.OpenParenthesis),
                    CreateRule(() => MayBe(() => actionQualifier = Action_qualifier())),
                    CreateRule(() => MayBe(() => Or(FixedLexeme.Comma))),
                    CreateRule(() => indicatorNames = Arg_list(() => IsName(), FixedLexeme.Comma)),
                    CreateRule(FixedLexeme.CloseParenthesis)
                ) != null)
            {
                
                // A missing qualifier or indicator list is replaced by a default ActionQualifier
                // or an empty list, so consumers need no null checks.
                return new ActionAssociation
                {
                    ActionName = actionName,
                    ActionQualifier = actionQualifier ?? new ActionQualifier(),
                    IndicatorNames = indicatorNames ?? new List<string>(),
                    ParserState = ParserState
                };
            }
            return null;
        }

        /// <summary>Разбор action_qualifier. Синтаксис: [N | R | S | L | D | P | SD | DS | SL]</summary>
        private ActionQualifier Action_qualifier()
        {
            // The simple form is tried first and the timed form (qualifier, comma, time) only if
            // it fails.
            return Or(Simple_qualifier, Timed_qualifier);
        }

        /// <summary>Разбор action_qualifier. Синтаксис: [N | R | S | L | D | P | SD | DS | SL],time</summary>
        private ActionQualifier Timed_qualifier()
        {
            // N is only the starting value; it is replaced once the first rule matches a timed
            // qualifier name.
            ActionQualifierEnum qualifierEnum = ActionQualifierEnum.N;
            Value actionTime = null;
            // The name is parsed case-insensitively as a TimedQualifierEnum and mapped by its text
            // to the same-named ActionQualifierEnum member. The rule returns the boxed value on
            // success and null otherwise, because null is what fails the rule.
            if (Sequence(
                    CreateRule(() => Enum.TryParse(IsName(), true, out TimedQualifierEnum timed) ? (object)(qualifierEnum = (ActionQualifierEnum)Enum.Parse(typeof(ActionQualifierEnum), timed.ToString())) : null),
                    CreateRule(FixedLexeme.Comma),
                    CreateRule(() => actionTime = Time_literal_v(), LanguageService.GetString("ST.SFC.ActionQualifier"), LanguageService.GetString("ST.For.SFC.ActionTime"), string.Format(LanguageService.GetString("ST.After.SFC.TimedQuilfier"), "'" + qualifierEnum + "'"))
                ) != null)
            {
                return new ActionQualifier { Qualifier = qualifierEnum, ActionTime = actionTime };
            }
            return null;
        }

        /// <summary>Разбор action_qualifier. Синтаксис: [N | R | S | L | D | P | SD | DS | SL]</summary>
        private ActionQualifier Simple_qualifier()
        {
            // IsName also returns TIME as text, since that keyword is allowed as an identifier.
            string lex = IsName();
            if (lex == null)
                return null;
            // Enum.Parse throws ArgumentException for a name that is not a member of the enum;
            // here that means the word is not a simple qualifier, and the method returns null.
            try
            {
                Enum.Parse(typeof(SimpleActionQualifierEnum), lex, true);
            }
            catch (ArgumentException)
            {
                return null;
            }
            var result = new ActionQualifier();
            // The simple qualifier is mapped by name onto the general ActionQualifierEnum,
            // case-insensitively, so "s" and "S" give the same value.
            result.Qualifier = (ActionQualifierEnum)Enum.Parse(typeof(ActionQualifierEnum), lex, true);
            return result;
        }

        /// <summary>Разбор transition. Синтаксис: [transition_name] from transition_steps to transition_steps [(PRIORITY := целое)] [: {statement ;}] := expression ; END_TRANSITION</summary>
        private Transition Transition()
        {
            string transitionName = null;
            List<string> fromSteps = null, toSteps = null;
            Statement conditionStatement = null;
            IExpression transitionCondition = null;
            // Localized text used in the error messages of the rules below.
            string transitionDeclaration = LanguageService.GetString("ST.Common.Declarations.Transition");
            if (Sequence(
                    CreateRule(FixedLexeme.Transition),
                    CreateRule(() => MayBe(() => transitionName = IsName())),
                    CreateRule(() => toSteps = Arg_list(() => IsName(), FixedLexeme.Comma)),
                    CreateRule(FixedLexeme.From),
                    CreateRule(() => fromSteps = Steps(), transitionDeclaration, LanguageService.GetString("ST.For.SFC.ToSteps"), FixedLexeme.From.GetFixedWordInComas()),
                    CreateRule(FixedLexeme.To, transitionDeclaration, FixedLexeme.To.GetFixedWordInComas(), null),
                    CreateRule(() => toSteps = Steps(), transitionDeclaration, LanguageService.GetString("ST.For.SFC.ToSteps"), FixedLexeme.To.GetFixedWordInComas()),
                    CreateRule(() => Priority_statement_options()),
                    CreateRule(() => MayBe(() => Sequence(
                        CreateRule(FixedLexeme.Colon),
                        CreateRule(() => MayBe(() => conditionStatement = Statement_list(FixedLexeme.AssignmentOperator)))))),
                    CreateRule(FixedLexeme.AssignmentOperator),
                    CreateRule(() => transitionCondition = Expression(), LanguageService.GetString("ST.Common.SFC.TransactionCondition"), ST.For.Expression, FixedLexeme.AssignmentOperator.GetFixedWordInComas()),
                    CreateRule(FixedLexeme.Semi, LanguageService.GetString("ST.Common.SFC.TransactionCondition"), FixedLexeme.Semi.GetFixedWordInComas(), null),
                    CreateRule(FixedLexeme.EndTransition, transitionDeclaration, FixedLexeme.EndTransition.GetFixedWordInComas(), null)
                ) != null)
            {
                // Step names come from Steps, which gives either a single name or a bracketed
                // list.
                return new Transition
                {
                    TransitionVarName = transitionName,
                    Priority = null,
                    FromStepNames = fromSteps,
                    ToStepNames = toSteps,
                    Condition = transitionCondition,
                    ConditionStatement = conditionStatement,
                    ParserState = ParserState
                };
            }
            return null;     
        }


        /// <summary>Разбор списка элементов через разделитель (список может быть пустым, разделитель после последнего элемента допускается).</summary>
        private List<T> Arg_list<T>(Func<T> func, FixedLexeme delimeter) where T : class
        {
            // NotEmptyDelimeterList reads the items between delimiters; only when it produced a
            // list is one extra delimiter tried, which accepts a trailing separator.
            var list = NotEmptyDelimeterList(func, new[] { delimeter });
            if (list != null)
                Or(delimeter);
            // Never returns null. For example, with comma as delimiter, "a, b," gives [a, b] with
            // the last comma consumed, and input with no item gives an empty list.
            return list ?? new List<T>();
        }

        /// <summary>Разбор time_literal в значение типа TIME.</summary>
        private Value Time_literal_v()
        {
            // Parses any constant, then keeps it only when its type derives from TIME; an integer
            // constant such as 5 gives null.
            var value = Constant();
            return value != null && value.Type.IsDerivedFrom(ElementaryType.TIME) ? value : null;
        }

        /// <summary>Разбор приоритета перехода. Синтаксис: [( PRIORITY := целое )]</summary>
        private object Priority_statement_options()
        {
            // MayBe makes the whole clause optional; when present it has the shape ( PRIORITY :=
            // unsigned integer ).
            return MayBe(() => Sequence(
                CreateRule(FixedLexeme.OpenParenthesis),
                CreateRule(() => string.Equals(IsName(), "PRIORITY", StringComparison.OrdinalIgnoreCase) ? SaveNull.Null : null),
                CreateRule(FixedLexeme.AssignmentOperator),
                CreateRule(Unsigned_integer),
                CreateRule(FixedLexeme.CloseParenthesis)));
        }

        /// <summary>Разбор steps. Синтаксис: step | (step , {step , } )</summary>
        private List<string> Steps()
        {
            // The bare name is tried first; a leading '(' fails it, and then the bracketed list is
            // tried.
            return Or(
                () =>
                {
                    var step = IsName();
                    // A single name is wrapped in a one-element list so both branches return the
                    // same type.
                    return step == null ? null : new List<string> {step};
                },
                () =>
                {
                    List<string> steps = null;
                    // The bracketed branch returns the collected names only when the closing
                    // parenthesis was found; "(S1, S2)" gives [S1, S2].
                    return Sequence(
                            CreateRule(FixedLexeme.OpenParenthesis),
                            CreateRule(() => steps = Arg_list(() => IsName(), FixedLexeme.Comma)),
                            CreateRule(FixedLexeme.CloseParenthesis,LanguageService.GetString("ST.Common.SFC.Steps"),FixedLexeme.CloseParenthesis.GetFixedWordInComas(), null)
                        ) == null
                            ? null
                            : steps;
                }
            );
        }

        /// <summary>
        /// Parses ACTION name : body END_ACTION and returns an SFC Action bound to this parser
        /// state, or null if the ACTION keyword does not match.
        /// </summary>
        private Action ActionDec()
        {
            var declarationName = LanguageService.GetString("ST.Common.Declarations.Action");
            string actionName = null;
            Statement statement = null;
            if (Sequence(
                    CreateRule(FixedLexeme.Action),
                    CreateRule(() => actionName = IsName(), declarationName, LanguageService.GetString("ST.For.ActionName"), FixedLexeme.Action.GetFixedWordInComas()),
                    CreateRule(FixedLexeme.Colon, declarationName, FixedLexeme.Colon.GetFixedWordInComas(),LanguageService.GetString("ST.AfterActionName")),
                    CreateRule(() => statement = Function_block_body(FixedLexeme.EndAction), declarationName, ST.For.Statement, FixedLexeme.Colon.GetFixedWordInComas()),
                    CreateRule(FixedLexeme.EndAction, declarationName, FixedLexeme.EndAction.GetFixedWordInComas(), null)
                ) != null)
            {
                return new Action(actionName,statement,ParserState);
            }
            return null;
        }
        #endregion

        #endregion

        #region Открытые методы

        /// <summary>
        /// Hands another parsed form to the shared state; what extending means is decided there.
        /// </summary>
        public void ExtendParser(ParserInternalForm parser)
        {
            ParserState.ExtendParser(parser);
        }

        /// <summary>
        /// Связывает парсер с библиотечным кодом, чтобы можно было использоваться
        /// обьявленные сущности библиотечного кода
        /// </summary>
        public void LinkLibrary(string nameSpace, ParserInternalForm library)
        {
            // Dictionary.Add throws ArgumentException when the same namespace is linked twice, so
            // each namespace can be linked only once per parser.
            LinkedLibraries.Add(nameSpace, library);
        }

        #region Методы для создания правил
        /// <summary>
        /// Wraps a parsing function in a rule whose error text is built right away from what was
        /// expected, what it is for and what it follows.
        /// </summary>
        protected Rule CreateRule(Func<object> func, string what, string @for, string after = null)
        {
            return new SyntaxRule()
            {
                Func = func,
                ErrorMessage = ST.SyntaxError.WhatWaitingForAfter(what,@for, after)
            };
        }

        /// <summary>
        /// Same as above but with no error message; the grammar methods use it for rules such as a
        /// leading keyword or an optional part.
        /// </summary>
        protected Rule CreateRule(Func<object> func)
        {
            return new SyntaxRule()
            {
                Func = func,
                ErrorMessage = null
            };
        }

        /// <summary>
        /// A rule that matches one fixed lexeme read through GetLex, with an error message for when
        /// that lexeme is missing.
        /// </summary>
        protected Rule CreateRule(FixedLexeme fixedLexeme, string what, string @for, string after = null)
        {
            return new TerminatedLexemeRule(GetLex)
            {
                TerminatedLexeme = fixedLexeme,
                ErrorMessage = ST.SyntaxError.WhatWaitingForAfter(what,@for,after)
            };
        }

        /// <summary>
        /// Fixed-lexeme rule with no error message, used for opening keywords such as STEP or
        /// TRANSITION.
        /// </summary>
        protected Rule CreateRule(FixedLexeme fixedLexeme)
        {
            return new TerminatedLexemeRule(GetLex)
            {
                TerminatedLexeme = fixedLexeme,
                ErrorMessage = null
            };
        }
        #endregion

        /// <summary>Проверка потока, выполняющего парсинг.</summary>
        public static void CheckThread()
        {
            // Passes when no lock thread is set or when the caller is the lock thread, and throws
            // with both thread ids otherwise.
            if (LockThread != null && !ReferenceEquals(LockThread, Thread.CurrentThread))
                throw new InvalidOperationException($"Lock thread = {LockThread.ManagedThreadId}, current = { Thread.CurrentThread.ManagedThreadId}");
        }


        /// <summary>
        /// Разбор входного потока. По сути, рассматривается синтаксис всего ST.
        /// Синтаксис: {data_type_declaration ; | resource_decl ; | CLASS_DECLARATION ; |
        /// FUNCTION_BLOCK_DECLARATION ; | FUNCTION_DECLARATION ; | ACTION_DECLARATION ; | TRANSITION_DECLARATION ; |
        /// PROGRAM_DECLARATION ; | external_var_declarations ; | global_var_declaration ;}
        /// </summary>
        public void Parse()
        {
            // These end keywords are pushed onto EndLexStack before the loop and are not popped in
            // this method.
            var delimeters = new[]
            {
                FixedLexeme.EndType, FixedLexeme.EndFunction,
                FixedLexeme.EndFunctionBlock, FixedLexeme.EndProgram
            };
            foreach (var delimeter in delimeters)
                EndLexStack.Push(delimeter);
            try
            {
                while (true)
                {
                    // Reads ahead to test for end of input and to build a label for error
                    // messages, then rewinds so Declaration starts from the first lexeme.
                    var cur = ItemAtBuf;
                    GetLex();
                    if (CurLex.Lexeme == FixedLexeme.EOFLex)
                        break;
                    // The label is the first lexeme plus the one after it, for example
                    // "FUNCTION_BLOCK Motor". The second GetLex is needed to read the name.
                    ParserState.CurrentDeclarationStr = CurLex.Lexeme + " " + GetLex().Lexeme;
                    ItemAtBuf = cur;
                    try
                    {
                        var declaration = Declaration();
                        // The lexeme buffer is cleared after each declaration attempt, so buffered
                        // lexemes do not carry over into the next one.
                        BufferLexeme.ClearBuf();
                        if (declaration != null)
                            Declarations.Add(declaration);
                        else
                        {
                            // No declaration matched. Parsing stops at end of input; otherwise
                            // the lexemes up to and including the next END_TYPE, END_FUNCTION,
                            // END_FUNCTION_BLOCK or END_PROGRAM are skipped and the loop retries. The
                            // skip guarantees progress, so unrecognised text cannot make the loop
                            // spin forever.
                            if (Or(FixedLexeme.EOFLex) != null)
                                break;
                            // Skips input so that the next pass of the loop does not retry the
                            // same lexemes.
                            IdleGetLex(null);
                        }
                    }
                    catch (WaitingForEndDelimeterLexemeError)
                    {
                        // A declaration that ran past its end marker is dropped and the loop moves
                        // on to the next one; WrapDeclaration has already recorded the error.
                        BufferLexeme.ClearBuf();
                    }
                }
            }
            catch (EndOfFileException ex)
            {
                // Any exception that reaches this point ends the whole parse with a single
                // recorded error. Only the end-of-file case keeps a source region.
                AddError(new SyntaxError
                {
                    BufferSegment = BufferLexeme.BufferLex.ToList(),
                    ErrorMessage = ex.Message,
                    Region = ex.Region
                });
            }
            catch (TranslatorException ex)
            {
                // Catch order matters: the TranslatorException and Exception handlers come after
                // EndOfFileException, which keeps its region only because it is caught first.
                AddError(new SyntaxError
                {
                    BufferSegment = BufferLexeme.BufferLex.ToList(),
                    ErrorMessage = ex.Message
                });
            }
            catch (Exception ex)
            {
                AddError(new SyntaxError
                {
                    BufferSegment = BufferLexeme.BufferLex.ToList(),
                    ErrorMessage = ex.Message
                });
            }
        }

        public ParserInternalForm GetInternalForm()
        {
            // Any recorded parser error makes the result null, so callers get either a complete
            // form or nothing.
            return ParserState.ParserErrors.Count == 0
                ? new ParserInternalForm
                {
                    Declarations = Declarations,
                    DefiniteFunctionBlocks = ParserState.DefiniteFunctionBlocks,
                    DefiniteFunctions = ParserState.DefiniteFunctions,
                    DefinitePrograms = ParserState.DefinitePrograms,
                    DefiniteTypes = ParserState.DefiniteTypes,
                    GlobalVars = ParserState.GlobalVars
                }
                : null;
        }

        /// <summary>
        /// Проверяет правильность объявлений, вызывая у декораторов метод CheckDeclare.
        /// </summary>
        public void CheckDeclare()
        {
            // Each declaration is checked even when an earlier one failed, so one pass can report
            // several semantic errors.
            foreach (var declaration in Declarations)
            {
                try
                {
                    declaration.CheckDeclare();
                }
                catch (BreakException)
                {
                    // BreakException is rethrown and stops checking; every other exception becomes
                    // a SemanticError tagged with the declaration text.
                    throw;
                }
                catch (Exception exception)
                {
                    AddError(new SemanticError
                    {
                        Declaration = declaration.ToString(),
                        ErrorMessage = exception.Message
                    });
                }
            }
        }

        #endregion

        /// <summary>
        /// Компилируется основная программа (или библиотека).
        /// Искользуется для предотвращения компилирования папок с библиотеками.
        /// </summary>
        private readonly bool _isMainPOUCompiling = true;

        #region Разбор разделов кода

        /// <summary>Разбор declaration. Синтаксис: data_type_declaration | resource_decl | CLASS_DECLARATION | FUNCTION_BLOCK_DECLARATION | FUNCTION_DECLARATION | ACTION_DECLARATION | TRANSITION_DECLARATION | PROGRAM_DECLARATION | external_var_declarations | global_var_declaration</summary>
        protected virtual IDeclarationDecorator Declaration()
        {
            // Alternatives are tried in order. Programs, function blocks, functions, alarm blocks,
            // scale blocks and class blocks are wrapped in decorators, while the type, global
            // variable and namespace parsers return decorators directly.
            try
            {
                return Or(
                    () => WrapDeclaration<FBDeclarationDecorator>(() => Program_declaration(false)),
                    () => WrapDeclaration<FBDeclarationDecorator>(Function_block_declaration),
                    () => WrapDeclaration<FuncDeclarationDecorator>(Function_declaration),
                    () => WrapDeclaration<FBDeclarationDecorator>(Alarm_block_declaration),
                    () => WrapDeclaration<FBDeclarationDecorator>(Scale_block_declaration),
                    () => WrapDeclaration<FBDeclarationDecorator>(Class_block_declaration),
                    Data_type_declaration,
                    Global_var_declaration,
                    NameSpaceDeclaration);
            }
            catch (SyntaxErrorMessage ex)
            {
                // A SyntaxErrorMessage is recorded together with the buffered lexemes and then
                // swallowed, so Parse sees null and skips ahead.
                AddError(new SyntaxError
                {
                    BufferSegment = BufferLexeme.BufferLex.ToList(),
                    ErrorMessage = ex.Message
                });
                return null;
            }
        }

        /// <summary>
        /// Wraps the declaration parsed by func in a TDeclarationDecorator carrying its start and
        /// end regions and the parser state.
        /// </summary>
        protected IDeclarationDecorator WrapDeclaration<TDeclarationDecorator>(Func<IDeclaration> func)
            where TDeclarationDecorator : DeclarationDecorator, new()
        {
            // Peeks the first lexeme only to capture the start region, then restores the buffer
            // position.
            var cur = ItemAtBuf;
            GetLex();
            Region beginRegion = CurLexRegion;
            ItemAtBuf = cur;
            PragmaLexeme pragma = CurLex.Lexeme as PragmaLexeme; // получаем pragma для передачи в блок
            if (pragma != null)
                GetLex();
            // Both fields are reset so that a label left over from an earlier declaration is not
            // used in this one's errors.
            ParserState.CurrentDeclarationStr = null;
            ParserState.CurrentDeclarationName = null;
            IDeclaration result = null;
            try
            {
                result = func();
                var fb = result as FunctionBlocks.FunctionBlock;
                if (fb != null && pragma != null)
                {
                    fb.DeclarationPragma = pragma.ToString();
                }
                
            }
            catch (WaitingForEndDelimeterLexemeError)
            {
                // The error text is whatever CurrentDeclarationStr holds at this point, set during
                // func; result stays null, so null is returned.
                AddError(new SyntaxError
                {
                    BufferSegment = BufferLexeme.BufferLex.ToList(),
                    ErrorMessage = ParserState.CurrentDeclarationStr
                });
            }
            if (result == null)
                return null;

            // The end region is taken after parsing, so the decorator spans the whole declaration.
            return new TDeclarationDecorator
            {
                Declaration = result,
                StartDeclarationLine = beginRegion,
                EndDeclarationLine = CurLexRegion,
                ParserState = ParserState
            };
        }
        #endregion

        #region Разбор отдельных частей текста
        /// <summary>Разбор подключения пространства имен. Синтаксис: USING идентификатор ;</summary>
        private IDeclarationDecorator NameSpaceDeclaration()
        {
            PouName pouName = null;
            // Grammar: USING, a POU name, then ';'. A missing name or semicolon fails with a
            // message about the using declaration.
            if (Sequence(
                    CreateRule(FixedLexeme.USING),
                    CreateRule(() => pouName = PouName(), LanguageService.GetString("ST.Common.Declarations.Using"), LanguageService.GetString("ST.Common.NameSpace"), FixedLexeme.USING.GetFixedWordInComas()),
                    CreateRule(FixedLexeme.Semi, LanguageService.GetString("ST.Common.Declarations.Using"), FixedLexeme.Semi.GetFixedWordInComas(), LanguageService.GetString("ST.Common.NameSpace"))
                ) == null)
            {
                return null;
            }
            return new PouAsNameSpace(pouName, ParserState);
        }
        #endregion

        #region Типы

        /// <summary>Разбор type_spec_init. Синтаксис: elementary_type_name [:= initial_value] | </summary>

        public IType ParseTypeDefinition()
        {
            // Parses a type specification with an optional initializer and builds the resulting
            // IType with Create.
            var type = All_type_spec_init();
            return type.Create();
        }

        /// <summary>Разбор elementary_type_name. Синтаксис: (BYTE | BOOL | SINT | DINT | INT | REAL | LREAL | STRING | WORD | DWORD | LWORD | TIME | USINT | UDINT | UINT | TIME_OF_DAY | DATE | LTIME_OF_DAY | TOD | LTOD | DATE_AND_TIME | DT | LDATE_AND_TIME | LDT | DATE</summary>
        protected internal IType Elementary_type_name()
        {
            // Tries numeric, string, TIME, bit-string, date and BOOL types in that order, and the
            // first match wins.
            return Or(
                Numeric_type, Character_string_type,
                Time_literal, Bit_string_type, Date_type_name, Boolean_literal);
        }

        protected internal IType Character_string_type()
        {
            return String_specification();
        }

        protected internal ElementaryType Numeric_type()
        {
            // Integer names are tried before real names.
            return Or(Integer_type_name, Real_type_name);
        }

        /// <summary>Разбор integer_type_name. Синтаксис: signed_integer_type_name | unsigned_integer_type_name</summary>
        protected internal ElementaryType Integer_type_name()
        {
            return Or(Signed_integer_type_name, Unsigned_integer_type_name);
        }

        protected internal ElementaryType Signed_integer_type_name()
        {
            // Matches INT, SINT, DINT or LINT and returns the elementary type of the same name.
            return IsElementalType(
                FixedLexeme.Int, FixedLexeme.Sint, FixedLexeme.Dint, FixedLexeme.Lint);
        }

        protected internal ElementaryType Unsigned_integer_type_name()
        {
            return IsElementalType(
                FixedLexeme.Uint, FixedLexeme.Usint, FixedLexeme.Udint, FixedLexeme.Ulint);
        }

        protected internal ElementaryType Real_type_name()
        {
            return IsElementalType(FixedLexeme.Lreal, FixedLexeme.Real);
        }

        /// <summary>
        /// Or returns the matched fixed lexeme or null, and the type is looked up by that lexeme's
        /// word. For example, the DWORD lexeme gives the DWORD elementary type.
        /// </summary>
        protected internal ElementaryType IsElementalType(params FixedLexeme[] elementaryTypes)
        {
            var lexeme = Or(elementaryTypes);
            return lexeme == null ? null : ElementaryType.GetITypeByName(lexeme.FixedWord);
        }

        protected internal ElementaryType Date_type_name()
        {
            // Matches DATE, TIME_OF_DAY, TOD, DATE_AND_TIME or DT.
            return IsElementalType(
                FixedLexeme.Date, FixedLexeme.TimeOfDay,
                FixedLexeme.TOD, FixedLexeme.DateAndTime, FixedLexeme.DT);
        }

        protected internal ElementaryType Bit_string_type()
        {
            return IsElementalType(
                FixedLexeme.Word, FixedLexeme.Byte, FixedLexeme.Dword, FixedLexeme.Lword);
        }

        /// <summary>Разбор time_literal. Синтаксис: TIME [# | с.]</summary>
        protected internal ElementaryType Time_literal()
        {
            // Matches the TIME keyword, the one keyword that IsName also accepts as an identifier.
            return IsElementalType(FixedLexeme.Time);
        }



        /// <summary>Разбор boolean_literal. Синтаксис: BOOL</summary>
        protected internal ElementaryType Boolean_literal()
        {
            return IsElementalType(FixedLexeme.Bool);
        }


        /// <summary>Разбор simple_type_name. Синтаксис: идентификатор</summary>
        protected internal IType Simple_type_name()
        {
            // Delegates to Derived_type_name, as does Subrange_type_name below.
            return Derived_type_name();
        }

        protected internal IType Subrange_type_name()
        {
            return Derived_type_name();
        }

      

        protected internal IType Non_generic_type_name()
        {
            // Elementary names are tried first, so a built-in keyword is never taken as a derived
            // type name.
            return Or(
                Elementary_type_name,
                Derived_type_name);
        }
        #endregion
        
        /// <summary>Таблица зарегистрированных библиотек.</summary>
        private readonly Dictionary<string, ParserInternalForm> LinkedLibraries = new Dictionary<string, ParserInternalForm>();



        /// <summary>Магазин делимитеров, при разборе объявлений и членов класса.</summary>
        private readonly Stack<FixedLexeme> DelimetersStack = new Stack<FixedLexeme>();

        /// <summary>Магазин маркеров конца объявления.</summary>
        private readonly Stack<FixedLexeme> EndLexStack = new Stack<FixedLexeme>();

        #region Закрытые методы
        protected internal string IsName()
        {
            // Reads exactly one lexeme, whether or not it turns out to be a name.
            GetLex();
            var idLexeme = CurLex.Lexeme as IDLexeme;
            if (idLexeme != null)
                return idLexeme.Name;
            // A keyword listed in FixedWordAsIdentifiers, currently only TIME, is returned as its
            // word text, so it can name a step or action.
            return FixedWordAsIdentifiers.Contains(CurLex.Lexeme)
                ? ((FixedLexeme)CurLex.Lexeme).FixedWord
                : null;
        }


        /// <summary>Определение и получение лексемы при параметрах, отличных по умолчанию.</summary>
        private CompositeLex GetLex()
        {
            // Every grammar method reads input through this call, so all of them share the one
            // lexeme buffer and its position.
            return BufferLexeme.GetLex();
        }

        /// <summary>Текущая лексема.</summary>
        protected CompositeLex CurLex => BufferLexeme.CurLex;

        /// <summary>Текущий элемент в буфере. Очищает буфер начиная с текущей позиции.</summary>
        protected int ItemAtBuf { get { return BufferLexeme.ItemAtBuf; } set { BufferLexeme.ItemAtBuf = value; } }
        #endregion

        /// <summary>
        /// Leaves BufferLexeme unset; only a derived class can use this constructor.
        /// </summary>
        protected BaseParser() { }

        /// <summary>
        /// Source text with the main-program flag set to true.
        /// </summary>
        public BaseParser(string source) : this(source, true) { }

        public BaseParser(string source, bool isMainPOUCompiling)
        {
            // Must run before ParserState is first read below, because that read creates the state
            // with this flag.
            _isMainPOUCompiling = isMainPOUCompiling;
            // The scanner gets the same ParserState instance as the parser, so both share one
            // state.
            var scanner = new BaseScanner(new CharFromString(source))
            {
                ParserState = ParserState
            };
            BufferLexeme = new BufferLexeme(scanner);
            FileName = null;
        }

        /// <summary>
        /// Stream input keeps the default main-program flag of true, and the stream name is stored
        /// as FileName.
        /// </summary>
        public BaseParser(StreamReader streamReader, string streamName)
        {
            var scanner = new BaseScanner(new CharFromStream(streamReader))
            {
                ParserState = ParserState
            };
            BufferLexeme = new BufferLexeme(scanner);
            FileName = streamName;
        }
    }
}
