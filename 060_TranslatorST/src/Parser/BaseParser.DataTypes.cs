/*
 * Recursive-descent rules for data type declarations, type specifications, initial values,
 * constants and expression operand lists, built on the parser's Sequence, Or, MayBe and list
 * combinators. Most rules return a node on success and null on failure, so a caller can fall
 * through to another alternative. Values captured by closures inside a Sequence are read only
 * after the whole Sequence has succeeded. Data_type_declaration drives Type_declaration and
 * All_type_spec_init into Common_specification, which branches into the subrange, enumerated,
 * simple, array and structure rules. Initial values flow from Init_value through
 * Array_initial_elements and Array_initial_element down to Constant and IsSimpleConstant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlvaVio.Library.LanguageService;
using TranslatorST.Errors;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.NameSpace;
using TranslatorST.Expression;
using TranslatorST.DataTypes;
using static TranslatorST.DataTypes.SubrangeType;
using TranslatorST.DataTypes.Specification;
using Specification = TranslatorST.DataTypes.Specification;
using Declaration = TranslatorST.Auxiliary.IDeclarationDecorator;

namespace TranslatorST.Parser
{
	public partial class BaseParser
	{
		/// <summary>
		/// Accepts any POU name through Derived_type_name, so this rule does not check that the
		/// name really is an enumerated type.
		/// </summary>
		protected internal IType Enumerated_type_name()
		{
			return this.Derived_type_name();
		}

		/// <summary>
		/// Same rule as Enumerated_type_name: any POU name is accepted and wrapped as a PouAsType.
		/// </summary>
		protected internal IType Array_type_name()
		{
			return this.Derived_type_name();
		}

		/// <summary>
		/// Same rule as Enumerated_type_name, so the structure, array and enumerated name rules
		/// cannot tell these names apart.
		/// </summary>
		protected internal IType Structure_type_name()
		{
			return this.Derived_type_name();
		}

		/// <summary>
		/// Tries a simple name, then a subrange name, then an enumerated name, and yields the first
		/// that matches.
		/// </summary>
		protected internal IType Single_type_name()
		{
			return this.Or(
				this.Simple_type_name,
				this.Subrange_type_name,
				this.Enumerated_type_name);
		}

		/// <summary>
		/// Wraps a parsed POU name as a type reference. It returns null if no POU name is present.
		/// </summary>
		protected internal IType Derived_type_name()
		{
			PouName pn = this.PouName();
			if (pn != null)
				return new PouAsType(pn);
			else
				return null;
		}

		/// <summary>
		/// Parses TYPE, a list of declarations and EndType. The list is built inside the middle
		/// rule's closure, and the Sequence result is used only to test for success.
		/// </summary>
		protected internal Auxiliary.DeclarationList Data_type_declaration()
		{
			List<Declaration> declarations = null;
			Object aggregatedResult = this.Sequence(
				this.CreateRule(FixedLexeme.TYPE),
				this.CreateRule(() =>
				{
					// The closure returns null when no declaration is found. The extra CreateRule
					// arguments below give the texts for an error about a missing declaration
					// after the TYPE word.
					List<object> declarations_or_pouDeclarations = this.Semicoloned_type_declaration();
					if (declarations_or_pouDeclarations == null)
						return null;

					declarations = new List<Declaration>();
					foreach (object declaration_or_pouDeclaration in declarations_or_pouDeclarations)
					{
						// An entry is either a single declaration or a list of declarations. Lists
						// are flattened, so the DeclarationList is always one flat list.
						Declaration declaration = declaration_or_pouDeclaration as Declaration;
						if (declaration != null)
						{
							declarations.Add(declaration);
						}
						else
						{
							declarations.AddRange((List<Declaration>)declaration_or_pouDeclaration);
						}
					}
					return declarations;
				}, TranslatorST.Errors.ST.Common.Declaration.Type, TranslatorST.Errors.ST.Common.Type, FixedLexeme.TYPE.GetFixedWordInComas()),
				this.CreateRule(FixedLexeme.EndType));

			if (aggregatedResult != null)
				return new Auxiliary.DeclarationList(declarations);
			else
				return null;
		}

		/// <summary>Разбор списка объявлений типов, каждое завершается ';'.</summary>
		protected internal List<object> Semicoloned_type_declaration()
		{
			// Each item is a wrapped Type_declaration followed by ';'. The ?[0] keeps only the
			// declaration and gives null when the pair does not match, which ends the list.
			return this.NotEmptyList<object>(() => this.Sequence(
				this.CreateRule(() => this.WrapDeclaration<Auxiliary.TypeDeclarationDecorator>(this.Type_declaration)),
				this.CreateRule(FixedLexeme.Semi))?[0]);
		}

		/// <summary>
		/// Parses "name : specification". The closures keep the name and the spec-init so that the
		/// type name can be registered through ParserState once all three steps match.
		/// </summary>
		protected internal IDeclaration Type_declaration()
		{
			string name = null;
			ISpecInit specInit = null;
			object aggregatedResult = this.Sequence(
				this.CreateRule(() =>
				{
					name = this.IsName();
					return name;
				}),
				this.CreateRule(FixedLexeme.Colon, TranslatorST.Errors.ST.Common.Declaration.Type, FixedLexeme.Colon.GetFixedWordInComas(), LanguageService.GetString("ST.Common.AfterTypeName")),
				this.CreateRule(() =>
				{
					specInit = this.All_type_spec_init();
					if (specInit == null)
						return null;

					// The name is returned only because this step needs a non-null result to count
					// as matched. The spec-init itself is kept in specInit.
					return name;
				}));
			if (aggregatedResult != null)
				return ParserState.CreateTypeName(name, specInit);
			else
				return null;
		}

		/// <summary>
		/// A STRUCT block is tried before the common specifications.
		/// </summary>
		protected internal ISpecInit All_type_spec_init()
		{
			return this.Or(
				this.Structure_declaration,
				this.Common_spec_init);
		}

		/// <summary>
		/// Parses one of the given specifications, optionally followed by ":= initial value".
		/// Fixed-lexeme steps take no slot in the result array, so slot 0 holds the specification
		/// and slot 1 holds the optional initializer.
		/// </summary>
		protected internal ISpecInit Spec_init(params Func<Specification.ISpecification>[] specs)
		{
			object aggregatedResult = this.Sequence(
				this.CreateRule(() => this.Or(specs)),
				this.CreateRule(() =>
						this.MayBe(() => this.Sequence(
							this.CreateRule(FixedLexeme.AssignmentOperator),
							this.CreateRule(this.Init_value, null, LanguageService.GetString("ST.For.Value"), FixedLexeme.AssignmentOperator.GetFixedWordInComas()))))
			);

			if (aggregatedResult != null)
			{
				// Slot 1 is null when no ":=" part was found. Otherwise it is the inner Sequence's
				// array, whose slot 0 is the Init_value result.
				return new Specification.SpecInit(
					(Specification.ISpecification)(((object[])aggregatedResult)[0]),
					((object[])aggregatedResult)[1] == null ? null : (Value)((object[])((object[])aggregatedResult)[1])[0]);
			}
			else return null;
		}

		/// <summary>
		/// An elementary type name is tried before a simple type name.
		/// </summary>
		protected internal Specification.SimpleSpecification Simple_specification()
		{
			IType type = this.Or(this.Elementary_type_name, this.Simple_type_name);

			if (type != null)
			{
				return new TranslatorST.DataTypes.Specification.SimpleSpecification(type);
			}
			else
				return null;
		}

		/// <summary>
		/// Takes either an integer type with a parenthesized range, for example an integer type
		/// name followed by "(0..9)", or a named subrange type. The raw result is passed on as it
		/// is: an object array in the first case, an IType in the second.
		/// </summary>
		protected internal Specification.SubrangeSpecification Subrange_specification()
		{
			object _subrange = this.Or<object>(
				() => this.Sequence(
					this.CreateRule(this.Integer_type_name),
					this.CreateRule(FixedLexeme.OpenParenthesis),
					this.CreateRule(this.Subrange, LanguageService.GetString("ST.Common.Declaration.SubrangeSpecification"), TranslatorST.Errors.ST.Common.Subrange, FixedLexeme.OpenParenthesis.GetFixedWordInComas()),
					this.CreateRule(FixedLexeme.CloseParenthesis, LanguageService.GetString("ST.Common.Declaration.SubrangeSpecification"), FixedLexeme.CloseParenthesis.GetFixedWordInComas(), TranslatorST.Errors.ST.Common.Subrange)
					),
				this.Subrange_type_name);
			if (_subrange != null)
				return new TranslatorST.DataTypes.Specification.SubrangeSpecification(_subrange);
			else
				return null;
		}

		/// <summary>
		/// Builds a Constant that carries the type the value is expected to have. A POU name is
		/// tried before the literal parsers, so a bound or a length may name a declared constant as
		/// well as give a literal.
		/// </summary>
		private Constant Constant(IType expectedType, params Func<Value>[] constantFuncs)
		{
			IExpression exp = this.Or<IExpression>(
				() =>
				{
					PouName pn = this.PouName();
					if (pn != null)
						return new PouAsVar(pn);
					else
						return null;
				},
				() => this.Or(constantFuncs)
			);

			if (exp != null)
				return new Constant()
				{
					ExpectedType = expectedType,
					Expression = exp,
					ParserState = ParserState
				};
			else return null;
		}

		/// <summary>
		/// Parses "begin..end", where each bound is a signed integer literal or a name. In "0..9",
		/// begin holds 0 and end holds 9, and both expect ANY_INT.
		/// </summary>
		protected internal Subrange Subrange()
		{
			Constant begin = null;
			Constant end = null;
			Object aggregatedResult = this.Sequence(
				this.CreateRule(() => begin = this.Constant(ElementaryType.ANY_INT, Signed_integer)),
				this.CreateRule(FixedLexeme.DoubleDot),
				this.CreateRule(() => end = this.Constant(ElementaryType.ANY_INT, Signed_integer), TranslatorST.Errors.ST.Common.Subrange, LanguageService.GetString("ST.For.SignedInteger"), "'" + FixedLexeme.DoubleDot + "'")
				);
			if (aggregatedResult != null)
			{
				return new DataTypes.SubrangeType.Subrange()
				{
					BeginCnst = begin,
					EndCnst = end
				};
			}
			else return null;
		}

		/// <summary>
		/// The Gear lexeme gives a Subrange with no begin or end constant set.
		/// </summary>
		protected internal Subrange Dynamic_subrange()
		{
			Object aggregatedResult = this.Sequence(
				this.CreateRule(FixedLexeme.Gear)
				);
			if (aggregatedResult != null)
			{
				return new DataTypes.SubrangeType.Subrange();
			}
			else return null;
		}

		/// <summary>
		/// Takes either a parenthesized, comma-separated list of names, such as "(RED, GREEN)", or
		/// the name of an existing enumerated type.
		/// </summary>
		protected internal Specification.EnumeratedSpecification Enumerated_specification()
		{
			Object _enum = this.Or<object>(
				() => this.Sequence(
					this.CreateRule(FixedLexeme.OpenParenthesis),
					this.CreateRule(() => this.NotEmptyDelimeterList(LanguageService.GetString("ST.For.EnumeratedValue"), () => IsName(), false, FixedLexeme.CloseParenthesis, FixedLexeme.Comma), LanguageService.GetString("ST.Common.Declaration.EnumeratedTypeSpecification"), LanguageService.GetString("ST.For.EnumeratedValue")),
					this.CreateRule(FixedLexeme.CloseParenthesis)
					),
				this.Enumerated_type_name);

			if (_enum != null)
			{
                return new Specification.EnumeratedSpecification(_enum);
			}
			else
				return null;
		}

		/// <summary>
		/// Parses the "Type#Field" form. Both the type and the field are kept in closures and
		/// combined into one Value.
		/// </summary>
		protected internal Value Formal_enumerated_value()
		{
			IType enumeratedType = null;
			string field = null;
			Object aggregatedResult = this.Sequence(
				this.CreateRule(() =>
				{
					enumeratedType = this.Enumerated_type_name();
					if (enumeratedType == null)
						return null;

					return enumeratedType;
				}),
				this.CreateRule(FixedLexeme.Sharp),
				this.CreateRule(() =>
				{
					field = this.IsName();
					if (field == null)
						return null;

					return field;
				}, LanguageService.GetString("ST.Common.FormalEnumeratedValue"), LanguageService.GetString("ST.For.EnumeratedValue"), FixedLexeme.Sharp.GetFixedWordInComas()));
			if (aggregatedResult != null)
				return new Value(enumeratedType, field);
			else
				return null;
		}

		/// <summary>
		/// Parses an enumerated value with an optional "Type#" prefix.
		/// </summary>
		protected internal Value Enumerated_value()
		{
			Object aggregatedResult = this.Sequence(
				this.CreateRule(() =>
				{
					return MayBe(() =>
							this.Sequence(
								this.CreateRule(Enumerated_type_name),
								this.CreateRule(FixedLexeme.Sharp)));
				}),
				this.CreateRule(() => this.IsName()));
			// The two function steps always give two slots. Slot 0 is null when the prefix is
			// absent, and the value then gets an InformalEnumeratedType.
			if (aggregatedResult != null && ((object[])aggregatedResult).Length == 2)
			{
				object[] full = ((object[])aggregatedResult)[0] as object[];
				if (full == null)
					return new Value(new InformalEnumeratedType(ParserState), ((object[])aggregatedResult)[1]);
				return new Value((IType)full[0], ((object[])aggregatedResult)[1]);
			}
			else
				return null;
		}

		/// <summary>
		/// Takes either a named array type or "ARRAY [ranges] OF type". Each range may be a fixed
		/// Subrange or the bound-free Dynamic_subrange, and the ranges are separated by commas.
		/// </summary>
		protected internal Specification.ISpecification Array_specification()
		{
			object _array =
				this.Or<object>(
					this.Array_type_name,
					() => this.Sequence(
						this.CreateRule(FixedLexeme.Array),
						this.CreateRule(FixedLexeme.OpenSquareBrackets, LanguageService.GetString("ST.Common.Declaration.ArraySpecification"), FixedLexeme.OpenSquareBrackets.GetFixedWordInComas(), FixedLexeme.Array.GetFixedWordInComas()),
						this.CreateRule(() => this.NotEmptyDelimeterList(LanguageService.GetString("ST.For.Subrange"),
							() => this.Or(Dynamic_subrange, Subrange), false, FixedLexeme.CloseSquareBrackets, FixedLexeme.Comma), LanguageService.GetString("ST.Common.Declaration.ArraySpecification"), LanguageService.GetString("ST.For.Subrange")),
						this.CreateRule(FixedLexeme.CloseSquareBrackets),
						this.CreateRule(FixedLexeme.Of, LanguageService.GetString("ST.Common.Declaration.ArraySpecification"), FixedLexeme.Of.GetFixedWordInComas(), FixedLexeme.CloseSquareBrackets.GetFixedWordInComas()),
						this.CreateRule(this.Non_generic_type_name, LanguageService.GetString("ST.Common.Declaration.ArraySpecification"), LanguageService.GetString("ST.For.NonGenericTypeName"), FixedLexeme.Of.GetFixedWordInComas())
				));
			if (_array != null)
			{
				return new DataTypes.Specification.ArraySpecification(_array);
			}
			else
				return null;
		}

		/// <summary>
		/// Parses "[ ... ]" into a Value with a null type whose object is the flattened list of
		/// element values.
		/// </summary>
		protected internal Value Array_initialization()
		{
			List<Value> arrayInitialElements = null;
			Object aggregatedResult = this.Sequence(
				this.CreateRule(FixedLexeme.OpenSquareBrackets),
				this.CreateRule(() =>
				{
					List<object> array_initial_elements = this.NotEmptyDelimeterList(LanguageService.GetString("ST.For.Value"), Array_initial_elements,
													 false, FixedLexeme.CloseSquareBrackets, FixedLexeme.Comma);
					if (array_initial_elements == null)
						return null;
					arrayInitialElements = new List<Value>();
					foreach (object initial_elements in array_initial_elements)
					{
						// Repeated groups arrive as List<Value> and are spliced in, so "[1, 2(7)]"
						// yields 1, 7, 7.
						Value vlu = initial_elements as Value;
						if (vlu != null)
							arrayInitialElements.Add(vlu);
						else
							arrayInitialElements.AddRange((List<Value>)initial_elements);
					} return arrayInitialElements;
				}),
				this.CreateRule(FixedLexeme.CloseSquareBrackets));

			if (aggregatedResult != null)
				return new Value(null, arrayInitialElements);
			else
				return null;
		}

		/// <summary>
		/// Takes either "count(element)" or a bare element. A bare element is returned as its
		/// Value. A repeated group becomes a list holding the element count times: "3(5)" gives 5,
		/// 5, 5, and a count of 0 gives an empty list.
		/// </summary>
		protected internal object Array_initial_elements()
		{
			object _initial =
				this.Or<object>(
					() => this.Sequence(
									this.CreateRule(Unsigned_integer),
									this.CreateRule(FixedLexeme.OpenParenthesis),
									this.CreateRule(() => this.MayBe(this.Array_initial_element)),
									this.CreateRule(FixedLexeme.CloseParenthesis, LanguageService.GetString("ST.Other.ArrayInitialElements"), FixedLexeme.CloseParenthesis.GetFixedWordInComas())
								),
					this.Array_initial_element);

			if (_initial == null)
				return null;

			List<Value> res = new List<Value>();

			if (_initial is Value)
				return _initial;

			object[] initial = (object[])_initial;
			// The count comes from Unsigned_integer, which only returns non-negative values stored
			// as long, so the cast holds.
			long repeat = (long)((Value)initial[0]).Obj;

			for (int i = 0; i < repeat; i++)
			{
				res.Add((Value)initial[1]);
			}
			return res;
		}

		/// <summary>
		/// Alternatives in order: nested array, structure initializer, constant, enumerated value.
		/// </summary>
		protected internal Value Array_initial_element()
		{
			return this.Or(
				this.Array_initialization,
				this.Structure_initialization,
				this.Constant,
				this.Enumerated_value);
		}

		/// <summary>
		/// Reads comma-separated initial elements.
		/// </summary>
		protected Value Init_value()
		{
			List<object> init_values = this.NotEmptyDelimeterList(
				this.Array_initial_elements,
				FixedLexeme.Comma);

			if (init_values == null)
				return null;
			List<Value> values = new List<Value>();
			// Each item is checked on its own, so a list may mix bare values with repeated groups,
			// which are flattened: ":= 1, 2(0)" gives the three values 1, 0, 0.
			foreach (object val in init_values)
			{
				if (val is Value)
					values.Add((Value)val);
				else
					values.AddRange((List<Value>)val);
			}
			// A single value is returned bare instead of inside a list. Multiple values become a
			// Value with a null type that holds the list.
			if (values.Count == 1)
			{
				return values[0];
			}
			else
				return new Value(null, values);
		}

		/// <summary>
		/// Only one alternative is given, so this simply wraps a structure type name as a
		/// SimpleSpecification.
		/// </summary>
		protected internal Specification.ISpecification Structure_specification()
		{
			IType type =
				this.Or(
					this.Structure_type_name);
			if (type != null)
				return new DataTypes.Specification.SimpleSpecification(type);
			else
				return null;
		}

		/// <summary>
		/// Parses STRUCT, element declarations and EndStruct. The elements are kept in the closure
		/// for the result.
		/// </summary>
		protected internal Specification.StructureDeclaration Structure_declaration()
		{
			List<Specification.StructureElementDeclaration> structureElementDeclarations = null;
			Object aggregatedResult = this.Sequence(
				this.CreateRule(FixedLexeme.Struct),
				this.CreateRule(() =>
				{
					structureElementDeclarations = this.Semicoloned_structure_element_declaration();
					return structureElementDeclarations;
				}, LanguageService.GetString("ST.Common.Declaration.StructureDeclaration"), LanguageService.GetString("ST.For.StructureElementDeclaration")),
				this.CreateRule(FixedLexeme.EndStruct));
			if (aggregatedResult != null)
				return new Specification.StructureDeclaration(structureElementDeclarations);
			else
				return null;
		}

		/// <summary>Разбор списка элементов структуры, каждый завершается ';'.</summary>
		protected internal List<Specification.StructureElementDeclaration> Semicoloned_structure_element_declaration()
		{
			// Each element is a declaration followed by ';'. The ?[0] drops the semicolon and
			// gives null when the pair fails, which ends the list.
			return this.NotEmptyList(() => (Specification.StructureElementDeclaration)this.Sequence(
				this.CreateRule(this.Structure_element_declaration),
				this.CreateRule(FixedLexeme.Semi))?[0]);
		}

		/// <summary>
		/// Parses "field : spec-init". The colon takes no slot, so slot 1 holds the spec-init.
		/// </summary>
		protected internal Specification.StructureElementDeclaration Structure_element_declaration()
		{
			object[] aggregatedResult = this.Sequence(
				this.CreateRule(this.IsName),
				this.CreateRule(FixedLexeme.Colon),
				this.CreateRule(this.Common_spec_init));
			if (aggregatedResult != null)
				return new Specification.StructureElementDeclaration()
				{
					FieldName = (string)aggregatedResult[0],
					Type = (ISpecInit)aggregatedResult[1]
				};
			else
				return null;
		}

		/// <summary>
		/// Parses "(a := 1, b := 2)" into a Value whose object is a dictionary from field name to
		/// initial value. If a field name is repeated, ToDictionary throws an ArgumentException.
		/// </summary>
		protected internal Value Structure_initialization()
		{
			List<Specification.StructureElementInit> structureElementInits = null;
			object aggregatedResult = this.Sequence(
				this.CreateRule(FixedLexeme.OpenParenthesis),
				this.CreateRule(() =>
				{
					structureElementInits = this.NotEmptyDelimeterList<Specification.StructureElementInit>(LanguageService.GetString("ST.For.StructureElementDeclaration"), this.Structure_element_initialization,
						false, FixedLexeme.CloseParenthesis, FixedLexeme.Comma);
					return structureElementInits;
				}),
				this.CreateRule(FixedLexeme.CloseParenthesis));

			if (aggregatedResult == null)
				return null;
			// If the list closure produced null while the Sequence still matched, an empty
			// dictionary is used instead.
			if (structureElementInits != null)
				return new Value(null, structureElementInits.ToDictionary(elementInit => elementInit.FieldName, elementInit => elementInit.FieldInit));
			else return new Value(null, new Dictionary<string, Value>());
		}

		/// <summary>
		/// Parses "field := element". The assignment operator takes no slot, so slot 1 is the
		/// element's Value.
		/// </summary>
		protected internal Specification.StructureElementInit Structure_element_initialization()
		{
			object[] aggregatedResult = this.Sequence(
				this.CreateRule(() => this.IsName()),
				this.CreateRule(FixedLexeme.AssignmentOperator, LanguageService.GetString("ST.Common.Declaration.StructureElementInitialization"), FixedLexeme.AssignmentOperator.GetFixedWordInComas(), LanguageService.GetString("ST.After.Name")),
				this.CreateRule(this.Array_initial_element, LanguageService.GetString("ST.Common.Declaration.StructureElementInitialization"), LanguageService.GetString("ST.For.Value"), FixedLexeme.AssignmentOperator.GetFixedWordInComas()));
			if (aggregatedResult != null)
				return new Specification.StructureElementInit()
				{
					FieldName = (string)aggregatedResult[0],
					FieldInit = (Value)aggregatedResult[1]
				};
			else
				return null;
		}

		/// <summary>
		/// Reads a name and returns the predefined value stored under it in the static
		/// SystemConstants table. It returns null for unknown names.
		/// </summary>
		protected internal Value IsSystemConstants()
		{
			string name = this.IsName();
			if (name != null && BaseParser.SystemConstants.ContainsKey(name))
				return BaseParser.SystemConstants[name];
			else
				return null;
		}

		/// <summary>
		/// Parses STRING or WSTRING with an optional "[length]". The result is a TypeBuilder
		/// holding a StringSpecification.
		/// </summary>
		protected internal IType String_specification()
		{
			ElementaryType stringType = null;
			Constant lenght = null;
			object[] aggregatedResult = this.Sequence(
				this.CreateRule(() =>
				{
					// Only STRING and WSTRING start a string specification; any other type name
					// fails here, which lets the other alternatives try it.
					stringType = this.IsElementalType(FixedLexeme.String, FixedLexeme.Wstring);
					return stringType;
				}),
				this.CreateRule(() => this.MayBe(() =>
				this.Sequence(
						this.CreateRule(FixedLexeme.OpenSquareBrackets),
						this.CreateRule(() =>
						{
							// The length is an integer constant or the name of one.
							lenght = this.Constant(ElementaryType.ANY_INT, this.Unsigned_integer);
							// The closure may set lenght even if ']' is missing afterwards, and
							// the bracket part then fails as a whole.
							if (lenght == null)
								return null;

							return lenght;
						}, LanguageService.GetString("ST.Common.Declaration.StringSpecification"), LanguageService.GetString("ST.For.PositiveIntegerOrExpression"), FixedLexeme.OpenSquareBrackets.GetFixedWordInComas()),
						this.CreateRule(FixedLexeme.CloseSquareBrackets)
					)))
				);

			// Slot 1 is tested instead of lenght, so a length from a failed bracket part is not
			// used.
			if (aggregatedResult != null)
				return new TranslatorST.DataTypes.TypeBuilder()
				{
					SpecInit = new Specification.StringSpecification(stringType, aggregatedResult[1] != null ? lenght : null)
				};
			else
				return null;
		}

		/// <summary>
		/// Accepts any constant, including system constants, whose type derives from ANY_INT.
		/// </summary>
		protected internal Value Signed_integer()
		{
			Value constant = this.Constant();

			if (constant == null)
				return null;

			if (constant.Type.IsDerivedFrom(ElementaryType.ANY_INT))
				return constant;
			else
				return null;
		}

		/// <summary>
		/// Narrows Signed_integer to values stored as long that are zero or greater. For example, 0
		/// and 12 are accepted, while -3 is rejected.
		/// </summary>
		protected internal Value Unsigned_integer()
		{
			Value signed_int = this.Signed_integer();
			if (signed_int == null)
				return null;
			if (!(signed_int.Obj is long))
				return null;

			long number = (long)signed_int.Obj;
			if (number >= 0)
				return signed_int;
			else
				return null;
		}

		/// <summary>
		/// System constant names are tried before literal lexemes.
		/// </summary>
		protected internal Value Constant()
		{
			return this.Or(
				this.IsSystemConstants,
				this.IsSimpleConstant);
		}

		/// <summary>
		/// Reads an optional '+' or '-' and then a lexeme that is already a Value literal. Slot 0
		/// holds the sign, or null when there is none.
		/// </summary>
		protected internal Value IsSimpleConstant()
		{
			object[] aggregatedResult = this.Sequence(
				this.CreateRule(() =>
				{
					return this.MayBe(() => this.Or(FixedLexeme.Plus, FixedLexeme.Minus));
				}),
				this.CreateRule(() => GetLex().Lexeme as Value));
			if (aggregatedResult == null)
				return null;
			Value val = (Value)aggregatedResult[1];

			FixedLexeme sign = (FixedLexeme)aggregatedResult[0];
			if (sign == null)
			{
				return val;
			}
			// An integer "-5" is rebuilt as a new Value of the same type holding -5. A '+' returns
			// the literal unchanged.
			if (val.Type.IsDerivedFrom(ElementaryType.ANY_INT))
			{
				if (sign == FixedLexeme.Minus)
					return new Value(val.Type, -(long)val.Obj);
				else
					return val;
			}

			if (val.Type.IsDerivedFrom(ElementaryType.ANY_REAL))
			{
				if (sign == FixedLexeme.Minus)
					return new Value(val.Type, -(double)val.Obj);
				else
					return val;
			}

			// A sign in front of a literal that is neither integer nor real, such as a string,
			// raises a syntax error built from the sign and the current lexeme.
			throw new SyntaxErrorMessage("ST.SyntaxError.IllegalConstatnt", sign.ToString() + CurLex.Lexeme);
		}

		/// <summary>
		/// Accepts only constants whose type derives from ANY_STRING.
		/// </summary>
		protected internal Value Character_string()
		{
			Value cnst = this.Constant();
			if (cnst != null)
				if (cnst.Type.IsDerivedFrom(ElementaryType.ANY_STRING))
					return cnst;
				else return null;
			else
				return null;
		}

		protected Specification.ISpecInit Common_spec_init()
		{
			return this.Spec_init(Common_specification);
		}

		/// <summary>
		/// Order matters here. Subrange comes before Simple because an integer type name alone is
		/// also a simple specification, so trying Simple first could consume the type name and
		/// leave its parenthesized range unparsed.
		/// </summary>
		protected Specification.ISpecification Common_specification()
		{
			return this.Or<Specification.ISpecification>(
				this.Enumerated_specification,
				this.Subrange_specification,
				this.Simple_specification,
				this.Array_specification,
				this.Structure_specification);
		}

		/// <summary>
		/// The delegate fills the list. An empty list gives null, and a single item must be an
		/// expression, which is returned directly. Two or more items become an ExpressionPolizList.
		/// </summary>
		protected internal IExpression ExpressionListBuilderStartWith(
			BinaryExpressionDelegte expressionDelegte)
		{
			List<object> list = new List<object>();
			if (!expressionDelegte(list))
				return null;
			if (list.Count == 0)
				return null;
			if (list.Count == 1)
			{
				if (list[0] is IExpression)
					return (IExpression)list[0];
				throw new SyntaxErrorMessage("ST.SyntaxError.IllegalExpression", list[0].ToString());
			}
			return new ExpressionPolizList(list);
		}

		protected internal IExpression Expression()
		{
			return this.Or_expression();
		}

		/// <summary>
		/// Parses operands separated by any of the given operators, appending each operator after
		/// its right operand. If each operand call appends one item, "a + b - c" gives a, b, +, c,
		/// -.
		/// </summary>
		protected internal bool Generic_binary_expression(
			BinaryExpressionDelegte binaryExpression,
			System.Collections.IList list,
			params FixedLexeme[] ops)
		{
			if (!binaryExpression(list))
				return false;
			FixedLexeme op;
			while ((op = this.Or(ops)) != null)
			{
				// Once an operator has been read, a missing right operand is a hard syntax error,
				// not a failed alternative.
				if (!binaryExpression(list))
					throw new SyntaxErrorMessage("ST.SyntaxError.WaitingForAfter",
						LanguageService.GetString("ST.Common.Expression"), LanguageService.GetString("ST.Common.Expression"), "'" + op + "'");
				list.Add(op);
			}
			return true;
		}

		/// <summary>
		/// Collects operands separated by the given operators. One operand is returned as it is.
		/// More operands become a MultiOperator whose Op is always the first operator passed in,
		/// whichever operator actually separated them.
		/// </summary>
		protected internal IExpression BoolMultiExpressionBuilder(Func<IExpression> func, params FixedLexeme[] @operator)
		{
			List<IExpression> list = this.NotEmptyDelimeterList<IExpression>(func, @operator);

			if (list == null)
				return null;
			if (list.Count != 1)
			{
				return new MultiOperator()
				{
					ExpressionList = list,
					Op = @operator[0]
				};
			}
			else
				return list[0];
		}
	}
}
