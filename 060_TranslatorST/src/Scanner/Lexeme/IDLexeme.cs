using System.Collections.Generic;

namespace TranslatorST.Scanner.Lexeme
{
	/// <summary>
	/// Single-character or multiple-character identifier constructed from letters (possibly including the underline "_"; case insignificant) and digits. The first character must be a letter. In a multiple-character identifier, an underline may not occur at the start or end, and not more than one consecutive underline may appear.
	/// </summary>
	/// <example>
	/// <code>
	/// <![CDATA[
	///	NOT_Identifier_´
	///	]]>
	/// </code>
	/// </example>
	/// <example>
	/// <code>
	/// <![CDATA[
	/// _TEST_5_NOT_cool
	/// ]]>
	/// </code>
	/// </example>
	internal class IDLexeme : ILexeme
	{
		/// <summary>
		/// Shared across all scanners for the whole process and never cleared or locked. Keys use
		/// the default comparer, so they are case-sensitive.
		/// </summary>
		private static readonly Dictionary<string, IDLexeme> IDDictionary = new Dictionary<string, IDLexeme>();


		public override string ToString()
		{
			return Name;
		}


		internal static ILexeme AddLex(string s)
		{
			IDLexeme res;

			// Equal spellings always get the same instance, so reference equality holds between
			// them.
			if (IDDictionary.TryGetValue(s, out res)) return res;

			res = new IDLexeme(s);
			IDDictionary.Add(s, res);

			return res;
		}


		private IDLexeme(string s)
		{
			Name = s;
		}


		internal string Name { get; }


		public bool Equals(string other)
		{
			return Name == other;
		}


		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj)) return true;
			if (ReferenceEquals(null, obj)) return false;
			// A different IDLexeme instance is not a string, so it compares unequal here. Only a
			// string with the same Name matches.
			return Equals(obj as string);
		}


		public override int GetHashCode()
		{
			// Uses the Name hash to stay consistent with equality against strings.
			return Name.GetHashCode();
		}
	}
}
