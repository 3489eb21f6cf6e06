using BelvaLia.Interpreters.Core.Elements.Base;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    /// <summary>
    /// WindowId here forwards to OpenWindowAction.WindowId, so code typed as the base class reads the
    /// same value.
    /// </summary>
    public class OpenPrintDialogAction : OpenWindowAction
    {
        public ComplexValue Width { get; set; }
        public ComplexValue Height { get; set; }

        public new string WindowId { get { return base.WindowId; } set { base.WindowId = value; } }

        /// <summary>
        /// Gets the type of the action.
        /// </summary>
        /// <value>The type of the action.</value>
        public override string Type
        {
            get { return "OpenPrintDialog"; }
        }
    }
}
