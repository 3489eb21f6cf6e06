/*
 * Turns the events and actions of merged window elements into generator-side objects. AdaptEvents
 * gives each window an EventsContainer, which recurses through nested Elements, builds an
 * AdaptedAction for every action through one shared AdaptedActionFactory and files it under the
 * action's name. Windows that yield no actions are left out of the result. The factory picks a
 * constructor by the action's exact runtime type. Each subclass records a fixed type string plus,
 * for some kinds, values copied from its source action.
 */
using SelbeLia.View.Model.DataModel;
using System.Collections.Generic;
using System.Linq;

namespace SelbeLia.View.Generators.Html5.Adapter
{
	public class AdaptedEvents
	{
		/// <summary>
		/// Keyed by window ItemID text and kept across calls, so adapting a window whose ID is
		/// already present, in the same or a later call, makes Dictionary.Add throw.
		/// </summary>
		private Dictionary<string, EventsContainer> windowEventsDictionary = new Dictionary<string, EventsContainer>();
		/// <summary>
		/// One factory instance serves every window and is passed into each EventsContainer.
		/// </summary>
		private AdaptedActionFactory actionFactory = new AdaptedActionFactory();

		public Dictionary<string, EventsContainer> AdaptEvents(List<Element> mergedWindows)
		{
			foreach (var window in mergedWindows)
			{
				EventsContainer adaptedEvent = new EventsContainer(window, actionFactory);
				// Only windows that produced at least one action anywhere in their element tree
				// get an entry.
				if (adaptedEvent.actions.Count > 0)
				{
				windowEventsDictionary.Add(window.ID.ItemID.ToString(), adaptedEvent);
				}
			}
			return windowEventsDictionary;
		}
	}

	public class EventsContainer
	{
		/// <summary>
		/// Maps an element's ItemID text to those of its events that have actions; filled by
		/// GetEvents.
		/// </summary>
		private Dictionary<string, List<AdaptedEvent>> elementEventsHolder = new Dictionary<string, List<AdaptedEvent>>();
		/// <summary>
		/// Flat map from action name to adapted action across the whole element tree, so the same
		/// action name appearing twice anywhere under one window makes Add throw.
		/// </summary>
		private Dictionary<string, AdaptedAction> actionsHolder = new Dictionary<string, AdaptedAction>();

		public EventsContainer(Element element, AdaptedActionFactory factory)
		{
			GetEvents(element, factory);
		}

		public Dictionary<string, AdaptedAction> actions { get { return actionsHolder; } }

		/// <summary>
		/// Depth-first: handles this element's events, then recurses into each child with the same
		/// factory, adding to the same two maps. Example: a window with one event holding actions A
		/// and B, plus a child with one event holding C, ends with actions A, B and C and two
		/// entries in the event map.
		/// </summary>
		public void GetEvents(Element element, AdaptedActionFactory actionFactory)
		{
			if (element.Events != null)
			{
				List<AdaptedEvent> holder = new List<AdaptedEvent>();
				foreach (var evt in element.Events)
				{
					// Actions may be null here, as in AdaptedElement.
					if (evt.Actions != null && evt.Actions.Length > 0)
					{
						foreach (var action in evt.Actions)
						{
							var adactedAction = actionFactory.CreateAdaptedAction(action);
							actionsHolder.Add(action.Name, adactedAction);
						}

						holder.Add(new AdaptedEvent(evt));
					}
				}

				// An element whose events all lack actions gets no entry.
				if (holder.Count > 0)
				{
					elementEventsHolder.Add(element.ID.ItemID.ToString(), holder);
				}
			}
			if (element.Elements != null)
			{
				foreach (var item in element.Elements)
				{
					GetEvents(item, actionFactory);
				}
			}
		}


		private void ProcessActionLink()
		{ }
	}


	public class AdaptedEvent
    {
        string _eventType;
        List<string> _actions;

        /// <summary>
        /// The event role is lowercased, so "Click" becomes "click". Only the action names are
        /// kept, not the actions themselves, and Actions must be non-null for Select to run.
        /// </summary>
        public AdaptedEvent(Event elementEvent)
        {
            _eventType = elementEvent.Role.ToLower();
            _actions = elementEvent.Actions.Select(x => x.Name).ToList();
        }

        public string EventType { get { return _eventType; } }

        /// <summary>
        /// Returns a new array on each read, so changing it leaves the stored list as it was.
        /// </summary>
        public string[] Actions { get { return _actions.ToArray(); } }


	}

	/// <summary>
	/// Common base for every adapted action and the value type stored in EventsContainer's action
	/// map.
	/// </summary>
	public class AdaptedAction
	{
        public AdaptedAction(Action action)
        {

        }
	}

	/// <summary>
	/// Covers the thirteen action types registered in its constructor.
	/// </summary>
	public class AdaptedActionFactory
	{
		delegate AdaptedAction getAction(Action action);
		/// <summary>
		/// Maps an exact action type to a lambda that casts the action and calls the matching Get
		/// method.
		/// </summary>
		private Dictionary<System.Type, getAction> acts;

