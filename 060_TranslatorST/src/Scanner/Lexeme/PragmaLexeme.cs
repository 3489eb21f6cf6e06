using System;

namespace TranslatorST.Scanner.Lexeme
{
	/// <summary>
	/// Holds raw text; every IDeclaration member throws NotSupportedException, so none may be
	/// called on it.
	/// </summary>
	[Serializable]
	class PragmaLexeme : ILexeme, TranslatorST.IDeclaration
	{
		readonly string text;
		public PragmaLexeme(string text)
		{
			this.text = text;
		}
		public override string ToString()
		{
			return text;
		}

		public void CheckDeclare()
		{
			throw new NotSupportedException();
		}

		public string Declare()
		{
			throw new NotSupportedException();
		}

		public string Name
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public object Tag
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}
	}
}
