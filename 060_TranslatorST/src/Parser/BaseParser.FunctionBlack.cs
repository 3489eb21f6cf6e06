/*
 * Parses function block, alarm block, scale block and class block declarations. Each is one
 * Sequence of an opening keyword, a name, optional parts, a body and a closing keyword, and each
 * method returns null when that Sequence fails. After a match, each method builds its block object
 * and routes every parsed variable by its Access value into the block's name-keyed maps. Input,
 * output and in-out variables are also appended to Params in parsed order. Fb_var_decl supplies
 * the variable sections for all four methods as one merged list, and Program_decl supplies the
 * nested programs handed to a class block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Library.LanguageService;
using TranslatorST.Auxiliary;
using static TranslatorST.Errors.ST;
using TranslatorST.FunctionBlocks;
using TranslatorST.NameSpace;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Var;

namespace TranslatorST.Parser
{
    public partial class BaseParser
    {
        /// <summary>
        /// A function block name is parsed exactly as a derived type name.
        /// </summary>
        protected internal IType Derived_function_block_name() => Derived_type_name();

        /// <summary>
        /// Parses a function block: the FunctionBlock keyword, a name, optional nested
        /// declarations, optional variable sections, and a body that Function_block_body reads up
        /// to EndFunctionBlock, then the closing EndFunctionBlock.
        /// </summary>
        protected internal FunctionBlock Function_block_declaration()
        {
            string external = null;
            string name = null;
            List<IVar> vars = null;
            Statement.Statement fucntionBlockBody = null;

            // After the name, one or more nested functions, function blocks, programs or data
            // types may appear in any mix, each tried in that order. They must come before the
            // variable sections, and this method keeps no reference to their results.
            var sequence = Sequence(
                CreateRule(FixedLexeme.FunctionBlock),
                CreateRule(() => name = IsName(), Common.Declaration.FunctionBlock,
                    AlvaVio.Library.LanguageService.LanguageService.GetString("ST.For.FucntionBlockName"),
                    TranslatorST.Scanner.Lexeme.FixedLexeme.FunctionBlock.GetFixedWordInComas()),
                CreateRule(() => MayBe(
                    () => NotEmptyList(
                        () => Or<object>(
                            Function_declaration,
                            Function_block_declaration,
                            () => Program_declaration(),
                            Data_type_declaration
                        )
                    )
                )),
                CreateRule(() => MayBe(() => vars = Fb_var_decl())),
                CreateRule(() => fucntionBlockBody = Function_block_body(FixedLexeme.EndFunctionBlock), Common.Declaration.FunctionBlock,
                    LanguageService.GetString("ST.For.FunctionBlockBody"),
                    null),
                CreateRule(FixedLexeme.EndFunctionBlock, Common.Declaration.FunctionBlock,
                    FixedLexeme.EndFunctionBlock.GetFixedWordInComas(),
                    LanguageService.GetString("ST.After.FunctionBlockBody"))
            );

            if (sequence == null)
                return null;


            var functionBlock = (external != null)
                ? new ExternalFB(name, this.ParserState)
                : new FunctionBlock(name, fucntionBlockBody, this.ParserState);


            // vars is null when no variable section was present, and then nothing is added to the
            // block.
            if (vars != null)
                foreach (var var in vars)
                    switch (var.Access)
                    {
                        // Parameters go both into their name-keyed map and into the ordered Params
                        // list. Local, Temp and External variables go only into their own map, and
                        // any other Access throws ArgumentOutOfRangeException.
                        case AccessEnum.Input:
                            functionBlock.InputParams.Add(var.Name, var);
                            functionBlock.Params.Add(var);
                            break;
                        case AccessEnum.Output:
                            functionBlock.OutputParams.Add(var.Name, var);
                            functionBlock.Params.Add(var);
                            break;
                        case AccessEnum.InputOutput:
                            functionBlock.InputOutputParams.Add(var.Name, var);
                            functionBlock.Params.Add(var);
                            break;
                        case AccessEnum.Local:
                            functionBlock.LocalVars.Add(var.Name, var);

                            break;
                        case AccessEnum.Temp:
                            functionBlock.TempVars.Add(var.Name, var);
                            break;
                        case AccessEnum.External:
                            functionBlock.ExternalVars.Add(var.Name, var);

                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

            return functionBlock;
        }

        /// <summary>
        /// An alarm block has the same structure as a function block, but it opens with AlarmBlock,
        /// closes with EndAlarmBlock, and allows no nested declarations between the name and the
        /// variable sections.
        /// </summary>
        protected internal AlarmBlock Alarm_block_declaration()
        {
            string name = null;
            List<IVar> vars = null;
            Statement.Statement fucntionBlockBody = null;

            var sequence = Sequence(
                CreateRule(FixedLexeme.AlarmBlock),
                CreateRule(() => name = IsName(), Common.Declaration.AlarmBlock,
                    AlvaVio.Library.LanguageService.LanguageService.GetString("ST.For.FucntionBlockName"),
                    TranslatorST.Scanner.Lexeme.FixedLexeme.AlarmBlock.GetFixedWordInComas()),
                CreateRule(() => MayBe(() => vars = Fb_var_decl())),
                CreateRule(() => fucntionBlockBody = Function_block_body(FixedLexeme.EndAlarmBlock), Common.Declaration.FunctionBlock,
                    LanguageService.GetString("ST.For.AlarmBlockBody"),
                    null),
                CreateRule(FixedLexeme.EndAlarmBlock, Common.Declaration.AlarmBlock,
                    FixedLexeme.EndAlarmBlock.GetFixedWordInComas(),
                    LanguageService.GetString("ST.After.AlarmBlockBody"))
            );

            if (sequence == null)
                return null;


            // The body is read up to EndAlarmBlock, and the block is built from the name, that
            // body and ParserState before its variables are added.
            var functionBlock = new AlarmBlock(name, fucntionBlockBody, this.ParserState);


            if (vars != null)
                foreach (var var in vars)
                    switch (var.Access)
                    {
                        // Routing is the same as in Function_block_declaration: parameters go into
                        // their map and into Params, and other kinds go into their own map only.
                        case AccessEnum.Input:
                            functionBlock.InputParams.Add(var.Name, var);
                            functionBlock.Params.Add(var);
                            break;
                        case AccessEnum.Output:
                            functionBlock.OutputParams.Add(var.Name, var);
                            functionBlock.Params.Add(var);
                            break;
                        case AccessEnum.InputOutput:
                            functionBlock.InputOutputParams.Add(var.Name, var);
                            functionBlock.Params.Add(var);
                            break;
                        case AccessEnum.Local:
                            functionBlock.LocalVars.Add(var.Name, var);

                            break;
                        case AccessEnum.Temp:
                            functionBlock.TempVars.Add(var.Name, var);
                            break;
                        case AccessEnum.External:
                            functionBlock.ExternalVars.Add(var.Name, var);

                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

            return functionBlock;
        }

        /// <summary>
        /// A scale block has the alarm-block structure, delimited by ScaleBlock and EndScaleBlock,
        /// and its body is read up to EndScaleBlock.
        /// </summary>
        protected internal ScaleBlock Scale_block_declaration()
        {
            string name = null;
            List<IVar> vars = null;
            Statement.Statement fucntionBlockBody = null;

            var sequence = Sequence(
                CreateRule(FixedLexeme.ScaleBlock),
                CreateRule(() => name = IsName(), Common.Declaration.AlarmBlock,
                    AlvaVio.Library.LanguageService.LanguageService.GetString("ST.For.FucntionBlockName"),
                    TranslatorST.Scanner.Lexeme.FixedLexeme.ScaleBlock.GetFixedWordInComas()),
                CreateRule(() => MayBe(() => vars = Fb_var_decl())),
                CreateRule(() => fucntionBlockBody = Function_block_body(FixedLexeme.EndScaleBlock), Common.Declaration.FunctionBlock,
                    LanguageService.GetString("ST.For.AlarmBlockBody"),
                    null),
                CreateRule(FixedLexeme.EndScaleBlock, Common.Declaration.AlarmBlock,
                    FixedLexeme.EndScaleBlock.GetFixedWordInComas(),
                    LanguageService.GetString("ST.After.AlarmBlockBody"))
            );

            if (sequence == null)
                return null;


            // The ScaleBlock is constructed first, so the variable routing below fills the object
            // that is returned.
            var functionBlock = new ScaleBlock(name, fucntionBlockBody, this.ParserState);


            if (vars != null)
                foreach (var var in vars)
                    switch (var.Access)
                    {
                        // Input, Output and InputOutput variables go into their map and into
                        // Params, while Local, Temp and External go only into their own map.
                        case AccessEnum.Input:
                            functionBlock.InputParams.Add(var.Name, var);
                            functionBlock.Params.Add(var);
                            break;
                        case AccessEnum.Output:
                            functionBlock.OutputParams.Add(var.Name, var);
                            functionBlock.Params.Add(var);
                            break;
                        case AccessEnum.InputOutput:
                            functionBlock.InputOutputParams.Add(var.Name, var);
                            functionBlock.Params.Add(var);
                            break;
                        case AccessEnum.Local:
                            functionBlock.LocalVars.Add(var.Name, var);

                            break;
                        case AccessEnum.Temp:
                            functionBlock.TempVars.Add(var.Name, var);
                            break;
                        case AccessEnum.External:
                            functionBlock.ExternalVars.Add(var.Name, var);

                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

            return functionBlock;
        }

        /// <summary>
        /// A class block is like an alarm block, except that nested program declarations may follow
        /// the name, before the variable sections. They are parsed by Program_decl and handed to
        /// the ClassBlock constructor.
        /// </summary>
        protected internal ClassBlock Class_block_declaration()
        {
            string name = null;
            List<IVar> vars = null;
            List<IDeclarationDecorator> programs = null;
            Statement.Statement fucntionBlockBody = null;

            var sequence = Sequence(
                CreateRule(FixedLexeme.ClassBlock),
                CreateRule(() => name = IsName(), Common.Declaration.AlarmBlock,
                    AlvaVio.Library.LanguageService.LanguageService.GetString("ST.For.FucntionBlockName"),
                    TranslatorST.Scanner.Lexeme.FixedLexeme.ClassBlock.GetFixedWordInComas()),
                CreateRule(() => MayBe(() => programs = Program_decl())),
                CreateRule(() => MayBe(() => vars = Fb_var_decl())),
                CreateRule(() => fucntionBlockBody = Function_block_body(FixedLexeme.EndClassBlock), Common.Declaration.FunctionBlock,
                    LanguageService.GetString("ST.For.AlarmBlockBody"),
                    null),
                CreateRule(FixedLexeme.EndClassBlock, Common.Declaration.AlarmBlock,
                    FixedLexeme.EndClassBlock.GetFixedWordInComas(),
                    LanguageService.GetString("ST.After.AlarmBlockBody"))
            );

            if (sequence == null)
                return null;


            // programs is null when no nested program was found, and it is passed to the
            // constructor unchanged.
            var functionBlock = new ClassBlock(name, fucntionBlockBody, this.ParserState, programs);


            if (vars != null)
                foreach (var var in vars)
                    switch (var.Access)
                    {
                        // Input, Output and InputOutput variables are added to their map and to
                        // Params. Temp and External go only to their own map, and an unknown
                        // Access throws ArgumentOutOfRangeException.
                        case AccessEnum.Input:
                            functionBlock.InputParams.Add(var.Name, var);
                            functionBlock.Params.Add(var);
                            break;
                        case AccessEnum.Output:
                            functionBlock.OutputParams.Add(var.Name, var);
                            functionBlock.Params.Add(var);
                            break;
                        case AccessEnum.InputOutput:
                            functionBlock.InputOutputParams.Add(var.Name, var);
                            functionBlock.Params.Add(var);
                            break;
                        case AccessEnum.Local:
                            functionBlock.InputOutputParams.Add(var.Name, var);
                            break;
                        case AccessEnum.Temp:
                            functionBlock.TempVars.Add(var.Name, var);
                            break;
                        case AccessEnum.External:
                            functionBlock.ExternalVars.Add(var.Name, var);

                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

            return functionBlock;
        }

        /// <summary>
        /// Parses each nested program with Program_declaration(true) and wraps it in an
        /// FBDeclarationDecorator through WrapDeclaration. At least one program is needed for the
        /// list to match.
        /// </summary>
        public List<IDeclarationDecorator> Program_decl() =>
            NotEmptyList(() => WrapDeclaration<FBDeclarationDecorator>(() => Program_declaration(true)));

        /// <summary>
        /// Merges one or more I/O or other VAR sections with Enumerable.Union, which drops entries
        /// equal under IVar's default equality. The ?. chain yields null when no section matches,
        /// which leaves vars null in the callers.
        /// </summary>
        public List<IVar> Fb_var_decl() => NotEmptyList(() => Or(Io_var_declarations, Other_var_declarations))
            ?.Aggregate((IEnumerable<IVar>)new List<IVar>(), (n, r) => n.Union(r)).ToList();

        /// <summary>
        /// The other section kinds a block accepts are external, plain VAR, temporary and
        /// incompletely located declarations, tried in that order.
        /// </summary>
        protected internal List<IVar> Other_var_declarations() => Or(External_var_declarations,
            Var_declarations, Temp_var_declarations, Incompl_located_var_declarations);
    }
}
