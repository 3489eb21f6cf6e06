/*
 * Recursive-descent rules for the statement part of the language: program declarations and bodies,
 * statement lists, assignments, variable references with array, structure and bit suffixes,
 * function block calls, and IF, CASE, FOR and WHILE statements. Each rule combines the shared
 * helpers Sequence, Or, MayBe, NotEmptyList and NotEmptyDelimeterList and returns a syntax-tree
 * node, or null when its input does not match. Values needed after a Sequence are either read from
 * its result array, where fixed-lexeme rules leave no entries, or captured into locals by the rule
 * lambdas. Several rules peek at the next lexeme by saving ItemAtBuf, calling GetLex and restoring
 * ItemAtBuf, and statements are wrapped in StatementDecorator with the region of their first
 * lexeme.
 */
namespace TranslatorST.Parser
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using AlvaVio.Library.LanguageService;
	using TranslatorST.Auxiliary;
	using TranslatorST.Expression;
	using TranslatorST.FunctionBlocks;
	using TranslatorST.NameSpace;
	using TranslatorST.Scanner.Lexeme;
	using TranslatorST.Statement;
	using TranslatorST.Var;
	using TranslatorST.Variables;

	public partial class BaseParser
	{
		/// <summary>
		/// Parses the body of a program or function block up to endLexeme. If the next lexeme
		/// already is endLexeme, the body is empty and the shared EmptyStatement.Empty is returned
		/// without consuming anything; otherwise the body is either a statement list terminated by
		/// endLexeme or a sequential function chart.
		/// </summary>
		protected internal Statement Function_block_body(FixedLexeme endLexeme)
		{
			// Saving and restoring ItemAtBuf around GetLex makes this a peek: CurLex is inspected
			// but the buffer position is left at the start of the body.
			int itemAtBuf = this.ItemAtBuf;
			this.GetLex();
			bool notEnd = this.CurLex.Lexeme != endLexeme;
			this.ItemAtBuf = itemAtBuf;
			if (notEnd)
			{
				return this.Or<Statement>(new Func<Statement>[]
				{
					delegate
					{
						return this.Statement_list(new FixedLexeme[]
						{
							endLexeme
						});
					},
					new Func<Statement>(this.Sequential_function_chart)
				});
			}
			return TranslatorST.Statement.EmptyStatement.Empty;
		}

		protected internal Statement Program_body()
		{
			// The body ends at the EndProgram lexeme, which Program_declaration then matches as
			// its next rule.
			return this.Function_block_body(FixedLexeme.EndProgram);
		}

		/// <summary>
		/// Parses a whole program declaration: the Program lexeme, a name, optional variable
		/// sections, the body and EndProgram. The name, sections and body are captured by the rule
		/// lambdas instead of being read from the result array; when every rule matches, the
		/// program is created through ProgramFactory with the current parser state and isLocal, and
		/// the declared variables are distributed into its collections.
		/// </summary>
		protected internal Program Program_declaration(bool isLocal = false)
		{
			string name = null;
			Statement body = null;
			List<IVar> vars = null;
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(FixedLexeme.Program),
				this.CreateRule(delegate
				{
					name = this.IsName();
					return name;
				}, TranslatorST.Errors.ST.Common.Declaration.Program, LanguageService.GetString("ST.For.ProgramName"), FixedLexeme.Program.GetFixedWordInComas()),
				this.CreateRule(delegate
				{
					return this.MayBe(delegate
					{
						vars = this.Program_var_decl();
						return vars;
					});
				}),
				this.CreateRule(delegate
				{
					body = this.Program_body();
					return body;
				}, TranslatorST.Errors.ST.Common.Declaration.Program, LanguageService.GetString("ST.For.ProgramBlockBody"), null),
				this.CreateRule(FixedLexeme.EndProgram, TranslatorST.Errors.ST.Common.Declaration.Program, FixedLexeme.EndProgram.GetFixedWordInComas(), LanguageService.GetString("ST.After.ProgramBlockBody"))
			});
			// A null result means some rule of the sequence did not match, so no program is
			// created.
			if (res == null)
			{
				return null;
			}
			Program program = ProgramFactory.CreateProgram(name, body, this.ParserState, isLocal);
			// vars stays null when the optional declaration part is absent, leaving the program's
			// variable collections as ProgramFactory created them.
			if (vars != null)
			{
				foreach (IVar var in vars)
				{
					// Variables are sorted by access kind. Input, output and in-out variables go
					// both into their keyed collection and into Params, so Params keeps them in
					// declaration order across the three kinds; local, temporary and external ones
					// are only keyed by name. Any other access value throws
					// ArgumentOutOfRangeException.
					switch (var.Access)
					{
					case AccessEnum.Input:
						program.InputParams.Add(var.Name, var);
						program.Params.Add(var);
						break;
					case AccessEnum.Output:
						program.OutputParams.Add(var.Name, var);
						program.Params.Add(var);
						break;
					case AccessEnum.InputOutput:
						program.InputOutputParams.Add(var.Name, var);
						program.Params.Add(var);
						break;
					case AccessEnum.Local:
						program.LocalVars.Add(var.Name, var);
						break;
					case AccessEnum.Temp:
						program.TempVars.Add(var.Name, var);
						break;
					case AccessEnum.External:
						program.ExternalVars.Add(var.Name, var);
						break;
					default:
						throw new ArgumentOutOfRangeException();
					}
				}
			}
			return program;
		}

		/// <summary>
		/// Parses one or more variable declaration sections of a program, each of one of the listed
		/// kinds, and merges them into one list.
		/// </summary>
		public List<IVar> Program_var_decl()
		{
			List<List<IVar>> sections = this.NotEmptyList<List<IVar>>(delegate
			{
				return this.Or<List<IVar>>(new Func<List<IVar>>[]
				{
					new Func<List<IVar>>(this.Io_var_declarations),
					new Func<List<IVar>>(this.Other_var_declarations),
					new Func<List<IVar>>(this.Located_var_declarations),
					new Func<List<IVar>>(this.Program_access_decls)
				});
			});
			if (sections == null)
			{
				return null;
			}
			// Sections are folded with Enumerable.Union starting from an empty list, so order is
			// kept and a variable equal, under IVar's default equality, to one already seen is
			// dropped: sections [a, b] and [b, c] give [a, b, c].
			return sections.Aggregate(new List<IVar>(), (IEnumerable<IVar> n, List<IVar> r) => n.Union(r)).ToList<IVar>();
		}

		protected internal List<IVar> Program_access_decls()
		{
			return null;
		}

		/// <summary>
		/// Parses one or more statements separated by semicolons, stopping at any of endLexemes,
		/// which callers match afterwards. A list of one yields that statement unwrapped; two or
		/// more yield a StatementList in source order.
		/// </summary>
		protected internal Statement Statement_list(params FixedLexeme[] endLexemes)
		{
			List<Statement> list = this.NotEmptyDelimeterList<Statement>(TranslatorST.Errors.ST.For.Statement, new Func<Statement>(this.Statement), false, endLexemes, FixedLexeme.Semi);
			if (list == null)
			{
				return null;
			}
			if (list.Count != 1)
			{
				return new StatementList(list);
			}
			return list[0];
		}

		/// <summary>
		/// Parses the statements of a case element, where every statement must be followed by its
		/// own semicolon, unlike Statement_list where the semicolon only separates. The semicolon
		/// rule adds no entry, so each Sequence result holds the statement at index 0.
		/// </summary>
		protected internal Statement Case_element_statement()
		{
			List<object[]> list = this.NotEmptyList<object[]>(delegate
			{
				return this.Sequence(new BaseParser.Rule[]
				{
					this.CreateRule(new Func<object>(this.Statement)),
					this.CreateRule(FixedLexeme.Semi)
				});
			});
			if (list == null)
			{
				return null;
			}
			List<Statement> statements = list.ConvertAll<Statement>((object[] objects) => (Statement)objects[0]);
			// One statement is returned unwrapped and several as a StatementList, as in
			// Statement_list.
			if (statements.Count != 1)
			{
				return new StatementList(statements);
			}
			return statements[0];
		}

		/// <summary>
		/// Parses a single statement of any kind and wraps it in a StatementDecorator carrying the
		/// region of the statement's first lexeme and the parser state.
		/// </summary>
		protected virtual Statement Statement()
		{
			// Peek: the first lexeme is read only to record its region, then the buffer position
			// is restored so the alternatives start from that lexeme.
			int itemAtBuf = this.ItemAtBuf;
			this.GetLex();
			Region curLexRegion = this.CurLexRegion;
			this.ItemAtBuf = itemAtBuf;
			// The empty statement is listed first; assignment comes before subprogram control, and
			// both an assignment target and a function block call begin with a name.
			Statement statement = this.Or<Statement>(new Func<Statement>[]
			{
				new Func<Statement>(this.EmptyStatement),
				new Func<Statement>(this.Assigment_statement),
				new Func<Statement>(this.Iterator_statement),
				new Func<Statement>(this.Selector_statement),
				new Func<Statement>(this.Subprogram_control_statement)
			});
			if (statement != null)
			{
				return new StatementDecorator
				{
					Region = curLexRegion,
					Statement = statement,
					ParserState = this.ParserState
				};
			}
			return null;
		}

		/// <summary>
		/// Parses one or more targets, each a variable followed by the assignment operator, and
		/// then one expression. For targets a and b before expression e, res[0] is the list [a, b]
		/// and res[1] is e, and CreateMultiAssigment combines them.
		/// </summary>
		protected internal Statement Assigment_statement()
		{
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(delegate
				{
					return this.NotEmptyList<IVariable>(delegate
					{
						object[] targetRes = this.Sequence(new BaseParser.Rule[]
						{
							this.CreateRule(new Func<object>(this.Assigment_variable)),
							this.CreateRule(FixedLexeme.AssignmentOperator)
						});
						// A failed variable-and-operator pair yields null, which ends the list of
						// targets.
						return (IVariable)((targetRes != null) ? targetRes[0] : null);
					});
				}),
				this.CreateRule(new Func<object>(this.Expression), LanguageService.GetString("ST.Common.Statement.Assigment"), TranslatorST.Errors.ST.For.Expression, FixedLexeme.AssignmentOperator.GetFixedWordInComas())
			});
			if (res != null)
			{
				return Assigment.CreateMultiAssigment((List<IVariable>)res[0], (IExpression)res[1]);
			}
			return null;
		}

		protected internal IVariable Assigment_variable()
		{
			return this.Variable();
		}

		/// <summary>
		/// Direct variables are offered before symbolic ones.
		/// </summary>
		protected internal IVariable Variable()
		{
			return this.Or<IVariable>(new Func<IVariable>[]
			{
				new Func<IVariable>(this.Direct_variable),
				new Func<IVariable>(this.Symbolic_variable)
			});
		}

		/// <summary>
		/// Consumes one lexeme and accepts it only if the scanner produced a DirectVariable; its
		/// ToString text becomes a single-part PouName, so later stages handle it like a named
		/// variable.
		/// </summary>
		protected internal IVariable Direct_variable()
		{
			this.GetLex();
			DirectVariable directVariable;
			if ((directVariable = (this.CurLex.Lexeme as DirectVariable)) != null)
			{
				return new PouAsVariable(new PouName(new List<string>
				{
					directVariable.ToString()
				}, this.ParserState));
			}
			return null;
		}

		protected internal IVariable Symbolic_variable()
		{
			return this.Multi_element_variable();
		}

		/// <summary>
		/// Parses a dot-separated name of one or more identifiers, each part becoming one list
		/// element, so a, b and c joined by dots give the list [a, b, c].
		/// </summary>
		protected internal PouName PouName()
		{
			List<string> list = this.NotEmptyDelimeterList<string>(new Func<string>(this.IsName), new FixedLexeme[]
			{
				FixedLexeme.Dot
			});
			if (list != null)
			{
				return new PouName(list, this.ParserState);
			}
			return null;
		}

		/// <summary>
		/// Builds a variable reference in three stages: the dotted name, then any run of array and
		/// structure suffixes from Middle, then at most one bit suffix from Postfix. The Sequence
		/// result is ignored; the closures update variable, and since Middle and Postfix return
		/// their input when nothing follows, variable stays non-null. For x[i].y.3, the name is x,
		/// Middle adds the index and then field y, stops at 3 because a field needs a name, and
		/// Postfix wraps the result as bit 3.
		/// </summary>
		protected internal IVariable Multi_element_variable()
		{
			PouName pouName = this.PouName();
			if (pouName == null)
			{
				return null;
			}
			IVariable variable = new PouAsVariable(pouName);
			this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(delegate
				{
					variable = this.Middle(variable);
					return variable;
				}),
				this.CreateRule(delegate
				{
					variable = this.Postfix(variable);
					return variable;
				})
			});
			return variable;
		}

		/// <summary>
		/// Repeatedly wraps the variable in an array index or a structure field access, whichever
		/// matches next, until neither does, and returns the last successful wrapping. The lambdas
		/// read variable when Or invokes them, so each step wraps the previous result. A null input
		/// returns null.
		/// </summary>
		protected internal IVariable Middle(IVariable variable)
		{
			IVariable result = null;
			while (variable != null)
			{
				result = variable;
				variable = this.Or<IVariable>(new Func<IVariable>[]
				{
					delegate
					{
						return this.Array_variable(variable);
					},
					delegate
					{
						return this.Structure_variable(variable);
					}
				});
			}
			return result;
		}

		/// <summary>
		/// Applies at most one bit suffix; if none matches, the original variable is returned
		/// unchanged.
		/// </summary>
		internal IVariable Postfix(IVariable variable)
		{
			IVariable result = variable;
			variable = this.Or<IVariable>(new Func<IVariable>[]
			{
				delegate
				{
					return this.Bit_variable(variable);
				}
			});
			if (variable == null)
			{
				return result;
			}
			return variable;
		}

		/// <summary>
		/// Parses a bracketed, comma-separated list of index expressions ending at the closing
		/// bracket and wraps variable with them, so indices i and j give an ArrayVariable holding
		/// two expressions.
		/// </summary>
		protected internal ArrayVariable Array_variable(IVariable variable)
		{
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(FixedLexeme.OpenSquareBrackets),
				this.CreateRule(delegate
				{
					return this.NotEmptyDelimeterList<IExpression>(TranslatorST.Errors.ST.For.Expression, new Func<IExpression>(this.Expression), false, FixedLexeme.CloseSquareBrackets, FixedLexeme.Comma);
				}, LanguageService.GetString("ST.Common.ArrayVariable"), LanguageService.GetString("ST.For.UnsignedInteger"), FixedLexeme.OpenSquareBrackets.GetFixedWordInComas()),
				this.CreateRule(FixedLexeme.CloseSquareBrackets)
			});
			if (res != null)
			{
				return new ArrayVariable(variable, (List<IExpression>)res[0]);
			}
			return null;
		}

		/// <summary>
		/// Parses a dot and a field name and wraps symbolicVar as an access to that field.
		/// </summary>
		protected internal MultiElementVar Structure_variable(IVariable symbolicVar)
		{
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(FixedLexeme.Dot),
				this.CreateRule(new Func<object>(this.IsName))
			});
			if (res != null)
			{
				return new MultiElementVar(symbolicVar, (string)res[0]);
			}
			return null;
		}

		/// <summary>
		/// Parses a dot and an unsigned integer and wraps the variable as an access to that bit.
		/// The unboxing cast to long requires the Value from Unsigned_integer to hold a boxed long;
		/// another boxed type throws InvalidCastException.
		/// </summary>
		protected internal BitVariable Bit_variable(IVariable variable)
		{
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(FixedLexeme.Dot),
				this.CreateRule(new Func<object>(this.Unsigned_integer))
			});
			if (res != null)
			{
				return new BitVariable(variable, (long)((Value)res[0]).Obj);
			}
			return null;
		}

		/// <summary>
		/// The Return lexeme yields the shared ReturnStatement.Return instance; anything else is
		/// tried as a function block call.
		/// </summary>
		protected internal Statement Subprogram_control_statement()
		{
			return this.Or<Statement>(new Func<Statement>[]
			{
				delegate
				{
					this.GetLex();
					if (this.CurLex.Lexeme != FixedLexeme.Return)
					{
						return null;
					}
					return ReturnStatement.Return;
				},
				new Func<Statement>(this.Fb_invokation)
			});
		}

		/// <summary>
		/// The three call forms are empty parentheses, a list of parameter assignments and a list
		/// of positional expressions; all three begin with the same dotted name from Fb_name.
		/// </summary>
		protected internal Statement Fb_invokation()
		{
			return this.Or<Statement>(new Func<Statement>[]
			{
				new Func<Statement>(this.Empty_fb_invokation),
				new Func<Statement>(this.Formal_fb_invokation),
				new Func<Statement>(this.Informal_fb_invokation)
			});
		}

		/// <summary>
		/// A name followed directly by empty parentheses becomes a FormalFBInvokation with an empty
		/// parameter list, so it is represented like a formal call.
		/// </summary>
		protected internal Statement Empty_fb_invokation()
		{
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(new Func<object>(this.Fb_name)),
				this.CreateRule(FixedLexeme.OpenParenthesis),
				this.CreateRule(FixedLexeme.CloseParenthesis)
			});
			if (res != null)
			{
				return new FormalFBInvokation(new PouAsFBVar((PouName)res[0]), new List<IParameter>());
			}
			return null;
		}

		/// <summary>
		/// Named form: comma-separated parameter assignments inside the parentheses; the name is
		/// also captured into pouName by its lambda.
		/// </summary>
		protected internal Statement Formal_fb_invokation()
		{
			PouName pouName = null;
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(delegate
				{
					pouName = this.Fb_name();
					return pouName;
				}),
				this.CreateRule(FixedLexeme.OpenParenthesis),
				this.CreateRule(delegate
				{
					return this.NotEmptyDelimeterList<IParameter>(new Func<IParameter>(this.Param_assigment), new FixedLexeme[]
					{
						FixedLexeme.Comma
					});
				}),
				this.CreateRule(FixedLexeme.CloseParenthesis)
			});
			if (res != null)
			{
				// res[0] is the name and res[1] the parameter list, because the parentheses
				// add no entries to the Sequence result.
				return new FormalFBInvokation(new PouAsFBVar(pouName), (List<IParameter>)res[1]);
			}
			return null;
		}

		/// <summary>
		/// Positional form: the arguments are plain expressions in call order, found at res[1]
		/// after the name, and wrapped in InformalFBInvocation.
		/// </summary>
		protected internal Statement Informal_fb_invokation()
		{
			PouName pouName = null;
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(delegate
				{
					pouName = this.Fb_name();
					return pouName;
				}),
				this.CreateRule(FixedLexeme.OpenParenthesis),
				this.CreateRule(delegate
				{
					return this.NotEmptyDelimeterList<IExpression>(new Func<IExpression>(this.Expression), new FixedLexeme[]
					{
						FixedLexeme.Comma
					});
				}),
				this.CreateRule(FixedLexeme.CloseParenthesis)
			});
			if (res != null)
			{
				return new InformalFBInvocation(new PouAsFBVar(pouName), (List<IExpression>)res[1]);
			}
			return null;
		}

		protected internal PouName Fb_name()
		{
			return this.PouName();
		}

		/// <summary>
		/// A parameter is either a name assigned an input expression or an expression sent to an
		/// output variable through the Set lexeme.
		/// </summary>
		protected internal IParameter Param_assigment()
		{
			return this.Or<IParameter>(new Func<IParameter>[]
			{
				new Func<IParameter>(this.Param_assigment_input),
				new Func<IParameter>(this.Param_assigment_output)
			});
		}

		/// <summary>
		/// For a parameter name n assigned expression e, res holds [n, e], since the assignment
		/// operator adds no entry.
		/// </summary>
		protected internal InputParameter Param_assigment_input()
		{
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(new Func<object>(this.IsName)),
				this.CreateRule(FixedLexeme.AssignmentOperator),
				this.CreateRule(new Func<object>(this.Expression))
			});
			if (res != null)
			{
				return new InputParameter((string)res[0], (IExpression)res[1]);
			}
			return null;
		}

		/// <summary>
		/// Parses an expression, the Set lexeme and a target variable. Both parts are captured by
		/// the lambdas and passed with the parser state to OutputParameter; the last rule carries
		/// the output-parameter texts used when no variable follows Set.
		/// </summary>
		protected internal OutputParameter Param_assigment_output()
		{
			IExpression expression = null;
			IVariable variable = null;
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(delegate
				{
					expression = this.Expression();
					return expression;
				}),
				this.CreateRule(FixedLexeme.Set),
				this.CreateRule(delegate
				{
					variable = this.Variable();
					return variable;
				}, LanguageService.GetString("ST.Other.OutputParameter"), LanguageService.GetString("ST.For.Variable"), FixedLexeme.Set.GetFixedWordInComas())
			});
			if (res != null)
			{
				return new OutputParameter(expression, variable, this._parserState);
			}
			return null;
		}

		protected internal Statement Selector_statement()
		{
			return this.Or<Statement>(new Func<Statement>[]
			{
				new Func<Statement>(this.If_statement),
				new Func<Statement>(this.Case_statment)
			});
		}

		/// <summary>
		/// Parses an IF statement: the If branch, any number of Elsif branches, an optional Else
		/// part ending at EndIf, and EndIf. res[0] to res[2] are the If branch, the Elsif list and
		/// the Else statements, because the keyword rules add no entries.
		/// </summary>
		protected internal IfStatemnet If_statement()
		{
			string statementName = LanguageService.GetString("ST.Common.Statement.If");
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(new Func<object>(this.IfThen)),
				this.CreateRule(delegate
				{
					return this.MayBe(delegate
					{
						return this.NotEmptyList<Statement>(new Func<Statement>(this.ElseIf));
					});
				}),
				this.CreateRule(delegate
				{
					return this.MayBe(delegate
					{
						// The Else lexeme adds no entry, so elseRes[0] is the statement list; a
						// null elseRes means there is no Else part.
						object[] elseRes = this.Sequence(new BaseParser.Rule[]
						{
							this.CreateRule(FixedLexeme.Else),
							this.CreateRule(delegate
							{
								return this.Statement_list(new FixedLexeme[]
								{
									FixedLexeme.EndIf
								});
							}, statementName, TranslatorST.Errors.ST.For.Statement, FixedLexeme.Else.GetFixedWordInComas())
						});
						if (elseRes == null)
						{
							return null;
						}
						return elseRes[0];
					});
				}),
				this.CreateRule(FixedLexeme.EndIf, statementName, FixedLexeme.EndIf.GetFixedWordInComas(), null)
			});
			if (res != null)
			{
				return new IfStatemnet((Statement)res[0], (List<Statement>)res[1], (Statement)res[2]);
			}
			return null;
		}

		private Statement IfThen()
		{
			return this.IfThenElseIf<IfStatemnet.IfThenStatement>(FixedLexeme.If);
		}

		private Statement ElseIf()
		{
			return this.IfThenElseIf<IfStatemnet.ElseIfStatement>(FixedLexeme.Elsif);
		}

		/// <summary>
		/// Shared routine for the If branch and each Elsif branch: ifLexeme, a condition, Then and
		/// a statement list. TIfThen picks the node type, created through the new() constraint, and
		/// the branch is wrapped in a StatementDecorator whose region is read just before the
		/// condition is parsed.
		/// </summary>
		private Statement IfThenElseIf<TIfThen>(FixedLexeme ifLexeme) where TIfThen : IfStatemnet.IfThenStatement, new()
		{
			Region curLexRegion = null;
			IExpression boolExpression = null;
			Statement statement = null;
			string statementName = LanguageService.GetString("ST.Common.Statement.If");
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(ifLexeme),
				this.CreateRule(delegate
				{
					curLexRegion = this.CurLexRegion;
					boolExpression = this.Expression();
					return boolExpression;
				}, statementName, TranslatorST.Errors.ST.For.BoolExpression, ifLexeme.GetFixedWordInComas()),
				this.CreateRule(FixedLexeme.Then, statementName, FixedLexeme.Then.GetFixedWordInComas(), LanguageService.GetString("ST.After.BoolExpression")),
				this.CreateRule(delegate
				{
					// Stopping at Elsif, Else or EndIf leaves the next branch keyword for
					// If_statement to match.
					statement = this.Statement_list(new FixedLexeme[]
					{
						FixedLexeme.Elsif,
						FixedLexeme.Else,
						FixedLexeme.EndIf
					});
					return statement;
				}, statementName, TranslatorST.Errors.ST.For.Statement, FixedLexeme.Then.GetFixedWordInComas())
			});
			if (res != null)
			{
				return new StatementDecorator
				{
					Region = curLexRegion,
					Statement = new TIfThen
					{
						Expression = boolExpression,
						Then = statement
					},
					ParserState = this.ParserState
				};
			}
			return null;
		}

		/// <summary>
		/// Parses a CASE statement: Case, a selector expression, Of, one or more case elements, an
		/// optional Else part ending at EndCase, and EndCase. While the elements are parsed, the
		/// selector sits on ParserState.LeftSideExpressionContextStack.
		/// </summary>
		protected internal CaseStatement Case_statment()
		{
			string statementName = LanguageService.GetString("ST.Common.Statement.CASE");
			bool addLeftSideExpressionContextStack = false;
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(FixedLexeme.Case),
				this.CreateRule(delegate
				{
					IExpression expression = this.Expression();
					if (expression != null)
					{
						// The flag records that a push happened, so the pop below runs only in
						// that case and never removes an entry this call did not add.
						addLeftSideExpressionContextStack = true;
						this.ParserState.LeftSideExpressionContextStack.Push(expression);
					}
					return expression;
				}, statementName, TranslatorST.Errors.ST.For.Expression, FixedLexeme.Case.GetFixedWordInComas()),
				this.CreateRule(FixedLexeme.Of, statementName, FixedLexeme.Of.GetFixedWordInComas(), LanguageService.GetString("ST.After.Expression")),
				this.CreateRule(delegate
				{
					return this.NotEmptyList<Statement>(new Func<Statement>(this.Case_element));
				}, statementName, LanguageService.GetString("ST.For.CaseElementList"), null),
				this.CreateRule(delegate
				{
					return this.MayBe(delegate
					{
						object[] elseRes = this.Sequence(new BaseParser.Rule[]
						{
							this.CreateRule(FixedLexeme.Else),
							this.CreateRule(delegate
							{
								return this.Statement_list(new FixedLexeme[]
								{
									FixedLexeme.EndCase
								});
							}, statementName, TranslatorST.Errors.ST.For.Statement, FixedLexeme.Else.GetFixedWordInComas())
						});
						if (elseRes == null)
						{
							return null;
						}
						return elseRes[0];
					});
				}),
				this.CreateRule(FixedLexeme.EndCase, statementName, FixedLexeme.EndCase.GetFixedWordInComas(), null)
			});
			// The pop runs after the whole sequence whether it matched or not, so the pushed
			// selector never stays on the stack for the statements that follow.
			if (addLeftSideExpressionContextStack)
			{
				this.ParserState.LeftSideExpressionContextStack.Pop();
			}
			if (res != null)
			{
				// res[0] is the selector, res[1] the list of elements and res[2] the Else
				// statements; the keyword rules add no entries.
				return new CaseStatement((IExpression)res[0], (List<Statement>)res[1], (Statement)res[2]);
			}
			return null;
		}

		/// <summary>
		/// Parses one case element: a case list, Colon and semicolon-terminated statements. The
		/// region of the case list's first lexeme is peeked before parsing, and the CaseElement is
		/// wrapped in a StatementDecorator with it.
		/// </summary>
		protected internal Statement Case_element()
		{
			Region curLexRegion = null;
			List<object> caseList = null;
			Statement statement = null;
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(delegate
				{
					int itemAtBuf = this.ItemAtBuf;
					this.GetLex();
					curLexRegion = this.CurLexRegion;
					this.ItemAtBuf = itemAtBuf;
					caseList = this.Case_list();
					return caseList;
				}),
				this.CreateRule(FixedLexeme.Colon),
				this.CreateRule(delegate
				{
					statement = this.Case_element_statement();
					return statement;
				}, LanguageService.GetString("ST.Other.CaseElement"), TranslatorST.Errors.ST.For.Statement, FixedLexeme.Colon.GetFixedWordInComas())
			});
			if (res != null)
			{
				return new StatementDecorator
				{
					Region = curLexRegion,
					Statement = new CaseStatement.CaseElement(caseList, statement),
					ParserState = this.ParserState
				};
			}
			return null;
		}

		/// <summary>Разбор case_list. Синтаксис: case_list_element {, case_list_element}, где элемент - subrange | constant | enumerated_value</summary>
		protected internal List<object> Case_list()
		{
			// Each comma-separated element is a subrange, a constant or an enumerated value,
			// offered in that order; the list holds the parsed objects in source order.
			return this.NotEmptyDelimeterList<object>(() => this.Or<object>(this.Subrange, this.Constant, this.Enumerated_value), FixedLexeme.Comma);
		}

		/// <summary>Разбор by_iteration_clause. Синтаксис: BY expression</summary>
		protected internal IExpression By_iteration_clause()
		{
			// Returns the step expression after By, or null when the sequence does not match;
			// res?[0] avoids indexing a null result.
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(FixedLexeme.By),
				this.CreateRule(new Func<object>(this.Expression), LanguageService.GetString("ST.Common.Statement.For"), TranslatorST.Errors.ST.For.Expression, FixedLexeme.By.GetFixedWordInComas())
			});
			return (IExpression)res?[0];
		}

		/// <summary>
		/// Exit, For, While and Repeat are the iteration alternatives.
		/// </summary>
		protected internal Statement Iterator_statement()
		{
			return this.Or<Statement>(new Func<Statement>[]
			{
				new Func<Statement>(this.Exit_statement),
				new Func<Statement>(this.For_statement),
				new Func<Statement>(this.While_statement),
				new Func<Statement>(this.Repeat_statement)
			});
		}

		/// <summary>
		/// Parses For, a control variable assignment, To, the end expression, an optional By
		/// clause, Do, a body ending at EndFor, and EndFor. The keywords are matched inside lambdas
		/// by reading one lexeme and comparing it, and every part is captured into locals, so the
		/// result array is not read; byExp stays null when By is absent.
		/// </summary>
		protected internal ForStatement For_statement()
		{
			string forStatement = LanguageService.GetString("ST.Common.Statement.For");
			Statement assigment = null;
			Statement body = null;
			IExpression toExp = null;
			IExpression byExp = null;
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(delegate
				{
					this.GetLex();
					if (this.CurLex.Lexeme != FixedLexeme.For)
					{
						return null;
					}
					return FixedLexeme.For;
				}),
				this.CreateRule(delegate
				{
					assigment = this.Assigment_statement();
					return assigment;
				}, forStatement, LanguageService.GetString("ST.For.ControlVarAssigment"), FixedLexeme.For.GetFixedWordInComas()),
				this.CreateRule(delegate
				{
					this.GetLex();
					if (this.CurLex.Lexeme != FixedLexeme.To)
					{
						return null;
					}
					return FixedLexeme.To;
				}, forStatement, FixedLexeme.To.GetFixedWordInComas(), null),
				this.CreateRule(delegate
				{
					toExp = this.Expression();
					return toExp;
				}, forStatement, TranslatorST.Errors.ST.For.Expression, FixedLexeme.To.GetFixedWordInComas()),
				this.CreateRule(delegate
				{
					return this.MayBe(delegate
					{
						byExp = this.By_iteration_clause();
						return byExp;
					});
				}),
				this.CreateRule(delegate
				{
					this.GetLex();
					if (this.CurLex.Lexeme != FixedLexeme.Do)
					{
						return null;
					}
					return FixedLexeme.Do;
				}, forStatement, FixedLexeme.Do.GetFixedWordInComas(), null),
				this.CreateRule(delegate
				{
					body = this.Statement_list(new FixedLexeme[]
					{
						FixedLexeme.EndFor
					});
					return body;
				}, forStatement, TranslatorST.Errors.ST.For.Statement, FixedLexeme.Do.GetFixedWordInComas()),
				this.CreateRule(delegate
				{
					this.GetLex();
					if (this.CurLex.Lexeme != FixedLexeme.EndFor)
					{
						return null;
					}
					return FixedLexeme.EndFor;
				}, forStatement, FixedLexeme.EndFor.GetFixedWordInComas(), LanguageService.GetString("ST.After.Statement"))
			});
			if (res != null)
			{
				return new ForStatement((Assigment)assigment, toExp, byExp, body);
			}
			return null;
		}

		/// <summary>
		/// Parses While, a condition, Do, a body ending at EndWhile, and EndWhile. Only the
		/// condition and body add entries, so res[0] is the condition and res[1] the body.
		/// </summary>
		protected internal WhileStatement While_statement()
		{
			string statementName = LanguageService.GetString("ST.Common.Statement.While");
			object[] res = this.Sequence(new BaseParser.Rule[]
			{
				this.CreateRule(FixedLexeme.While),
				this.CreateRule(new Func<object>(this.Expression), statementName, TranslatorST.Errors.ST.For.BoolExpression, FixedLexeme.While.GetFixedWordInComas()),
				this.CreateRule(FixedLexeme.Do, statementName, FixedLexeme.Do.GetFixedWordInComas(), LanguageService.GetString("ST.After.BoolExpression")),
				this.CreateRule(delegate
				{
					return this.Statement_list(new FixedLexeme[]
					{
						FixedLexeme.EndWhile
					});
				}, statementName, TranslatorST.Errors.ST.For.Statement, FixedLexeme.Do.GetFixedWordInComas()),
				this.CreateRule(FixedLexeme.EndWhile, statementName, FixedLexeme.EndWhile.GetFixedWordInComas(), null)
			});
			if (res != null)
			{
				return new WhileStatement((IExpression)res[0], (Statement)res[1]);
			}
			return null;
		}
	}
}
