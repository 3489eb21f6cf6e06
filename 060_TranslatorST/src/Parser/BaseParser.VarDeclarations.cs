/*
 * Parses REPEAT, EXIT and empty statements and the IEC 61131-3 style VAR…END_VAR declaration
 * blocks, and holds the per-compilation parser state. Every rule reads lexemes by moving the
 * shared ItemAtBuf cursor. Or, MayBe and the list helpers save the cursor before an attempt and
 * restore it when the attempt yields null, so a failed alternative leaves the cursor where it
 * started. Each declaration block goes through Generic_var_declarations, which parses the keyword,
 * an optional qualifier and ';'-terminated declarations, then drops duplicate names and stamps
 * retain and access on each var. Errors go into ParserStateClass.ParserErrors, tagged with the
 * declaration text being parsed at the time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.Specification;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.NameSpace;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.SFC;
using TranslatorST.Statement;
using TranslatorST.Var;
using LanguageService = AlvaVio.Library.LanguageService;
using STErrors = TranslatorST.Errors.ST;
using StringSplitOptions = System.StringSplitOptions;

namespace TranslatorST.Parser
{
    public partial class BaseParser

    {
        #region ParserState
        public partial class ParserStateClass
        {
            /// <summary>
            /// Decides in the constructor whether the static GlobalNamespace is replaced with a new
            /// one.
            /// </summary>
            private readonly bool _isMainPOUCompiling;
            private ProtectedResolver _resolver;
            internal readonly List<NameSpace.NameSpace> UsingNameSpaces;
            private BaseParser.Visibility _visibility;
            public string CurrentDeclarationName;
            public string CurrentDeclarationStr;
            public List<ParserError> ParserErrors = new List<ParserError>();

            /// <summary>
            /// Stack of variable scopes; the top dictionary is the innermost scope, and
            /// AddCurReadVar writes only into it.
            /// </summary>
            protected internal readonly Stack<IgnoreKeyCaseDictionary<IVar>> ReadableScopes =
                new Stack<IgnoreKeyCaseDictionary<IVar>>();

            /// <summary>
            /// Pushed and popped together with ReadableScopes so the two stacks always have the
            /// same depth.
            /// </summary>
            protected readonly
                Stack<IgnoreKeyCaseDictionary<IVar>> WritableScopes =
                    new Stack
                        <IgnoreKeyCaseDictionary<IVar>>();

            protected internal readonly IgnoreKeyCaseDictionary<TypeBuilder> DefiniteTypeNames =
                new IgnoreKeyCaseDictionary
                    <TypeBuilder>();

            protected IgnoreKeyCaseDictionary<SFC.Action> Actions =
                new IgnoreKeyCaseDictionary<SFC.Action>();

            public  List<KeyValuePair<string, string>> NameProxies =
                new List<KeyValuePair<string, string>>();

            public readonly List<IDeclarationDecorator> Declarations;
            public Stack<IExpression> LeftSideExpressionContextStack = new Stack<IExpression>();

            /// <summary>
            /// Compiling a main POU, or a first construction with no global namespace yet, creates
            /// a new static GlobalNamespace. Any other construction reuses the existing one, so
            /// nested compilations share it. UsingNameSpaces is ordered [current read-write
            /// namespace, global]; CurrentNamespace reads and replaces index 0. ClearCurVars leaves
            /// exactly one empty scope on each stack.
            /// </summary>
            public ParserStateClass(BaseParser parser, bool isMainPOUCompiling)
            {
                CheckThread();
                _isMainPOUCompiling = isMainPOUCompiling;

                if (_isMainPOUCompiling || GlobalNamespace == null)
                    GlobalNamespace = new NameSpace.NameSpace();

                var readWriteNameSpace = new NameSpace.NameSpace {ParserState = this};

                Declarations = parser.Declarations;
                UsingNameSpaces = new List<NameSpace.NameSpace> {readWriteNameSpace, GlobalNamespace};
                ClearCurVars();
            }

            /// <summary>
            /// Created lazily, so SetResolver and SyncCurrentNamespace always reach the same
            /// ProtectedResolver instance.
            /// </summary>
            internal ProtectedResolver Resolver => _resolver ?? (_resolver = new ProtectedResolver());

            /// <summary>
            /// Sets the inner resolver, shares the wrapper with the global namespace, then moves
            /// CurrentNamespace to the namespace path the resolver reports.
            /// </summary>
            public void SetResolver(IResolver resolver)
            {
                CheckThread();
                Resolver._resolver = resolver;
                GlobalNamespace.Resolver = Resolver;
                SyncCurrentNamespace();
            }

            /// <summary>
            /// Resolves the resolver's namespace path from GlobalNamespace. For the path
            /// ["A","B","C"], the walk goes Global→A→B with GetPou(…, true) and throws if a step is
            /// missing, then fetches C from B with GetPou(…, false). An empty path returns without
            /// changing anything.
            /// </summary>
            private void SyncCurrentNamespace()
            {
                var namespaces = Resolver.GetCurrentNameSpace();
                var lastName = namespaces.LastOrDefault();

                if (lastName == null)
                    return;

                // Removes the last name so the Aggregate below walks only the parent path;
                // lastName still holds the target.
                namespaces.RemoveAt(namespaces.Count - 1);
                var newReadNamespace = namespaces.Aggregate(GlobalNamespace, (ns, name) =>
                {
                    var nameSpace = (NameSpace.NameSpace) ns.GetPou<NameSpace.NameSpace>(name, true);
                    if (nameSpace == null)
                        throw new InvalidOperationException($"Не найден элемент {name} в {ns}");
                    return nameSpace;
                });
                newReadNamespace.Resolver = Resolver;
                var newCurrentNamespace = (NameSpace.NameSpace) newReadNamespace.GetPou<NameSpace.NameSpace>(lastName, false);
                // Copies what was already declared in the old current namespace into the new one
                // before it replaces index 0 of UsingNameSpaces.
                newCurrentNamespace.ExtendNameSpace(CurrentNamespace);
                CurrentNamespace = newCurrentNamespace;
            }

            public void AddError(ParserError parserError)
            {
                // Errors are stamped with the declaration text current when they are reported, not
                // when they are later read.
                parserError.Declaration = CurrentDeclarationStr;
                ParserErrors.Add(parserError);
            }


            public NameSpace.NameSpace CurrentNamespace
            {
                get => UsingNameSpaces[0];
                private set => UsingNameSpaces[0] = value;
            }

            /// <summary>
            /// Static, so every ParserStateClass instance sees the same global namespace until a
            /// main-POU compilation replaces it.
            /// </summary>
            public static NameSpace.NameSpace GlobalNamespace { get; private set; }


            /// <summary>
            /// Changing visibility discards all scopes and actions collected so far.
            /// </summary>
            internal void SetVisibility(BaseParser.Visibility visibility)
            {
                ClearCurVars();
                _visibility = visibility;
            }


            /// <summary>
            /// After clearing, one fresh scope is pushed, so Peek on both stacks is valid right
            /// after construction or SetVisibility.
            /// </summary>
            private void ClearCurVars()
            {
                ReadableScopes.Clear();
                WritableScopes.Clear();
                PushNewScope();
                Actions.Clear();
            }

            public void PushNewScope()
            {
                ReadableScopes.Push(new IgnoreKeyCaseDictionary<IVar>());
                WritableScopes.Push(new IgnoreKeyCaseDictionary<IVar>());
            }

            public void PopNewScope()
            {
                ReadableScopes.Pop();
                WritableScopes.Pop();
            }

            /// <summary>
            /// Only the innermost scope is checked, so a name in an outer scope can be declared
            /// again in an inner one. A repeat in the same scope throws SemanticErrorMessage
            /// instead of being collected as a ParserError.
            /// </summary>
            protected internal void AddCurReadVar(string name, IVar var)
            {
                if (ReadableScopes.Peek().ContainsKey(name))
                    throw new SemanticErrorMessage(null, null, "ST.SemanticError.VarAlreadyDefined", name);
                ReadableScopes.Peek().Add(name, var);
            }
        }

        #endregion

        /// <summary>
        /// Created on first access and shared with every ParserStateClass built from this parser,
        /// since the constructor stores this same list.
        /// </summary>
        public List<IDeclarationDecorator> Declarations =>
            _declarations ?? (_declarations = new List<IDeclarationDecorator>());

        #region Statement parsers

        #region Repeat statement

        /// <summary>
        /// Matches REPEAT statement-list UNTIL expression END_REPEAT. The fixed-lexeme rules put
        /// nothing into the result array, so res[0] is the statement list and res[1] is the
        /// condition decorator.
        /// </summary>
        protected internal RepeatStatement Repeat_statement()
        {
            string info = LanguageService.LanguageService.GetString("ST.Common.Statement.Repeat");
            var res = Sequence(
                CreateRule(FixedLexeme.Repeat),
                CreateRule(() => Statement_list(FixedLexeme.Until),
                    info, STErrors.For.Statement, FixedLexeme.Repeat.GetFixedWordInComas()
                ),
                CreateRule(FixedLexeme.Until, info, FixedLexeme.Until.GetFixedWordInComas(), LanguageService.LanguageService.GetString("ST.After.Statement")),
                CreateRule(() =>
                {
                    // Reads one lexeme only to learn the region where the condition starts, then
                    // rewinds so Expression parses from that same lexeme.
                    var i = ItemAtBuf;
                    var region = GetLex().Region;

                    ItemAtBuf = i;
                    var e = Expression();

                    return e == null ? null : new RepeatExpressionDecorator {Region = region, Expression = e};
                }, info, STErrors.For.BoolExpression, FixedLexeme.Until.GetFixedWordInComas()),
                CreateRule(FixedLexeme.EndRepeat, info, FixedLexeme.EndRepeat.GetFixedWordInComas())
            );
            if (res != null)
                return new RepeatStatement((Statement.Statement) res[0], (RepeatExpressionDecorator) res[1]);
            return null;
        }

        #endregion

        #region Exit statement

        /// <summary>
        /// Always consumes one lexeme. On a mismatch it returns null without rewinding, leaving
        /// that to an enclosing Or.
        /// </summary>
        protected internal ExitStatement Exit_statement()
        {
            GetLex();
            return CurLex.Lexeme != FixedLexeme.Exit ? null : ExitStatement.Exit;
        }

        #endregion

        #region Empty statement

        protected Statement.Statement EmptyStatement()
        {
            // On ';' the cursor steps back one, so the semicolon stays in the buffer for whatever
            // follows; the shared Empty instance is returned.
            if (Or(FixedLexeme.Semi) != null)
            {
                ItemAtBuf--;
                return TranslatorST.Statement.EmptyStatement.Empty;
            }

            return null;
        }

        #endregion

        #endregion

        #region VarDeclarations

        /// <summary>
        /// Each var gets the region of the lexeme last read at wrap time, which is the end of its
        /// declaration. Generic_var_declarations later casts vars to VarDeclarationDecorator to
        /// read that region.
        /// </summary>
        protected List<IVar> WrapVarDeclaration(List<IVar> vars)
            => vars.ConvertAll(var => (IVar) new VarDeclarationDecorator(var, CurLexRegion, ParserState));

        #region Generic_var_declarations

        /// <summary>
        /// Parses keyword, optional qualifier, one or more 'declaration ;' items, then END_VAR.
        /// When the qualifier is absent, the qualifier rule returns SaveNull.Null, the same value
        /// MayBe returns for an absent optional item. The qualifier is turned back into RetainEnum
        /// with Enum.Parse on the lexeme's fixed word, so the enum member names must match the
        /// keyword text, for example "RETAIN" → RetainEnum.RETAIN.
        /// </summary>
        protected internal List<IVar> Generic_var_declarations(AccessEnum accessEnum,
            FixedLexeme declareType,
            RetainEnum[] declareSpec,
            Func<List<IVar>> varDeclaration)
        {
            List<List<IVar>> vars = null;
            RetainEnum? retain = null;
            var res = Sequence(CreateRule(declareType),
                CreateRule(() => Or(declareSpec.Select(spec => (FixedLexeme) FixedLexeme.IsFixedLex(spec.ToString())).ToArray()) == null ? SaveNull.Null : (object) (retain = (RetainEnum) Enum.Parse(typeof(RetainEnum), ((FixedLexeme) CurLex.Lexeme).FixedWord))),
                CreateRule(() => (vars = NotEmptyList(() => (List<IVar>) Sequence(CreateRule(varDeclaration), CreateRule(FixedLexeme.Semi))?[0])) != null && vars.Count != 0 ? vars as object : SaveNull.Null),
                CreateRule(FixedLexeme.EndVar)
            );

            if (res == null) return null;

            List<IVar> varList = new List<IVar>();
            // vars stays null only if the list rule never assigned it; the block then yields an
            // empty list rather than null.
            if (vars == null) return varList;

            foreach (List<IVar> lVars in vars)
            {
                foreach (IVar additionVar in lVars)
                {
                    // Names are compared with string ==, which is ordinal and case-sensitive. The
                    // first occurrence is kept and later ones are reported. For "a, b : INT; a :
                    // BOOL;" the result is [a, b] plus one SemanticError for the second a.
                    if (varList.Exists(var => var.Name == additionVar.Name))
                        AddError(new SemanticError
                            {
                                ErrorMessage = "Var " + additionVar.Name + " already defined",
                                STCode = additionVar.Name,
                                Region = ((VarDeclarationDecorator) additionVar).Region
                            }
                        );
                    else
                        varList.Add(additionVar);
                }
            }

            // Without a qualifier every var gets RetainEnum.NONE; access comes from the calling
            // block kind.
            varList.ForEach(v => v.SetRetain(retain ?? RetainEnum.NONE));
            varList.ForEach(v => v.SetAccess(accessEnum));
            return varList;
        }
        #endregion

        #region Input_declarations

        /// <summary>
        /// Or returns the first non-null alternative from the same start position, so an
        /// R_EDGE/F_EDGE declaration is tried before a plain declaration with an initializer.
        /// </summary>
        protected internal List<IVar> Input_declarations()
        {
            return Generic_var_declarations
            (
                AccessEnum.Input,
                FixedLexeme.VarInput,
                new[]
                {
                    RetainEnum.RETAIN, RetainEnum.NON_RETAIN,
                    RetainEnum.CONSTANT
                },
                () => Or
                (
                    Edge_declaration,
                    Var_init_decl
                )
            );
        }

        #endregion

        #region Output_declarations

        protected internal List<IVar> Output_declarations()
        {
            return Generic_var_declarations
                (AccessEnum.Output,
                    FixedLexeme.VarOutput,
                    new[] {RetainEnum.RETAIN, RetainEnum.NON_RETAIN},
                    Var_init_decl
                );
        }
        #endregion

        #region Input_output_declarations

        protected internal List<IVar> Input_output_declarations()
        {
            // No qualifier is accepted after VAR_IN_OUT. Declarations use Var_declaration, which
            // takes a specification without an initializer.
            return Generic_var_declarations
                (AccessEnum.InputOutput,
                    FixedLexeme.VarInOut,
                    new RetainEnum[] { }
                    ,
                    Var_declaration
                );
        }
        #endregion

        #region Var_declarations

        protected internal List<IVar> Var_declarations()
        {
            return Generic_var_declarations
                (AccessEnum.Local,
                    FixedLexeme.Var,
                    new[] {RetainEnum.CONSTANT, RetainEnum.RETAIN, RetainEnum.NON_RETAIN},
                    Var_init_decl
                );
        }

        #endregion

        #region Temp_var_declarations

        protected internal List<IVar> Temp_var_declarations()
        {
            return Generic_var_declarations
                (AccessEnum.Temp,
                    FixedLexeme.VarTemp,
                    new[] {RetainEnum.CONSTANT, RetainEnum.RETAIN, RetainEnum.NON_RETAIN},
                    Var_declaration
                );
        }
        #endregion

        #region Located_var_declarations

        /// <summary>
        /// Uses the same VAR keyword as Var_declarations; only the per-item rule, Located_var_decl,
        /// distinguishes the two.
        /// </summary>
        protected internal List<IVar> Located_var_declarations()
        {
            return Generic_var_declarations
                (AccessEnum.Local,
                    FixedLexeme.Var,
                    new[] {RetainEnum.CONSTANT, RetainEnum.RETAIN, RetainEnum.NON_RETAIN},
                    Located_var_decl
                );
        }

        /// <summary>
        /// Matches [name] AT location : spec-init. The name is optional through MayBe, so a missing
        /// name leaves name null and the located var is created without one.
        /// </summary>
        protected internal List<IVar> Located_var_decl()
        {
            string name = null;
            ISpecInit specInit = null;
            DirectVariable location = null;
            var res = Sequence(
                CreateRule(() => MayBe(() => name = IsName())),
                CreateRule(() => location = Location()),
                CreateRule(FixedLexeme.Colon),
                CreateRule(() => specInit = Common_spec_init())
            );
            return res == null ? null : WrapVarDeclaration(new List<IVar>
                {Var.Var.CreateLocatedVar(name, specInit, location, ParserState)});
        }

        /// <summary>
        /// The AT rule adds nothing to the result array, so res[0] is the direct variable read
        /// after it.
        /// </summary>
        protected internal DirectVariable Location()
        {
            var res = Sequence(
                CreateRule(FixedLexeme.At),
                CreateRule(() => GetLex().Lexeme as DirectVariable,
                    LanguageService.LanguageService.GetString("ST.Other.Location"),
                    LanguageService.LanguageService.GetString("ST.For.DirectVariable"), FixedLexeme.At.GetFixedWordInComas())
            );
            return (DirectVariable) res?[0];
        }

        #endregion

        #region Incompl_located_var_declarations

        protected internal List<IVar> Incompl_located_var_declarations()
        {
            return Generic_var_declarations
                (AccessEnum.Local,
                    FixedLexeme.Var,
                    new[] {RetainEnum.RETAIN, RetainEnum.NON_RETAIN},
                    Incompl_located_var_decl
                );
        }

        /// <summary>
        /// Matches AT location : spec-init where the location must be incomplete. The var is always
        /// created without a name.
        /// </summary>
        protected internal List<IVar> Incompl_located_var_decl()
        {
            DirectVariable incomplLocation = null;
            ISpecInit specInit = null;
            var res = Sequence(
                CreateRule(() => (incomplLocation = Incompl_location()) == null ? SaveNull.Null : null as object),
                CreateRule(FixedLexeme.Colon),
                CreateRule(() => (specInit = Common_spec_init()) == null ? SaveNull.Null : null as object)
            );
            return res == null
                ? null
                : WrapVarDeclaration(new List<IVar> {Var.Var.CreateLocatedVar(null, specInit, incomplLocation, ParserState)});
        }

        /// <summary>
        /// Only a location whose Size is Unknown is accepted. A null dv gives dv?.Size == null,
        /// which differs from Unknown, so null is returned as well.
        /// </summary>
        protected internal DirectVariable Incompl_location()
        {
            var dv = Location();
            return dv?.Size != DirectVariable.SizeEnum.Unknown ? null : dv;
        }
        #endregion

        #region External_var_declarations

        protected internal List<IVar> External_var_declarations()
        {
            // External vars allow only CONSTANT and take a plain type specification chosen from
            // the five forms listed, with no initial value.
            return Generic_var_declarations
            (AccessEnum.External,
                FixedLexeme.VarExternal,
                new[] {RetainEnum.CONSTANT},
                () => Var_declaration(()
                    => Or
                    (
                        Enumerated_specification,
                        Subrange_specification,
                        Simple_specification,
                        Array_specification,
                        Structure_specification
                    ))
            );
        }

        #endregion

        #region Global_var_declaration

        protected internal DeclarationList Global_var_declaration()
        {
            var vars = Generic_var_declarations(AccessEnum.Global,
                FixedLexeme.VarGlobal,
                new[] {RetainEnum.CONSTANT, RetainEnum.RETAIN}
                ,
                () => Or(Var_init_decl, Located_var_decl));
            // Cast<IDeclarationDecorator> throws InvalidCastException during ToList if any
            // returned var does not implement that interface.
            return vars == null
                ? null
                : new DeclarationList(vars.Cast<IDeclarationDecorator>().ToList());
        }
        #endregion

        #region Var_init_decl

        protected internal List<IVar> Var_init_decl()
        {
            return Var_declaration(Common_spec_init);
        }

        #endregion

        #region Var_declaration

        protected internal List<IVar> Var_declaration()
        {
            return Var_declaration(() => Or(Common_specification));
        }

        #endregion

        #region Var_declaration(Func<ISpecInit> specInit)

        /// <summary>
        /// Matches name-list : spec. Every name gets its own Var built from the same localSpecInit
        /// object, so "a, b : INT" yields two vars sharing one specification instance.
        /// </summary>
        protected internal List<IVar> Var_declaration(Func<ISpecInit> specInit)
        {
            List<string> names = null;
            ISpecInit localSpecInit = null;
            var res = Sequence(
                CreateRule(() => (names = Var1_list()) == null ? null : names as object),
                CreateRule(FixedLexeme.Colon),
                CreateRule(() => (localSpecInit = specInit()) == null ? null : localSpecInit as object)
            );

            return res == null
                ? null
                : WrapVarDeclaration(
                    names.ConvertAll(n => (IVar) Var.Var.CreateVar(n, localSpecInit, ParserState))
                );
        }
        #endregion

        #region Edge_declaration

        /// <summary>
        /// Matches name-list : BOOL R_EDGE or F_EDGE; the matched edge keyword is passed to
        /// CreateEdgeVar.
        /// </summary>
        protected internal List<IVar> Edge_declaration()
        {
            List<string> names = null;
            ILexeme edgeLex = null;
            var res = Sequence(
                CreateRule(() => (names = Var1_list()) == null ? null : names as object),
                CreateRule(FixedLexeme.Colon),
                CreateRule(FixedLexeme.Bool),
                CreateRule(() => edgeLex = Or(FixedLexeme.REdge, FixedLexeme.FEdge))
            );
            if (res == null) return null;
            return WrapVarDeclaration
            (names.ConvertAll(n =>
                    (IVar) Var.Var.CreateEdgeVar(n, (FixedLexeme) edgeLex, ParserState)
                )
            );
        }

        #endregion

        #region Var1_list

        protected internal List<string> Var1_list()
        {
            // Comma-separated names ended by ':'. hasFinishedDelimeter is false, so the ':' is
            // stepped back over and left for the caller's Colon rule. For "a, b :" the result is
            // [a, b] with the cursor before ':'.
            return NotEmptyDelimeterList(LanguageService.LanguageService.GetString("ST.For.VarNames"), IsName, false, FixedLexeme.Colon, FixedLexeme.Comma);
        }

        #endregion

        #endregion

        #region Common parsing methods

        protected internal void AddError(ParserError parserError) => ParserState.AddError(parserError);

        public List<ParserError> ParserErrors
        {
            get { return ParserState.ParserErrors; }
        }

        private string FileName { get; }
        private Region CurLexRegion => CurLex.Region;

        #region MayBe

        /// <summary>
        /// On a null result the cursor is restored and SaveNull.Null is returned, so an absent
        /// optional item is not reported as null.
        /// </summary>
        protected internal object MayBe(Func<object> func)
        {
            var item = ItemAtBuf;
            var res = func();
            if (res != null)
                return res;
            ItemAtBuf = item;
            return SaveNull.Null;
        }

        #endregion

        #region NotEmptyDelimeterList

        protected internal List<T> NotEmptyDelimeterList<T>(string errorMessage,
            Func<T> func,
            bool hasFinishedDelimeter,
            FixedLexeme endingLexeme,
            FixedLexeme delimeter)
            where T : class
            => NotEmptyDelimeterList(errorMessage, func, hasFinishedDelimeter, new[] {endingLexeme}, delimeter);

        /// <summary>
        /// Runs func through Or, so a null result rewinds. If a SyntaxErrorMessage escapes, the
        /// cursor returns to the start, IdleGetLex runs with the message, and the exception is
        /// rethrown.
        /// </summary>
        protected internal T Invoke<T>(Func<T> func)
            where T : class
        {
            int strPos = ItemAtBuf;
            try
            {
                return Or(func);
            }
            catch (SyntaxErrorMessage message)
            {
                ItemAtBuf = strPos;
                IdleGetLex(message.Message);
                throw;
            }
        }

        /// <summary>
        /// The delimiter and ending lexemes are pushed onto the stacks IdleGetLex receives, and the
        /// finally block pops the same counts, so the stacks stay balanced even when an exception
        /// leaves. A missing first item returns null. hasFinishedDelimeter null means the ending
        /// check never matches; true consumes the ending lexeme; false leaves it unread.
        /// </summary>
        protected internal List<T> NotEmptyDelimeterList<T>(string errorMessage,
            Func<T> func,
            bool? hasFinishedDelimeter,
            FixedLexeme[] endingLexemes,
            FixedLexeme delimeter)
            where T : class
        {

            errorMessage = STErrors.SyntaxError.WhatWaitingForAfter(null,errorMessage,null);
          
            try
            {
                DelimetersStack.Push(delimeter);
                foreach (var endingLexeme in endingLexemes) EndLexStack.Push(endingLexeme);

                var res = new List<T>();
                var first = true;
                while (true)
                {
                    try
                    {
                        if (first)
                        {
                            first = false;

                            // first is cleared before the attempt, so if the catch below handles
                            // an error, the loop continues without retrying the first-item path.
                            var t = Invoke(func);
                            if (t == null) return null;
                            res.Add(t);
                        }

                        Func<FixedLexeme> ending = () =>
                        {
                            if (hasFinishedDelimeter == null) return null;
                            var endingLexeme = Or(endingLexemes);
                            if (endingLexeme == null) return null;

                            if (hasFinishedDelimeter == false)
                                ItemAtBuf--;

                            return endingLexeme;
                        };
                        var tt = Or(ending);
                        if (tt != null)
                            return res;

                        var delim = Or(delimeter);
                        // A ';' ends its item, so the ending lexeme may follow it directly.
                        if (delim != null && delimeter == FixedLexeme.Semi && Or(ending) != null)
                            return res;
                        // With ';' as delimiter, an item is attempted even when the ';' itself is
                        // missing. For other delimiters, a missing delimiter goes straight to
                        // IdleGetLex.
                        if (delim != null || delimeter == FixedLexeme.Semi)
                        {
                            var t = Invoke(func);
                            if (t != null)
                                res.Add(t);
                            else
                                IdleGetLex(errorMessage);
                        }
                        else
                            IdleGetLex(errorMessage);
                    }
                    catch (WaitingForEndDelimeterLexemeError message)
                    {
                        // An error on one of the ending lexemes is recorded and ends the list with
                        // what was collected. An error on the delimiter is recorded and the loop
                        // keeps going. Anything else is rethrown with each ending appended as ",
                        // X", so endings [Colon] add one ", " plus Colon's text.
                        if (endingLexemes.Contains(message.Lexeme))
                        {
                            AddError(new SyntaxError {BufferSegment = message.BufferSegment, ErrorMessage = message.Message});
                            return res;
                        }
                        if (message.Lexeme == delimeter)
                        {
                            AddError(new SyntaxError
                            {
                                BufferSegment = message.BufferSegment, ErrorMessage = message.Message
                            });
                        }
                        else
                            throw new WaitingForEndDelimeterLexemeError(message.Message + endingLexemes.Aggregate(string.Empty,
                                                                            (all, ls) =>
                                                                                $"{all}, {ls}"))
                            {
                                BufferSegment = message.BufferSegment,
                                Lexeme = message.Lexeme
                            };
                    }
                }
            }
            finally
            {
                DelimetersStack.Pop();
                foreach (var endingLexeme in endingLexemes) EndLexStack.Pop();
            }
        }

        /// <summary>
        /// Greedy list where any of the delimiters separates items. If a delimiter is not followed
        /// by an item, the cursor goes back to before that delimiter. For "a, b," the result is [a,
        /// b] with the trailing ',' left unread.
        /// </summary>
        protected internal List<T> NotEmptyDelimeterList<T>(Func<T> func,
            params FixedLexeme[] delimeters)
            where T : class
        {
            T t;
            var errPoint = ItemAtBuf;

            if ((t = func()) == null)
            {
                ItemAtBuf = errPoint;
                return null;
            }

            var res = new List<T> {t};
            while (true)
            {
                errPoint = ItemAtBuf;
                GetLex();

                if (!delimeters.Contains(CurLex.Lexeme))
                {
                    ItemAtBuf = errPoint;
                    return res;
                }

                if ((t = func()) == null)
                {
                    ItemAtBuf = errPoint;
                    return res;
                }

                res.Add(t);
            }
        }
        #endregion

        #region NotEmptyList

        /// <summary>
        /// Repeats func until it returns null and rewinds past the failed attempt; a first failure
        /// returns null rather than an empty list.
        /// </summary>
        protected internal List<T> NotEmptyList<T>(Func<T> func)
            where T : class
        {
            T t;
            var errPoint = ItemAtBuf;

            if ((t = func()) == null)
            {
                ItemAtBuf = errPoint;
                return null;
            }

            var res = new List<T> {t};
            while (true)
            {
                errPoint = ItemAtBuf;

                if ((t = func()) == null)
                {
                    ItemAtBuf = errPoint;
                    return res;
                }

                res.Add(t);
            }
        }
        #endregion

        #region Sequence + OR

        /// <summary>
        /// Rules run in order and share one result list that each rule may append to; the first
        /// failing rule yields null. Sequence itself does not restore ItemAtBuf, so rewinding after
        /// a failure is left to callers such as Or.
        /// </summary>
        protected internal object[] Sequence(params Rule[] prmtrs)
        {
            var res = new List<object>();
            foreach (var prmtr in prmtrs)
            {
                if (!prmtr.CheckRule(res))
                    return null;
            }

            return res.ToArray();
        }

        /// <summary>
        /// Every alternative starts from the same saved position, and the position is restored
        /// again when all alternatives fail.
        /// </summary>
        protected internal T Or<T>(params Func<T>[] func)
            where T : class
        {
            var errPoint = ItemAtBuf;
            foreach (var f in func)
            {
                ItemAtBuf = errPoint;
                var o = f();
                if (o != null) return o;
            }

            ItemAtBuf = errPoint;
            return null;
        }

        #endregion

        #region Or & Lexeme

        /// <summary>
        /// Reads exactly one lexeme and keeps it consumed only when it equals one of strs; on no
        /// match the cursor is restored.
        /// </summary>
        protected internal FixedLexeme Or(params FixedLexeme[] strs)
        {
            var errPoint = ItemAtBuf;
            GetLex();
            if (strs == null)
                return null;

            foreach (var str in strs)
            {
                if (CurLex.Lexeme as FixedLexeme == str)
                    return str;
            }

            ItemAtBuf = errPoint;
            return null;
        }
        #endregion

        /// <summary>
        /// Passes the current delimiter and ending stacks, which the list parser pushes and pops,
        /// to the buffer's IdleGetLex.
        /// </summary>
        protected void IdleGetLex(string errorMsg) => BufferLexeme.IdleGetLex(DelimetersStack, EndLexStack, errorMsg);
        #endregion
    }
}
