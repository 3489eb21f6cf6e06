/*
 * Action of type GetParameterValue that describes where a value comes from: a named parameter of
 * an element, a server variable, or a static string. The value can optionally pass through a hash
 * conversion usage.
 */
using BelvaLia.Interpreters.Core.Elements.Actions.Convertations;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class GetParameterValueAction : Action
    {
        public CustomHashConvertationUsage Convertation { get; set; }

        /// <summary>
        /// Gets the type of the action.
        /// </summary>
        /// <value>The type of the action.</value>
        public override string Type
        {
            get { return "GetParameterValue"; }
        }

        public string SourceParameterName { get; set; }

        public IElement SourceElement { get; set; }

        public ServerVariableElement ServerVariable { get; set; }

        public string StaticValue { get; set; }

        /// <summary>
        /// New instances default to STType "STRING" and UsedAsCallback true until a caller sets
        /// other values.
        /// </summary>
        public GetParameterValueAction()
        {
            this.STType = "STRING";
            UsedAsCallback = true;
        }

        public string STType { get; set; }

        public bool UsedAsCallback { get; set; }
    }
}
