namespace AlvaVio.Framework.UI.Helpers
{
    using System.Runtime.InteropServices;


    /// <summary>
    /// Sequential layout fixes field order, so reordering the flags changes the memory layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SearchOptions
    {
        /// <summary>
        /// Слово целиком?
        /// </summary>
        public bool MatchWholeWord;

        /// <summary>
        /// С учётом регистра?
        /// </summary>
        public bool MatchCase;

        /// <summary>
        /// Подстановочные символы
        /// </summary>
        public bool UseWildcards;

        /// <summary>
        /// Регулярные выражения
        /// </summary>
        public bool UseRegularExpressions;
    }
}
