namespace BelvaLia.Interpreters.Core
{
    /// <summary>
    /// Values are explicit from 0 to 5, so reordering the members leaves their numbers unchanged;
    /// Concat joins strings rather than doing arithmetic.
    /// </summary>
    public enum Operation
    {
        /// <summary>
        /// перенос значения
        /// </summary>
        Move   = 0,
        /// <summary>
        /// сложение
        /// </summary>
        Add = 1,
        /// <summary>
        /// вычитание
        /// </summary>
        Subtract = 2, 
        /// <summary>
        /// умножение
        /// </summary>
        Multiply =3,
        /// <summary>
        /// деление
        /// </summary>
        Divide =4,
        /// <summary>
        /// конкатенация - сращивание строк
        /// </summary>
        Concat = 5
    }
}
