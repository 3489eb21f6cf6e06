/*
 * Event collection that keeps one event per type and merges duplicates into the stored event.
 */
namespace BelvaLia.Interpreters.Core.Elements.Events
{
    public class EventCollection : RenderableCollection<IEvent>
    {
        public EventCollection(IElement owner) : base(owner) { }

        public IEvent GetByType(string type)
        {
            foreach (var @event in this)
            {
                if (@event.Type.Equals(type))
                    return @event;
            }

            return null;
        }

        /// <summary>
        /// When an event of the same type already exists, only the new event's actions are added to
        /// it. The new event itself, with its parameters and connections, is not stored.
        /// </summary>
        public override void Add(IEvent item)
        {
            var existing = this.GetByType(item.Type);

            if (existing == null)
            {
                base.Add(item);
            }
            else
            {
                var index = this.IndexOf(existing);
                foreach (var action in item.Actions)
                {
                    this[index].Actions.Add(action);
                }
            }
        }
    }
}
