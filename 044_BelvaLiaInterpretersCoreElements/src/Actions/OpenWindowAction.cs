using BelvaLia.Interpreters.Core.Elements.Base;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    /// <summary>
    /// Base for the actions that open windows.
    /// </summary>
    public class OpenWindowAction : Action
    {
        /// <summary>
        /// Gets the type of the action.
        /// </summary>
        /// <value>The type of the action.</value>
        public override string Type
        {
            get { return "OpenWindow"; }
        }

        public string WindowId { get; set; }

        /// <summary>
        /// ObjectId and ServerTaskId default to 0 when they are never set.
        /// </summary>
        public long ObjectId { get; set; }

        public int ServerTaskId { get; set; }

        /// <summary>
        /// Айди фрейма, в котором будет загружено окно
        /// </summary>
        public IRenderable Frame { get; set; }

        /// <summary>
        /// Признак, по которому можно определить новую вкладку открывать, или творить в текущей
        /// </summary>
        public ComplexValue OpenNew { get; set; }
    }
}
