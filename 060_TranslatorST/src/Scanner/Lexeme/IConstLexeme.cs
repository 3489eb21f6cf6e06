namespace TranslatorST.Scanner.Lexeme
{
	/// <summary>
	/// A lexeme that is a constant (literal) value.
	/// </summary>
	public interface IConstLexeme : ILexeme
	{
	}
}
