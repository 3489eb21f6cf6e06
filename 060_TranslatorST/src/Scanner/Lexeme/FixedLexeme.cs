/*
 * Holds the scanner's fixed vocabulary of keywords, operators and punctuation. When the type is
 * first touched, the static constructor creates one shared FixedLexeme per text in FixedDic. The
 * named static properties return those shared instances. IsFixedLex maps a scanned word or
 * character to its instance, to the expression layer's TRUE and FALSE values, to the end-of-input
 * lexeme, or to null. Equality and hashing follow the stored word, so an instance also compares
 * equal to its own text as a string. The category arrays group the same texts for callers that
 * need to tell symbols, operators and construction keywords apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TranslatorST.Scanner.Lexeme
{
    /// <summary>
    /// Instances come only from the private constructor, called in the static initialisers, so each
    /// text in FixedDic has one object whose FixedWord never changes.
    /// </summary>
    [Serializable]
    public class FixedLexeme : ILexeme
    {
		/// <summary>
		/// Spellings are upper case and matched exactly. A constant gets a dictionary entry only if
		/// it appears in ar or is aliased below, so the ANY_ group, REF_TO, EN and ENO have no
		/// instance.
		/// </summary>
		public const string
			
			_True = "TRUE",
			_False = "FALSE",
			_Dot = ".",
			_Comma = ",",
			_Semi = ";",
			_Colon = ":",
			_Sharp = "#",
			_DoubleDot = "..",
			_OpenBrace = "{",
			_CloseBrace = "}",
			_OpenParenthesis = "(",
			_CloseParenthesis = ")",
			_OpenSquareBrackets = "[",
			_CloseSquareBrackets = "]",
			_AssignmentOperator = ":=",

	/*op*/			_Plus = "+",
			_Minus = "-",
			_Gear = "*",
			_Power = "**",
			_Slash = "/",
			_SlashDouble = "//",
			_Mod = "MOD",
			_Percent = "%",
			_EQ = "=",
			_NE = "<>",
			_GE = ">=",
			_LE = "<=",
			_GT = ">",
			_LT = "<",

			_Bool = "BOOL",
			_Byte = "BYTE",
			_Word = "WORD",
			_Dword = "DWORD",
			_Lword = "LWORD",

			_Sint = "SINT",
			_Int = "INT",
			_Dint = "DINT",
			_Lint = "LINT",
			_Usint = "USINT",
			_Uint = "UINT",
			_Udint = "UDINT",
			_Ulint = "ULINT",
			_Real = "REAL",
			_Lreal = "LREAL",
			_Date = "DATE",
			_TimeOfDay = "TIME_OF_DAY",
			_DateAndTime = "DATE_AND_TIME",
			_RefTo = "REF_TO",
			_Time = "TIME",
			_String = "STRING",
			_Wstring = "WSTRING",
			_Array = "ARRAY",
			_Of = "OF",
			_Any = "ANY",
			_AnyDerived = "ANY_DERIVED",
			_AnyElementary = "ANY_ELEMENTARY",
			_AnyMagnitude = "ANY_MAGNITUDE",
			_AnyNum = "ANY_NUM",
			_AnyReal = "ANY_REAL",
			_AnyInt = "ANY_INT",
			_AnyBit = "ANY_BIT",
			_AnyString = "ANY_STRING",
			_AnyDate = "ANY_DATE",

	/*boolean oper*/	_And = "AND",
			_Ampersand = "&",
			_Or = "OR",
			_Xor = "XOR",

			_Action = "ACTION",
			_EndAction = "END_ACTION",
			_At = "AT",


			_Case = "CASE",
			_EndCase = "END_CASE",

			_Configuration = "CONFIGURATION",
			_EndConfiguration = "END_CONFIGURATION",
			_Const = "CONST",
			_En = "EN",
			_Eno = "ENO",
			_Exit = "EXIT",
			_FEdge = "F_EDGE",
			_REdge = "R_EDGE",
			
			_For = "FOR",
			_To = "TO",
			_By = "BY",
			_Do = "DO",
			_EndFor = "END_FOR",

			_Function = "FUNCTION",
			_EndFunction = "END_FUNCTION",
			_FunctionBlock = "FUNCTION_BLOCK",
			_EndFunctionBlock = "END_FUNCTION_BLOCK",
			_AlarmBlock = "ALARM_BLOCK",
			_EndAlarmBlock = "END_ALARM_BLOCK",
			_ScaleBlock = "SCALE_BLOCK",
			_EndScaleBlock = "END_SCALE_BLOCK",
			_ClassBlock = "CLASS",
			_EndClassBlock = "END_CLASS",

			_If = "IF",
			_Then = "THEN",
			_Elsif = "ELSIF",
			_Else = "ELSE",
			_EndIf = "END_IF",
			_InitialStep = "INITIAL_STEP",
			_EndStep = "END_STEP",
			_Program = "PROGRAM",
			_With = "WITH",
			_EndProgram = "END_PROGRAM",
			_ReadOnly = "READ_ONLY",
			_ReadWrite = "READ_WRITE",

			_Repeat = "REPEAT",
			_Until = "UNTIL",
			_EndRepeat = "END_REPEAT",
			_Resource = "RESOURCE",
			_EndResource = "END_RESOURCE",

			_Retain = "RETAIN",
			_NonRetain = "NON_RETAIN",
			_Return = "RETURN",

			_Step = "STEP",
			_Struct = "STRUCT",

			_EndStruct = "END_STRUCT",
			_Task = "TASK",

			_Transition = "TRANSITION",
			_From = "FROM",
			_EndTransition = "END_TRANSITION",
			_TYPE = "TYPE",
			_EndType = "END_TYPE",
			

			_Var = "VAR",
			_EndVar = "END_VAR",
			_VarInput = "VAR_INPUT",
			_VarOutput = "VAR_OUTPUT",
			_VarInOut = "VAR_IN_OUT",
			_VarTemp = "VAR_TEMP",
			_VarExternal = "VAR_EXTERNAL",
			_VarAccess = "VAR_ACCESS",
			_VarConfig = "VAR_CONFIG",
			_VarGlobal = "VAR_GLOBAL",

			_While = "WHILE",
			_EndWhile = "END_WHILE",

			_Constant = "CONSTANT",
			_Set = "=>",
			_Not = "NOT",
			_TOD = "TOD",
			_DT = "DT",
			_Pointer = "POINTER",
			_Caret = "^",
			_Adr = "ADR",
			_Using = "USING",
			_External = "EXTERNAL";

		/// <summary>
		/// The text this lexeme stands for. ToString, Equals and GetHashCode all use it, and for an
		/// alias entry it holds the long form, not the key.
		/// </summary>
		internal readonly string FixedWord;
		/// <summary>
		/// Created by a field initializer, so it exists before the static constructor body runs. It
		/// is not in FixedDic, so only the char overload of IsFixedLex returns it.
		/// </summary>
		internal static readonly FixedLexeme EOFLex = new FixedLexeme("EOF");

		/// <summary>
		/// Built with the default comparer, so lookups are ordinal and case-sensitive: "END_IF"
		/// finds an entry and "end_if" does not. Several keys can map to the same instance.
		/// </summary>
		public static readonly Dictionary<string, FixedLexeme> FixedDic = new Dictionary<string, FixedLexeme>();

		/// <summary>
		/// Grouping lists filled by the static constructor. A text may sit in more than one list:
		/// TYPE and the VAR keywords are in both DeclarationConstructions and ServiceConstructions,
		/// and OF is in DeclarationConstructions and AlgoritmConstructions.
		/// </summary>
		public static string[] Symbols,
			Operands,
			DeclarationConstructions,
			AlgoritmConstructions,
			ServiceConstructions;

		/// <summary>
		/// Runs once, before the first access to any static member. The alias steps at the end must
		/// follow the loop because they index entries it adds; a missing key there would throw and
		/// leave the whole type unusable.
		/// </summary>
		static FixedLexeme()
		{

			// Master list of texts that get their own instance. TRUE and FALSE are included even
			// though IsFixedLex answers them with expression values before reaching the
			// dictionary.
			var ar = new string[]{
				_True, _False, _Dot, _Comma, _Semi, _Colon, _Sharp, _DoubleDot, _Caret,
				_OpenBrace, _CloseBrace,
				_OpenParenthesis, _CloseParenthesis, _OpenSquareBrackets, _CloseSquareBrackets, _AssignmentOperator,
				_Plus, _Minus, _Gear, _Power, _Slash, _SlashDouble, _Percent, _Mod,
				_EQ, _NE, _GE, _LE, _GT, _LT, _Set, 
				_Bool, _Byte, _Word, _Dword, _Lword, _Sint, _Int, _Dint, _Lint,_Usint, _Uint, _Udint,
				_Ulint, _Real, _Lreal, _Date, _TimeOfDay, _DateAndTime, _Time, _String, _Wstring, _Array, _Of,
				_And, _Ampersand, _Or, _Xor, _Not,
				_Action, _EndAction, _At, _Case, _EndCase, _Configuration, _EndConfiguration, _Const,
				_Exit, _FEdge, _REdge, _For, _To, _By, _Do, _EndFor,
				_Function, _EndFunction, _FunctionBlock, _EndFunctionBlock, _AlarmBlock, _EndAlarmBlock, 
				_ScaleBlock, _EndScaleBlock, _ClassBlock, _EndClassBlock,
				_If, _Then, _Elsif, _Else, _EndIf, _InitialStep, _EndStep, _Program, _With, _EndProgram,
				_ReadOnly, _ReadWrite, _Repeat, _Until, _EndRepeat, _Resource, _EndResource, _Retain, _NonRetain, _Return,
				_Step, _Struct, _EndStruct, _Task, _Transition, _From, _EndTransition,
				_TYPE, _EndType, _Var, _EndVar, _VarInput, _VarOutput, _VarInOut,
				_VarTemp, _VarExternal, _VarAccess, _VarConfig, _VarGlobal,
				_While, _EndWhile, _Constant, _Pointer, _Adr, _Using, _External
			};

			// Single- and double-character punctuation texts, including "..", the braces and the
			// caret.
			Symbols = new string[]{
				_Dot, _Comma, _Semi, _Colon, _Sharp, _DoubleDot, _Caret,
				_OpenBrace,_CloseBrace,_OpenParenthesis, _CloseParenthesis, _OpenSquareBrackets, _CloseSquareBrackets
			};
			// Mixes the boolean literals, the assignment operator, and the arithmetic, comparison
			// and logical operators.
			Operands = new string[]{
				_True, _False, _AssignmentOperator,
				_Plus, _Minus, _Gear, _Power, _Slash, _Mod,
				_EQ, _NE, _GE, _LE, _GT, _LT, _Set, 
				_And, _Ampersand, _Or, _Xor, _Not,
			};
			// Type names, variable-section keywords and declaration modifiers.
			DeclarationConstructions = new string[]{
				_Bool, _Byte, _Word, _Dword, _Lword, _Sint, _Int, _Dint,	_Lint,
				_Usint, _Uint, _Udint, _Ulint, _Real, _Lreal, _Date, _TimeOfDay, _DateAndTime, _Time, _String, _Wstring, _Array, _Of,
				_Constant, _Pointer, _Adr, _At, _Const, _FEdge, _REdge, _Retain, _NonRetain, 
				_ReadOnly, _ReadWrite,  _TYPE, _EndType, 
				_Var, _EndVar, _VarInput, _VarOutput, _VarInOut, _VarTemp, _VarExternal, _VarAccess, _VarConfig,	_VarGlobal
			};
			// Control-flow keywords used inside statements.
			AlgoritmConstructions = new string[]{
				_Case, _EndCase, _Exit, _For, 
				_To, _By, _Do, _EndFor, 
				_If, _Then, _Elsif, _Else, _EndIf, 
				_With,
				_Repeat, _Until, _EndRepeat, _Return, 
				_From, 
				_While, _EndWhile, _Of
			};

			// Keywords that open or close program units, resources, configurations, types,
			// structures and variable sections.
			ServiceConstructions = new string[]{
				_Configuration, _EndConfiguration,  _Function, _EndFunction,_FunctionBlock, _EndFunctionBlock, 
				_Program, _EndProgram, _Resource, _EndResource, _TYPE, _EndType, 
				_Var, _EndVar, _VarInput, _VarOutput, _VarInOut, _VarTemp, _VarExternal, _VarAccess, _VarConfig,	_VarGlobal
				,_Struct, _EndStruct, _Task, _Using, _External
			};

			// The ContainsKey check makes a text listed twice in ar harmless, since Dictionary.Add
			// throws on a duplicate key.
			foreach (var t in ar)
				if (!FixedDic.ContainsKey(t))
					FixedDic.Add(t, new FixedLexeme(t));

			// The key "TOD" maps to the same object as "TIME_OF_DAY", so a scanned TOD yields that
			// instance and prints as TIME_OF_DAY. Add would throw if "TOD" were ever put in ar.
			FixedDic.Add(_TOD, FixedDic[_TimeOfDay]);
			// The same aliasing for "DT", which resolves to the DATE_AND_TIME instance.
			FixedDic.Add(_DT, FixedDic[_DateAndTime]);
			// Indexer assignment replaces the "&" instance the loop created, so "&" now yields the
			// AND instance. As a result, Ampersand returns And, prints "AND", and And.Equals("&")
			// is false.
			FixedDic[_Ampersand] = FixedDic[_And];
		}


		/// <summary>
		/// Private, so callers obtain instances only through FixedDic, the properties or
		/// IsFixedLex.
		/// </summary>
		private FixedLexeme(string s)
		{
			FixedWord = s;
		}

		public override string ToString()
		{
			return FixedWord;
		}

		/// <summary>
		/// Single characters that IsPunctuation accepts; the braces, colon and caret are not among
		/// them.
		/// </summary>
		static char[] Punctuation = new char[] { '.', ',', ';', '(', ')', '[', ']', '#' };
		/// <summary>
		/// Characters that IsOp accepts. The colon is here rather than in Punctuation, and "/" and
		/// "*" appear once while their doubled forms "//" and "**" are separate texts in FixedDic.
		/// </summary>
		static char[] OpChar = new char[] { '=', '+', '-', '*', '/', '>', '<', '&', ':' };
		/// <summary>
		/// Each property looks up its text on every read and returns the shared instance, so
		/// repeated reads give the same object. A text with no entry makes the indexer throw
		/// KeyNotFoundException.
		/// </summary>
		public static FixedLexeme True => FixedDic[_True];

		public static FixedLexeme False => FixedDic[_False];

		public static FixedLexeme Dot => FixedDic[_Dot];

		public static FixedLexeme Comma => FixedDic[_Comma];

		public static FixedLexeme Semi => FixedDic[_Semi];

		public static FixedLexeme Colon => FixedDic[_Colon];

		public static FixedLexeme Sharp => FixedDic[_Sharp];

		public static FixedLexeme DoubleDot => FixedDic[_DoubleDot];

		public static FixedLexeme OpenBrace => FixedDic[_OpenBrace];

		public static FixedLexeme CloseBrace => FixedDic[_CloseBrace];

		public static FixedLexeme OpenParenthesis => FixedDic[_OpenParenthesis];

		public static FixedLexeme CloseParenthesis => FixedDic[_CloseParenthesis];

		public static FixedLexeme OpenSquareBrackets => FixedDic[_OpenSquareBrackets];

		public static FixedLexeme CloseSquareBrackets => FixedDic[_CloseSquareBrackets];

		public static FixedLexeme AssignmentOperator => FixedDic[_AssignmentOperator];

		public static FixedLexeme Plus => FixedDic[_Plus];

		public static FixedLexeme Minus => FixedDic[_Minus];

		public static FixedLexeme Gear => FixedDic[_Gear];

		public static FixedLexeme Power => FixedDic[_Power];

		public static FixedLexeme Slash => FixedDic[_Slash];

		public static FixedLexeme SlashDouble => FixedDic[_SlashDouble];

		public static FixedLexeme Percent => FixedDic[_Percent];

		public static FixedLexeme Mod => FixedDic[_Mod];

		public static FixedLexeme EQ => FixedDic[_EQ];

		public static FixedLexeme NE => FixedDic[_NE];

		public static FixedLexeme GE => FixedDic[_GE];

		public static FixedLexeme LE => FixedDic[_LE];

		public static FixedLexeme GT => FixedDic[_GT];

		public static FixedLexeme LT => FixedDic[_LT];

		public static FixedLexeme Bool => FixedDic[_Bool];

		public static FixedLexeme Byte => FixedDic[_Byte];

		public static FixedLexeme Word => FixedDic[_Word];

		public static FixedLexeme Dword => FixedDic[_Dword];

		public static FixedLexeme Lword => FixedDic[_Lword];

		public static FixedLexeme Sint => FixedDic[_Sint];

		public static FixedLexeme Int => FixedDic[_Int];

		public static FixedLexeme Dint => FixedDic[_Dint];

		public static FixedLexeme Lint => FixedDic[_Lint];

		public static FixedLexeme Usint => FixedDic[_Usint];

		public static FixedLexeme Uint => FixedDic[_Uint];

		public static FixedLexeme Udint => FixedDic[_Udint];

		public static FixedLexeme Ulint => FixedDic[_Ulint];

		public static FixedLexeme Real => FixedDic[_Real];

		public static FixedLexeme Lreal => FixedDic[_Lreal];

		public static FixedLexeme Date => FixedDic[_Date];

		public static FixedLexeme TimeOfDay => FixedDic[_TimeOfDay];

		public static FixedLexeme DateAndTime => FixedDic[_DateAndTime];

		public static FixedLexeme Time => FixedDic[_Time];

		public static FixedLexeme String => FixedDic[_String];

		public static FixedLexeme Wstring => FixedDic[_Wstring];

		public static FixedLexeme Array => FixedDic[_Array];

		public static FixedLexeme Of => FixedDic[_Of];

		public static FixedLexeme And => FixedDic[_And];

		/// <summary>
		/// Returns the AND instance because of the overwrite in the static constructor, so
		/// Ampersand == And holds.
		/// </summary>
		public static FixedLexeme Ampersand => FixedDic[_Ampersand];

		public static FixedLexeme Or => FixedDic[_Or];

		public static FixedLexeme Xor => FixedDic[_Xor];

		public static FixedLexeme Action => FixedDic[_Action];

		public static FixedLexeme EndAction => FixedDic[_EndAction];

		public static FixedLexeme At => FixedDic[_At];

		public static FixedLexeme Case => FixedDic[_Case];

		public static FixedLexeme EndCase => FixedDic[_EndCase];

		public static FixedLexeme Configuration => FixedDic[_Configuration];

		public static FixedLexeme EndConfiguration => FixedDic[_EndConfiguration];

		public static FixedLexeme Const => FixedDic[_Const];

		public static FixedLexeme En => FixedDic[_En];

		public static FixedLexeme Eno => FixedDic[_Eno];

		public static FixedLexeme Exit => FixedDic[_Exit];

		public static FixedLexeme FEdge => FixedDic[_FEdge];

		public static FixedLexeme REdge => FixedDic[_REdge];

		public static FixedLexeme For => FixedDic[_For];

		public static FixedLexeme To => FixedDic[_To];

		public static FixedLexeme By => FixedDic[_By];

		public static FixedLexeme Do => FixedDic[_Do];

		public static FixedLexeme EndFor => FixedDic[_EndFor];

		public static FixedLexeme Function => FixedDic[_Function];

		public static FixedLexeme EndFunction => FixedDic[_EndFunction];

		public static FixedLexeme FunctionBlock => FixedDic[_FunctionBlock];

		public static FixedLexeme EndFunctionBlock => FixedDic[_EndFunctionBlock];

		public static FixedLexeme AlarmBlock => FixedDic[_AlarmBlock];

		public static FixedLexeme EndAlarmBlock => FixedDic[_EndAlarmBlock];

		public static FixedLexeme ScaleBlock => FixedDic[_ScaleBlock];

		public static FixedLexeme EndScaleBlock => FixedDic[_EndScaleBlock];

		public static FixedLexeme ClassBlock => FixedDic[_ClassBlock];

		public static FixedLexeme EndClassBlock => FixedDic[_EndClassBlock];

		public static FixedLexeme If => FixedDic[_If];

		public static FixedLexeme Then => FixedDic[_Then];

		public static FixedLexeme Elsif => FixedDic[_Elsif];

		public static FixedLexeme Else => FixedDic[_Else];

		public static FixedLexeme EndIf => FixedDic[_EndIf];

		public static FixedLexeme InitialStep => FixedDic[_InitialStep];

		public static FixedLexeme EndStep => FixedDic[_EndStep];

		public static FixedLexeme Program => FixedDic[_Program];

		public static FixedLexeme With => FixedDic[_With];

		public static FixedLexeme EndProgram => FixedDic[_EndProgram];

		public static FixedLexeme ReadOnly => FixedDic[_ReadOnly];

		public static FixedLexeme ReadWrite => FixedDic[_ReadWrite];

		public static FixedLexeme Repeat => FixedDic[_Repeat];

		public static FixedLexeme Until => FixedDic[_Until];

		public static FixedLexeme EndRepeat => FixedDic[_EndRepeat];

		public static FixedLexeme Resource => FixedDic[_Resource];

		public static FixedLexeme EndResource => FixedDic[_EndResource];

		public static FixedLexeme Retain => FixedDic[_Retain];

		public static FixedLexeme NonRetain => FixedDic[_NonRetain];

		public static FixedLexeme Return => FixedDic[_Return];

		public static FixedLexeme Step => FixedDic[_Step];

		public static FixedLexeme Struct => FixedDic[_Struct];

		public static FixedLexeme EndStruct => FixedDic[_EndStruct];

		public static FixedLexeme Task => FixedDic[_Task];

		public static FixedLexeme Transition => FixedDic[_Transition];

		public static FixedLexeme From => FixedDic[_From];

		public static FixedLexeme EndTransition => FixedDic[_EndTransition];

		public static FixedLexeme TYPE => FixedDic[_TYPE];

		public static FixedLexeme EndType => FixedDic[_EndType];

		public static FixedLexeme Var => FixedDic[_Var];

		public static FixedLexeme EndVar => FixedDic[_EndVar];

		public static FixedLexeme VarInput => FixedDic[_VarInput];

		public static FixedLexeme VarOutput => FixedDic[_VarOutput];

		public static FixedLexeme VarInOut => FixedDic[_VarInOut];

		public static FixedLexeme VarTemp => FixedDic[_VarTemp];

		public static FixedLexeme VarExternal => FixedDic[_VarExternal];

		public static FixedLexeme VarAccess => FixedDic[_VarAccess];

		public static FixedLexeme VarConfig => FixedDic[_VarConfig];

		public static FixedLexeme VarGlobal => FixedDic[_VarGlobal];

		public static FixedLexeme While => FixedDic[_While];

		public static FixedLexeme EndWhile => FixedDic[_EndWhile];

		public static FixedLexeme Constant => FixedDic[_Constant];

		public static FixedLexeme Set => FixedDic[_Set];

		public static FixedLexeme Not => FixedDic[_Not];

		/// <summary>
		/// Resolves through the alias key to the TIME_OF_DAY instance, so TOD == TimeOfDay holds.
		/// </summary>
		public static FixedLexeme TOD => FixedDic[_TOD];

		public static FixedLexeme DT => FixedDic[_DT];

		public static FixedLexeme Pointer => FixedDic[_Pointer];

		public static FixedLexeme Caret => FixedDic[_Caret];

		public static FixedLexeme ADR => FixedDic[_Adr];

		public static FixedLexeme USING => FixedDic[_Using];

		public static FixedLexeme EXTERNAL => FixedDic[_External];

		/// <summary>
		/// Linear scan over the eight punctuation characters; for example, ';' gives true and ':'
		/// gives false.
		/// </summary>
		internal static bool IsPunctuation(char c)
		{
			return Punctuation.Any(t => c == t);
		}
		/// <summary>
		/// Looks up a complete word as scanned. The result is typed ILexeme because two texts map
		/// to objects outside this class.
		/// </summary>
		internal static ILexeme IsFixedLex(string s)
		{
			// TRUE and FALSE become the expression layer's constant values instead of their
			// FixedDic entries, so the caller receives a literal rather than a keyword.
			if (s == _True)
				return TranslatorST.Expression.Value.TRUE;
			if (s == _False)
				return TranslatorST.Expression.Value.FALSE;
			// Returns null for any word not in the dictionary, such as an identifier or "end_if".
			// A null s makes ContainsKey throw ArgumentNullException.
			return FixedDic.ContainsKey(s) ? FixedDic[s] : null;
		}
		/// <summary>
		/// The EOF sentinel gives EOFLex; any other character is looked up as a one-character word.
		/// For example, ';' gives Semi, ':' gives Colon rather than the assignment operator, and a
		/// letter gives null.
		/// </summary>
		internal static ILexeme IsFixedLex(char c)
		{
			return (c == EOF) ? EOFLex : IsFixedLex(c.ToString());
		}


		/// <summary>
		/// Linear scan over OpChar; for example, it is true for '&lt;', the first character of
		/// "&lt;", "&lt;=" and "&lt;&gt;".
		/// </summary>
		internal static bool IsOp(char c)
		{
			return OpChar.Any(t => c == t);
		}
		/// <summary>
		/// Ordinal comparison of the stored word with the text; null gives false. Because aliases
		/// keep the long word, TimeOfDay.Equals("TOD") is false.
		/// </summary>
		public bool Equals(string other)
		{
			return FixedWord == other;
		}
		// override object.Equals
		public override bool Equals(object obj)
		{
			// The right operand is typed object, so this is a plain reference check, not the
			// overloaded operator.
			if (this == obj)
				return true;
			if (obj == null)
				return false;
			// Two distinct instances with the same word count as equal, so equality does not
			// depend on the sharing in FixedDic.
			FixedLexeme ob = obj as FixedLexeme;
			if (ob != null && ob.FixedWord == FixedWord)
				return true;
			// Otherwise compares obj as text. An object of any other type becomes null here and
			// yields false.
			return Equals(obj as string);
		}

		// override object.GetHashCode
		public override int GetHashCode()
		{
			// Hash of the word. This stays consistent with both Equals paths, since a matching
			// string has the same hash.
			return FixedWord.GetHashCode();
		}

		/// <summary>
		/// Delegates to the static object.Equals, which gives true for two nulls and false for one
		/// null, and otherwise calls the Equals override. Comparing with == here would call this
		/// operator again.
		/// </summary>
		public static bool operator ==(FixedLexeme fl1, FixedLexeme fl2)
		{
			return Equals(fl1, fl2);
		}

		/// <summary>
		/// Exact negation of the same object.Equals result, so == and != never disagree.
		/// </summary>
		public static bool operator !=(FixedLexeme fl1, FixedLexeme fl2)
		{
			return !Equals(fl1,fl2);
		}
		internal static readonly char EOF = '\uffff';
		/// <summary>
		/// Wraps the word in single quotes; for example, Semi gives ';' with the quotes, and an
		/// alias entry shows its long form.
		/// </summary>
		internal string GetFixedWordInComas()
		{
			return "'" + FixedWord + "'";
		}
	}
}
