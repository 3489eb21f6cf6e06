namespace TranslatorST.Scanner.Lexeme
{
	/// <summary>
	/// A lexeme produced by the scanner.
	/// </summary>
	public interface ILexeme
	{
	}
}
