/*
 * Wraps one model Element for the HTML5 generator. It copies the element's ID, type ID and role as
 * ItemID text, along with its connection flag and resources, indexes its parameters by role and
 * keeps only the events that carry actions. The constructor does not set child or parent links;
 * they are filled afterwards through AddChild, Childs and Parent.
 */
using SelbeLia.View.Model.DataModel;
using System.Collections.Generic;
using System.Linq;

namespace SelbeLia.View.Generators.Html5.Adapter
{
	class AdaptedElement
    {
        Dictionary<string, Parameter> _parameters;
        List<AdaptedElement> _childs;
        AdaptedElement _parent;
        List<AdaptedEvent> _eventsHolder;
        Resource[] _resources;
        bool _hasConnections;
        string _role;
        string _id;
        string _typeid;


        public Dictionary<string, Parameter> Parameters { get { return _parameters; } }
        /// <summary>
        /// Assigning Childs appends the given items to the existing list, creating the list first
        /// if needed, rather than replacing it; a null value makes AddRange throw.
        /// </summary>
        public List<AdaptedElement> Childs { get { return _childs; } set { if (_childs == null) { _childs = new List<AdaptedElement>(); } _childs.AddRange(value); } }
        public AdaptedElement Parent { get { return _parent; } set { _parent = value; } }
        public bool HasConnections { get { return _hasConnections; } }
        public string Role { get { return _role; } }
        public string Id { get { return _id; } }
        public string TypeId { get { return _typeid; } }

        public Resource[] Resources { get { return _resources; } }

        public List<AdaptedEvent> EventsHolder { get { return _eventsHolder; } }


        public AdaptedElement(Element element)
        {
            _parameters = AdaptParameters(element.Parameters);
            // Role falls back to the type ID's ItemID text when the element has no role; with
            // neither a role nor a type ID it stays null.
            _role = element.Role == null ? element.TypeID?.ItemID.ToString() : element.Role;
            _id = element.ID?.ItemID.ToString();
            _typeid = element.TypeID?.ItemID.ToString();
            _hasConnections = element.HasConnections;
            _resources = element.Resources;
            _eventsHolder = GetEventsHolder(element);
        }

        /// <summary>
        /// The child list is created lazily, so Childs is null until the first child is added; the
        /// child's Parent is left unchanged.
        /// </summary>
        public void AddChild(AdaptedElement element)
        {
            if (_childs == null)
                _childs = new List<AdaptedElement>();
            _childs.Add(element);
        }

        private Dictionary<string, Parameter> AdaptParameters(Parameter[] parameters)
        {
            // Keys are parameter roles, so two parameters with the same role make ToDictionary
            // throw, and a null array throws as well.
            return parameters.ToDictionary(x => x.Role, x => x);
        }

        private List<AdaptedEvent> GetEventsHolder(Element element)
        {
            List<AdaptedEvent> holder = null;

            if (element.Events != null && element.Events.Length > 0)
            {
                holder = new List<AdaptedEvent>();
                foreach (var evt in element.Events)
                {
                    if (evt.Actions != null && evt.Actions.Length > 0)
                        holder.Add(new AdaptedEvent(evt));
                }

                // Returns null rather than an empty list, so EventsHolder is either null or holds
                // at least one event.
                if (holder.Count == 0)
                    holder = null;
            }

            return holder;
        }


	}
}
