using BelvaLia.Interpreters.Core.Elements.Base;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    /// <summary>
    /// WindowId here hides OpenWindowAction.WindowId, so code typed as the base class reads the
    /// other property.
    /// </summary>
    public class OpenPrintDialogAction : OpenWindowAction
    {
        public ComplexValue Width { get; set; }
        public ComplexValue Height { get; set; }

        public string WindowId { get; set; }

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
