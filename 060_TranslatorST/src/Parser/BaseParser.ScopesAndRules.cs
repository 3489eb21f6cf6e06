/*
 * Extends the parser state with lookups for variables, types, actions and program units across
 * nested scopes and namespaces, and defines the rule objects that parser steps are checked
 * against. Variables are read from the top readable scope and written to the top writable scope.
 * GetPou gathers every candidate for a name from the current scope, elementary types, standard
 * blocks and functions, declared types and used namespaces, then chooses by the preferred type.
 * PushCurrentResolvingElement sets the declaration name that AddNameProxy records, and
 * PopCurrentResolvingElement clears it. Rules are cached per checked object and message, and
 * CheckRule either appends a result, returns false, or throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.Specification;
using TranslatorST.Errors;
using TranslatorST.FunctionBlocks;
using TranslatorST.Properties;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Var;

namespace TranslatorST.Parser
{
	public partial class BaseParser
	{
		public partial class ParserStateClass
		{
			#region Методы обрабатывающие области видимости для синтаксического анализатора
			public IVar GetCurReadVar(string name)
			{
				// Only the innermost readable scope is searched, so a name declared only in an
				// outer scope gives null here.
				if (!ReadableScopes.Peek().ContainsKey(name))
					return null;
				return ReadableScopes.Peek()[name];
			}

			protected internal void AddCurWriteVar(string name, IVar var)
			{
				// The duplicate check covers only the innermost writable scope, so a name may
				// repeat one from an outer writable scope.
				if (WritableScopes.Peek().ContainsKey(name))
					throw new SemanticErrorMessage(null, null, "ST.SemanticError.VarAlreadyDefined", new[] { name });
				WritableScopes.Peek().Add(name, var);
			}

			protected internal bool UpdateableVar(string name)
			{
				// Unlike AddCurWriteVar, this searches every writable scope on the stack, so a
				// name from any enclosing level counts.
				return WritableScopes.Any(writableVars=> writableVars.ContainsKey(name));
			}
			#endregion

			//Добавление имени у типа при объявлении типов
			public TypeBuilder CreateTypeName(string name, ISpecInit specInit)
			{
				if (DefiniteTypeNames.ContainsKey(name))
					throw new SemanticErrorMessage(TranslatorST.Errors.ST.Common.Declaration.Type, null, "ST.SemanticError.TypeAlreadyDefined", new[] { name });
				// The builder keeps a reference to this state and is registered before it is
				// returned, so a second declaration of the name fails even while the first builder
				// is still being filled.
				var typeName = new TypeBuilder { Name = name, SpecInit = specInit, ParserState = this };
				DefiniteTypeNames.Add(name, typeName);
				return typeName;
			}

			#region Методы обработки пространств имен

			public void ExtendParser(ParserInternalForm parser)
			{
				GlobalNamespace.ExtendParser(parser);
			}
			public void PushCurrentResolvingElement(string name, string decalaration)
			{

				CurrentDeclarationName = name;
				// For example, declaration "FUNCTION" and name "F1" give "FUNCTION F1".
				CurrentDeclarationStr = decalaration + " " + name;

				// Resolver may be null, in which case only the declaration fields change.
				Resolver?.PushCurrentResolvingElement(new ProtectedResolver.ResolvedElement(CurrentNamespace.ID, name));
			}
			public void PopCurrentResolvingElement()
			{
				CurrentDeclarationName = null;
				CurrentDeclarationStr = null;
				Resolver?.PopCurrentResolvingElement();
			}
			#endregion

			#region Методы добавления поименованных сущностей

			public void AddAction(SFC.Action action)
			{
				if (Actions.ContainsKey(action.Name))
					throw new SemanticErrorMessage(null, null, "ST.SemanticError.ActionAlreadyDefined", new[] { action.Name });
				Actions.Add(action.Name, action);
			}
			#endregion

			#region Методы получения именованных сущностей

			public SFC.Action GetAction(string name)
			{
				SFC.Action action;
				// ReSharper disable once SuspiciousTypeConversion.Global
				Actions.TryGetValue(name, out action);
				return action;
			}
			#endregion

			//Добавляет ссылку на именованную сущность для корректного разрешения путей при наличии циклических ссылок. Сработает только, если это было объявлено в остальной части кода
			internal void AddNameProxy(string nameProxy)
			{
				// Names that the standard library already defines as functions are never recorded
				// as proxies.
				if (StandardLibrary != null && StandardLibrary.DefiniteFunctions.ContainsKey(nameProxy))
					return;
				// The second value is null when no declaration has been pushed.
				NameProxies.Add(new KeyValuePair<string, string>(nameProxy, CurrentDeclarationName));
			}

			public object GetPou<TPreferable>(string name) where TPreferable : class
			{
				//Порядок: Текущие читаемые переменные, стандартные имена, стандартные типы - главное пространство имен- using- там в любом случае будут находиться типы, которые определили.
				//Всевозможные объекты (объекты из using-ных пространств имен, из глобального пространства имен и стандартные типы)
				List<object> visibleNames = new List<object>();
				object visibleName = GetCurReadVar(name);
				if (visibleName != null)
				{
					// A readable variable is returned at once when IVar is preferred; otherwise it
					// is only one candidate among the later sources.
					if (typeof (TPreferable) == typeof (IVar))
						return visibleName;
					visibleNames.Add(visibleName);
				}

				ElementaryType type = ElementaryType.GetITypeByName(name);
				if (type != null)
				{
					visibleName = type;
					if(typeof(TPreferable) == typeof(IType))
						return visibleName;
					visibleNames.Add(visibleName);
				}

				if (StandartFB.StandartFBs.ContainsKey(name))
				{
					visibleName = StandartFB.StandartFBs[name];
					// Standard function blocks, like elementary and declared types, return at once
					// when IType is preferred.
					if (typeof (TPreferable) == typeof (IType))
						return visibleName;
					visibleNames.Add(visibleName);
				}
				if(StandartFunction.StandardFunctions.ContainsKey(name))
				{
					visibleName = StandartFunction.StandardFunctions[name];
					if (typeof(TPreferable) == typeof(IFunction))
						return visibleName;
					visibleNames.Add(visibleName);
				}
				if (DefiniteTypeNames.ContainsKey(name))
				{
					visibleName = DefiniteTypeNames[name];
					if (typeof(TPreferable) == typeof(IType))
						return visibleName;
					visibleNames.Add(visibleName);
				}
				if (DefiniteTypes.ContainsKey(name))
				{
					visibleName = DefiniteTypes[name];
					if (typeof(TPreferable) == typeof(IType))
						return visibleName;
					visibleNames.Add(visibleName);
				}
				// Only the first used namespace that knows the name contributes, so the order of
				// UseNameSpace calls decides which one wins.
				foreach (var myUsing in UsingNameSpaces)
				{
					visibleName = myUsing.GetPou<TPreferable>(name, false);
					if (visibleName != null)
					{
						visibleNames.Add(visibleName);
						break;
					}
				}
				//Если имеются объекты предпочтительного типа, то мы их и выбираем (может быть только один)
				var preferableNames = visibleNames.OfType<TPreferable>().ToList();
				if (preferableNames.Count > 1)
					throw new SemanticErrorMessage(null, null, "ST.LinkingError.AmbigityPOU", new[] {name});
				if (preferableNames.Count == 1)
					return preferableNames[0];
				if (visibleNames.Count > 1)
					throw new SemanticErrorMessage(null, null, "ST.LinkingError.AmbigityPOU", new[] { name });
				// Gives null when nothing matched, or the one non-preferred candidate.
				return visibleNames.FirstOrDefault();
			}


			public void UseNameSpace(NameSpace.NameSpace nameSpace)
			{
				// Keeps each namespace once, in first-use order.
				if(!UsingNameSpaces.Contains(nameSpace))
					UsingNameSpaces.Add(nameSpace);
			}
			#region Методы работы с глобальным ПРостранством имен

			public object Translate(CodeGenerator.CodeGenerator codeGenerator = null)
			{
				// Without an argument, the generator comes from the translation settings.
				codeGenerator = codeGenerator ??Settings.GetTranslationSettings.CreateCodeGenerator();
				// Declarations of this state are translated before the global namespace, and the
				// object is generated only after both.
				codeGenerator.Translate(new ParserInternalForm { Declarations = Declarations });
				GlobalNamespace.Translate(new[]
					{
						Resources.ParserStateClass_Translate_Библиотеки,
						Resources.ParserStateClass_Translate_Объекты,
						Resources.ParserStateClass_Translate_Система
					});
				return codeGenerator.GenerateObject();
			}

			#endregion

			#region Для образца
			/// <summary>
			/// These properties read CurrentNamespace on every access, so they follow changes of
			/// the current namespace.
			/// </summary>
			public IgnoreKeyCaseDictionary<FunctionBlock> DefiniteFunctionBlocks => CurrentNamespace.DefiniteFunctionBlocks;


			public IgnoreKeyCaseDictionary<DataType> DefiniteTypes => CurrentNamespace.DefiniteTypes;
			public IgnoreKeyCaseDictionary<TranslatorST.Var.Var> GlobalVars => CurrentNamespace.GlobalVars;
			public IgnoreKeyCaseDictionary<Program> DefinitePrograms => CurrentNamespace.DefinitePrograms;
			public IgnoreKeyCaseDictionary<Function> DefiniteFunctions => CurrentNamespace.DefiniteFunctions;
			#endregion
		}
		public class InnerError
		{
			public string ErrorMessage
			{
				get; set;
			}
		}

		#region Поведения (правила)
		/// <summary>
		/// Sentinel that lets a rule function report success with no value, distinct from null,
		/// which means failure; the private constructor leaves Null as its only instance.
		/// </summary>
		private class SaveNull
		{
			private SaveNull()
			{

			}
			public static readonly SaveNull Null = new SaveNull();
		}
		public abstract class Rule
		{
			/// <summary>
			/// Static cache shared by every parser, keyed first by the checked object and then by
			/// the error message.
			/// </summary>
			private static readonly Dictionary<object, Dictionary<string, Rule>> Rules = new Dictionary<object, Dictionary<string, Rule>>();

			public static TRule CreareRule<TRule>(object checkingRule, string errorMessage) where TRule : Rule, new()
			{
				// A null message is stored under the empty-string key, because dictionary keys
				// cannot be null.
				string key = errorMessage ?? string.Empty;
				if (!Rules.ContainsKey(checkingRule))
					Rules.Add(checkingRule, new Dictionary<string, Rule>());
				if (!Rules[checkingRule].ContainsKey(key))
					Rules[checkingRule].Add(key, new TRule {ErrorMessage = errorMessage, CheckingRule = checkingRule});
				// The cast requires the cached entry to have been created with the same TRule.
				return (TRule)Rules[checkingRule][key];
			}

			public string ErrorMessage
			{
				get;
				set;
			}

			public abstract bool CheckRule(List<object> objects);
			
			protected bool SendError()
			{
				// With a message set, failure throws SyntaxErrorMessage; without one it returns
				// false, and the failure passes back as a plain result.
				if (ErrorMessage != null)
					throw new SyntaxErrorMessage(ErrorMessage);
				return false;
			}
			protected abstract object CheckingRule
			{
				get;
				set;
			}

			protected Rule()
			{
			}
		}

		protected class SyntaxRule : Rule
		{
			public Func<object> Func
			{
				get;
				set;
			}
			public override bool CheckRule(List<object> objects)
			{
				// A SaveNull result appends null and succeeds, a null result fails through
				// SendError, and any other value is appended.
				var obj = Func();
				if (obj == SaveNull.Null)
				{
					objects.Add(null);
					return true;
				}
				if (obj == null)
					return SendError();
				objects.Add(obj);
				return true;
			}
			protected override object CheckingRule
			{
				get { return Func; }
				// The cast means CreareRule must be given a Func<object> for this rule type.
				set { Func = (Func<object>) value; }
			}
		}
		protected class TerminatedLexemeRule : Rule
		{
			private readonly Func<CompositeLex> _getLex;
			public TerminatedLexemeRule(Func<CompositeLex> getLex)
			{
				_getLex = getLex;
			}
			public FixedLexeme TerminatedLexeme
			{
				get;
				set;
			}
			public override bool CheckRule(List<object> objects)
			{
				// The lexeme is fetched on every check, so the rule sees whatever lexeme the
				// supplied function currently yields.
				var lex = _getLex().Lexeme;
				// A lexeme that is not a FixedLexeme casts to null. Nothing is appended to
				// objects, whether the check matches or not.
				return lex as FixedLexeme == TerminatedLexeme || SendError();
			}

			protected override object CheckingRule
			{
				get { return TerminatedLexeme; }
				set { TerminatedLexeme = (FixedLexeme) value; }
			}
		}
		#endregion
	}
}
