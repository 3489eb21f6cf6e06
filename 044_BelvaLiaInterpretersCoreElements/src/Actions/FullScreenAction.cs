/*
 * Action of type FullScreen whose only setting is a FullScreenDirection value.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class FullScreenAction : Action
    {
        public FullScreenDirection Direction { get; set; }

        public override string Type
        {
            get { return "FullScreen"; }
        }
    }
}
