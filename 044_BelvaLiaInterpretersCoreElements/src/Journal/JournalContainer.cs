/*
 * A ShapeElement subtype with no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements.Journal
{
    public class JournalContainer: ShapeElement
    {
        public JournalContainer()
        {
        }
    }
}
