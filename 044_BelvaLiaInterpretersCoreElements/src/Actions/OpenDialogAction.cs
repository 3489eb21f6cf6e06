using BelvaLia.Interpreters.Core.Elements.Base;
using System;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    /// <summary>
    /// Представляет действие открытия диалогового окна.
    /// </summary>
    public class OpenDialogAction : OpenWindowAction
    {
        /// <summary>
        /// Each dialog setting is a ComplexValue with its own type name and connection ids.
        /// Settings left unassigned stay null. WindowId, Frame and OpenNew come from
        /// OpenWindowAction.
        /// </summary>
        public ComplexValue Title { get; set; }
        public ComplexValue BackgroundColor { get; set; }
        public ComplexValue Width { get; set; }
        public ComplexValue Height { get; set; }
        public ComplexValue SizeToContent { get; set; }
        public ComplexValue CanMinimize { get; set; }
        public ComplexValue CanClose { get; set; }
        public ComplexValue CanResize { get; set; }
        public ComplexValue OpenDialogPoint { get; set; }

        /// <summary>
        /// Gets the type of the action.
        /// </summary>
        /// <value>The type of the action.</value>
        public override string Type
        {
            get { return "OpenDialog"; }
        }
    }
}
