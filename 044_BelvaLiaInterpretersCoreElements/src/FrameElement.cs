namespace BelvaLia.Interpreters.Core.Elements
{
    /// <summary>
    /// Adds settable Target and DataSource strings to ShapeElement; the constructor sets neither,
    /// so both start null.
    /// </summary>
    public class FrameElement : ShapeElement
    {
        public string Target { get; set; }
        public string DataSource { get; set; }
        public FrameElement() : base()
        {

        }
    }
}
