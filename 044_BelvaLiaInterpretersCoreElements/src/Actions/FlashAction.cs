/*
 * Action of type FlashAction holding a flash frequency and the elements to flash; the element list
 * starts empty, not null.
 */
using System.Collections.Generic;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class FlashAction : Action
    {
        public FlashAction()
        {
            this.FlashObjects = new List<IElement>();
        }

        public int FlashFrequency { get; set; }

        public override string Type
        {
            get { return "FlashAction"; }
        }

        public IList<IElement> FlashObjects { get; set; }
    }
}
