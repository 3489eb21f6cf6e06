namespace TranslatorST.Parser
{
    using System.Collections;

    /// <summary>
    /// Класс базового парсера
    /// </summary>
    public partial class BaseParser
    {
        /// <summary>
        /// Each binary-expression handler receives the operand list and reports through its result
        /// whether it handled that list.
        /// </summary>
        protected internal delegate bool BinaryExpressionDelegte(IList list);

        /// <summary>
        /// Перечисляемый тип, определяющий видимость переменных, объявленных в ПОУ
        /// </summary>
        internal enum Visibility
        {
            /// <summary>
            /// Visibility widens from local for functions, to internal for function blocks, to
            /// external and internal for programs.
            /// </summary>
            Program, // программа, видимость: внешняя и внутренняя
            FB, // ФБ, видимость: внутренняя
            Function // функция, видимость: локальная
        }
    }
}
