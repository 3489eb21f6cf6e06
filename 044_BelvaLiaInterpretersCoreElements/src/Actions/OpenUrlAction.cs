/*
 * Action of type OpenUrl. The address and the open-new flag are ComplexValues, and Frame is a
 * renderable reference.
 */
using BelvaLia.Interpreters.Core.Elements.Base;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
   public class OpenUrlAction : Action
    {
        public ComplexValue Address { get; set; }
        public IRenderable Frame { get; set; }
        public ComplexValue OpenNew { get; set; }

        public OpenUrlAction() { }

        public override string Type
        {
            get { return "OpenUrl"; }
        }
    }
}
