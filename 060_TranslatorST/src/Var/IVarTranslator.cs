namespace TranslatorST.Var
{
    /// <summary>
    /// Prints a variable in the target code and holds its value.
    /// </summary>
    public interface IVarTranslator : IVarPrinter, IValueSaver
    {
    }
}
