/*
 * Abstract renderable base for custom conversions. Unlike actions, its ClientId is just Id and
 * ignores Parent.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions.Convertations
{
    public abstract class CustomConvertation : IRenderable
    {
        #region Implementation of IRenderable

        public string Id { get; set; }
        public string ClientId { get { return Id; } }

        public IRenderable Parent { get; set; }

        #endregion

        protected CustomConvertation()
        {
        }
    }
}