		public AdaptedActionFactory()
		{
			acts = new Dictionary<System.Type, getAction>();
			
			acts.Add(typeof(ShowMessageAction), x => GetShowMessageAction((ShowMessageAction)x));
			acts.Add(typeof(SetParameterAction), x => GetSetParameterAction((SetParameterAction)x));
			acts.Add(typeof(CloseWindowAction), x => GetCloseWindowAdaptedAction((CloseWindowAction)x));
			acts.Add(typeof(LogoutAction), x => GetLogoutAdaptedAction((LogoutAction)x));
			acts.Add(typeof(ForwardAction), x => GetForwardAdaptedAction((ForwardAction)x));
			acts.Add(typeof(BackwardAction), x => GetBackwardAdaptedAction((BackwardAction)x));
			acts.Add(typeof(EnterFullScreenAction), x => GetEnterFullScreenAdaptedAction((EnterFullScreenAction)x));
			acts.Add(typeof(ExitFullScreenAction), x => GetExitFullScreenAdaptedAction((ExitFullScreenAction)x));
			acts.Add(typeof(OpenUrlAction), x => GetOpenUrlAdaptedAction((OpenUrlAction)x));
			acts.Add(typeof(ShowStatusAction), x => GetShowStatusAdaptedAction((ShowStatusAction)x));
			acts.Add(typeof(CallProgramAction), x => GetCallProgramAdaptedAction((CallProgramAction)x));
			acts.Add(typeof(OpenWindowAction), x => GetOpenWindowAdaptedAction((OpenWindowAction)x));
			acts.Add(typeof(OpenDialogAction), x => GetOpenDialogAdaptedAction((OpenDialogAction)x));
			
		}

		public AdaptedAction CreateAdaptedAction(Action action)
		{
			// The lookup uses GetType(), so a subclass of a registered type or any unregistered
			// type throws KeyNotFoundException, and a null action throws NullReferenceException.
			return acts[action.GetType()](action);
		}

		public AdaptedAction GetShowMessageAction(ShowMessageAction action)
		{
			return new ShowMessageAdaptedAction(action);
		}

		public AdaptedAction GetSetParameterAction(SetParameterAction action)
		{
			return new SetParameterAdaptedAction(action);
		}

		public AdaptedAction GetCloseWindowAdaptedAction(CloseWindowAction action)
		{
			return new CloseWindowAdaptedAction(action);
		}

		public AdaptedAction GetLogoutAdaptedAction(LogoutAction action)
		{
			return new LogoutAdaptedAction(action);
		}

		public AdaptedAction GetForwardAdaptedAction(ForwardAction action)
		{
			return new ForwardAdaptedAction(action);
		}

		public AdaptedAction GetBackwardAdaptedAction(BackwardAction action)
		{
			return new BackwardAdaptedAction(action);
		}

		public AdaptedAction GetEnterFullScreenAdaptedAction(EnterFullScreenAction action)
		{
			return new EnterFullScreenAdaptedAction(action);
		}

		public AdaptedAction GetExitFullScreenAdaptedAction(ExitFullScreenAction action)
		{
			return new ExitFullScreenAdaptedAction(action);
		}

		public AdaptedAction GetOpenUrlAdaptedAction(OpenUrlAction action)
		{
			return new OpenUrlAdaptedAction(action);
		}

		public AdaptedAction GetShowStatusAdaptedAction(ShowStatusAction action)
		{
			return new ShowStatusAdaptedAction(action);
		}

		public AdaptedAction GetCallProgramAdaptedAction(CallProgramAction action)
		{
			return new CallProgramAdaptedAction(action);
		}

		public AdaptedAction GetOpenWindowAdaptedAction(OpenWindowAction action)
		{
			return new OpenWindowAdaptedAction(action);
		}

		public AdaptedAction GetOpenDialogAdaptedAction(OpenDialogAction action)
		{
			return new OpenDialogAdaptedAction(action);
		}

	}

	public class ShowMessageAdaptedAction : AdaptedAction
	{
		string _type;
		TypedValueStruct _message;
		public string type { get { return _type; } }
		public TypedValueStruct message { get { return _message; } }

		public ShowMessageAdaptedAction(ShowMessageAction action) : base(action)
		{
			// The message value and its type name come from Text's value and its ID's STType; with
			// no action or no Text, both stay null.
			_type = "Alert";
			_message.typeName = action?.Text?.ID.STType;
			_message.value = action?.Text?.Value;
		
		}
	}

	public class SetParameterAdaptedAction : AdaptedAction
	{
		string _type;
		string _operation;
		TypedValueStruct _source;
		TypedValueStruct _target;

