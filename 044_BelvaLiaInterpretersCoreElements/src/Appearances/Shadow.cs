namespace BelvaLia.Interpreters.Core.Elements.Appearances
{
    /// <summary>
    /// Color is kept as a string, exactly as given, and is not parsed.
    /// </summary>
    public class Shadow
    {
        /// <summary>
        /// Размер тени.
        /// </summary>
        public double Size { get; set; }

        /// <summary>
        /// Цвет тени.
        /// </summary>
        public string Color { get; set; }
    }
}
