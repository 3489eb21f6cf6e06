/*
 * Action whose Type string is RegisterSVGBrush, linking a CreateSVGAction target with a background
 * color string.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class RegisterSVGPatternAction : Action
    {
        public CreateSVGAction Target { get; set; }
        public string BackgroundColor { get; set; }

        public override string Type
        {
            get { return "RegisterSVGBrush"; }
        }
    }
}
