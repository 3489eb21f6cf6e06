/*
 * Wraps a constant as a renderable. Its ClientId is always empty, whatever Id or Parent holds.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class StaticValue : IRenderable
    {
        public StaticValue(object value)
        {
            this.Value = value;
        }

        public string Id { get; set; }

        public string ClientId
        {
            get { return string.Empty; }
        }

        public IRenderable Parent { get; set; }

        public object Value { get; set; }
    }
}
