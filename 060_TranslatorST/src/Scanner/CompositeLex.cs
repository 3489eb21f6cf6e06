/*
 * Pairs a scanned lexeme with the Region it came from and prints them as region followed by
 * lexeme. It compares against plain text by delegating to the lexeme's Equals, which also supplies
 * the hash code.
 */
using System;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Auxiliary;

namespace TranslatorST.Scanner.Lexeme
{
	public class CompositeLex
	{
		public ILexeme Lexeme { get; }
		public Region Region { get; }
		internal CompositeLex(ILexeme lexeme, Region n)
		{
			Lexeme = lexeme;
			Region = n;
		}

		public override string ToString()
		{
			return Region + ": " + Lexeme;
		}

		public static bool operator ==(CompositeLex _cl, string s)
		{
			// False when either side is null. Otherwise the text must match the lexeme exactly, so
			// one holding the AND lexeme does not equal "&".
			return s != null && !ReferenceEquals(_cl, null) && _cl.Lexeme.Equals(s);
		}

		public static bool operator !=(CompositeLex _cl, string s)
		{
			return !(_cl == s);
		}
		// override object.Equals
		public override bool Equals(object obj)
		{
			return this == obj ||  obj != null && Lexeme.Equals(obj);
		}

		// override object.GetHashCode
		public override int GetHashCode()
		{
			return Lexeme.GetHashCode();
		}
	}
}
