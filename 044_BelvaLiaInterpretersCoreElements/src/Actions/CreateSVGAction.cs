/*
 * Action of type CreateSVG that refers to its target SVG element.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class CreateSVGAction : Action
    {
        public SVGElement Target { get; set; }
        public override string Type
        {
            get { return "CreateSVG"; }
        }
    }
}