		public string type { get { return _type; } }
		public string operation { get { return _operation; } }
		public TypedValueStruct Source { get { return _source; } }
		public TypedValueStruct Target { get { return _target; } }

		public SetParameterAdaptedAction(SetParameterAction action) : base(action)
		{
			_type = "SetParameterValue";

			// Operation codes map as 0 move, 1 add, 2 sub, 3 mul and 4 div, so "2" gives "sub";
			// any other value, or a missing Operation, leaves operation null.
			switch (action?.Operation?.Value)
			{
				case "0":
					_operation = "move"; break;
				case "1":
					_operation = "add"; break;
				case "2":
					_operation = "sub"; break;
				case "3":
					_operation = "mul"; break;
				case "4":
					_operation = "div"; break;
			}

			_source.typeName = action?.Source?.ID.STType;
			_source.value = action?.Source?.Value;

			_target.typeName = action.Target?.ID.STType;
			_target.value = action.Target?.Value;
		}
	}

	/// <summary>
	/// Like the Logout, Forward, Backward, full-screen, ShowStatus and CallProgram adapters, this
	/// carries only its type string.
	/// </summary>
	public class CloseWindowAdaptedAction : AdaptedAction
	{
		string _type;
		public string type { get { return _type; } }

		public CloseWindowAdaptedAction(Action action) : base(action)
		{

			_type = "CloseWindow";
		}
	}

	public class LogoutAdaptedAction : AdaptedAction
	{
		string _type;
		public string type { get { return _type; } }

		public LogoutAdaptedAction(Action action) : base(action)
		{
			_type = "Logout"; 
		}
	}

    public class ForwardAdaptedAction : AdaptedAction
    {
        string _type;

        public string type { get { return _type; } }

        public ForwardAdaptedAction(Action action) : base(action)
        {
            _type = "Forward";
        }
    }

    public class BackwardAdaptedAction : AdaptedAction
    {
        string _type;

        public string type { get { return _type; } }

        public BackwardAdaptedAction(Action action) : base(action)
        {
            _type = "Backward";
        }
    }

    public class EnterFullScreenAdaptedAction : AdaptedAction
    {
        string _type;

        public string type { get { return _type; } }

        public EnterFullScreenAdaptedAction(Action action) : base(action)
        {
            _type = "EnterFullScreen";
        }
    }

    public class ExitFullScreenAdaptedAction : AdaptedAction
    {
        string _type;

        public string type { get { return _type; } }

        public ExitFullScreenAdaptedAction(Action action) : base(action)
        {
            _type = "ExitFullScreen";
        }
    }

	public class OpenUrlAdaptedAction : AdaptedAction
    {
        string _type;
        string _address;
        string _frameId;
        bool _openNew;

        public string type { get { return _type; } }
        public string address { get { return _address; } }
        public string frameId { get { return _frameId; } }
        public bool openNew { get { return _openNew; } }

        public OpenUrlAdaptedAction(OpenUrlAction action) : base(action)
        {
            _type = "OpenUrl";
            _address = action?.Address.Value;
            _frameId = action.FrameID?.ItemID.ToString();
				// Lowercases OpenNew and then parses it, so "True" gives true; a missing OpenNew,
				// a null value or text other than true or false ends in the catch and gives false.
				try
				{
					_openNew = bool.Parse(action.OpenNew.Value.ToLower());
				}
				catch (System.Exception)
				{
					_openNew = false;
				}
				
				}
        
	}

	public class ShowStatusAdaptedAction : AdaptedAction
    {
        string _type;

        public string type { get { return _type; } }

        public ShowStatusAdaptedAction(Action action) : base(action)
        {
            _type = "ShowStatus";
        }
    }

	public class CallProgramAdaptedAction : AdaptedAction
    {
        string _type;

        public string type { get { return _type; } }

        public CallProgramAdaptedAction(Action action) : base(action)
        {
            _type = "CallProgram";
        }
    }
    
	public class OpenWindowAdaptedAction : AdaptedAction
    {
        string _type;
        string _windowId;
        bool _openNew;
        string _frameId;

        public string type { get { return _type; } }
        public string WindowId { get { return _windowId; } }
        public bool OpenNew { get { return _openNew; } }
        public string FrameId { get { return _frameId; } }

        public OpenWindowAdaptedAction(OpenWindowAction action) : base(action)
        {
            _type = "OpenWindow";
            // Window and frame IDs become ItemID text, or null when absent.
            _windowId = action.WindowID?.ItemID.ToString();
            _frameId = action.FrameID?.ItemID.ToString();
            string openNew = action.OpenNew?.Value;
            // An empty or missing OpenNew means false; otherwise Convert.ToBoolean accepts only
            // true or false text, so any other value throws out of the constructor, unlike
            // OpenUrlAdaptedAction, which falls back to false.
            _openNew = (string.IsNullOrEmpty(openNew)) ? false : System.Convert.ToBoolean(openNew.ToLower());
        }
    }
}
