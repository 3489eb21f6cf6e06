/*
 * Converts the triggers of a model element tree into BaseTriggers on the matching interpreter
 * elements, visiting parents before children. For each trigger, conditions are built first,
 * including nested ones; each is recorded in ctx.Elements and its operands are converted and
 * connected. Conditions with a paired event role also add Set and UnSet state-change actions to
 * the element's events, and the events are created if missing. Setters are then turned into
 * actions through ActionsProcessor and recorded in ctx.Elements. Every element must already be in
 * ctx.Elements under its model ID before this runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeLia.View.Generators.Html5.Bridge.Processors.Actions;
using SelbeLia.View.Model.DataModel;
using SelbeLia.View.Model.DataModel.Themes;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Events;
using BelvaLia.Interpreters.Core.Elements.Themes;
using Condition = SelbeLia.View.Model.DataModel.Themes.Condition;
using ConditionState = BelvaLia.Interpreters.Core.Elements.Actions.ConditionState;
using IElement = BelvaLia.Interpreters.Core.Elements.IElement;
using Parameter = SelbeLia.View.Model.DataModel.Parameter;
using Trigger = SelbeLia.View.Model.DataModel.Themes.Trigger;
using Element = SelbeLia.View.Model.DataModel.Element;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors
{
	public static class TriggerProcessor
	{
		/// <summary>
		/// Depth-first: an element's own triggers are converted before any of its children's. The
		/// "as IElement" cast gives null if the stored object is not an IElement.
		/// </summary>
		public static void ProcessElementTriggers(Element mnemoschema, Root root, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge,
		ProcessingContext ctx)
		{
			ProcessTriggers(ctx.Elements[mnemoschema.ID] as IElement, root, mnemoschema.Triggers, serverVariables, bridge, ctx);

			if (mnemoschema.Elements != null && mnemoschema.Elements.Length > 0)
				foreach (var element in mnemoschema.Elements)
						ProcessElementTriggers(element, root, serverVariables, bridge, ctx);
		}

		private static void ProcessTriggers(IElement resultElement, Root root, Trigger[] triggersArray, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge,
		                                    ProcessingContext ctx)
		{
			if (triggersArray != null)
				foreach (var trigger in triggersArray)
					ProcessTrigger(resultElement, root, trigger, serverVariables, bridge, ctx);
		}

		private static void ProcessTrigger(IElement resultElement, Root root, Trigger trigger, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge,
		ProcessingContext ctx)
		{
			// The trigger Id is the string form of ItemID, the same value that
			// AddChangeConditionAction stores as TriggerId.
			var baseTrigger = new BaseTrigger
			{
				Id = trigger.ID.ItemID.ToString(),
				Parent = resultElement,
			};

			// Conditions are attached before actions, so each condition's Set/UnSet action is
			// already inserted at the front of its event before any setter runs.
			AttachConditions( trigger, trigger.Conditions, resultElement, baseTrigger.Conditions, serverVariables, baseTrigger, ctx);
			// Setters use the element's own ServerVariables, not the serverVariables list passed
			// into this method.
			AttachActions(resultElement, trigger, baseTrigger, root, bridge, ctx);

			resultElement.Triggers.Add(baseTrigger);
		}

		private static void AttachActions(IElement resultElement, Trigger trigger, BaseTrigger baseTrigger, Root root, Html5ModelBridge bridge, ProcessingContext ctx)
		{
			foreach (var setter in trigger.Setters)
			{
				var result = ActionsProcessor.Process(setter, resultElement, root, resultElement.ServerVariables, bridge, null, ctx);
				baseTrigger.ApplyActions.Add(result);

				// Each setter's action is recorded under the setter's ID, so ID lookups in
				// ctx.Elements, such as those in the call processors, can resolve it.
				ctx.Elements.Add(setter.ID, result);
			}
		}

		/// <summary>
		/// Recursion puts nested conditions into their parent condition's Conditions list. All of
		/// them share the same trigger and element.
		/// </summary>
		private static void AttachConditions(Trigger trigger, Condition[] conditions, IElement resultElement, IList<ICondition> result, IList<ServerVariableElement> serverVariables, BaseTrigger baseTrigger,
		ProcessingContext ctx)
		{
			if (conditions != null)
				foreach (var condition in conditions)
					{
						// The condition starts as a User condition and is switched to Predefined
						// below only when its role has an opposite.
						var resultCondition = new TriggerCondition
						{
							Trigger = baseTrigger,
							Id = condition.ID.ItemID.ToString(),
							Comparer = condition.Comparer,
							ConditionType = ConditionType.User,
							Parent = resultElement,
							CompareWith = ProcessOperand(condition.Value, ctx),
							Operand = ProcessOperand(condition.Operand, ctx)
						};
						ctx.Elements.Add(condition.ID, resultCondition);

						// MouseOver is handled as MouseEnter. For example, Role "MouseOver" gives
						// eventRole "MouseEnter" and oppositeEventRole "MouseLeave". Set then goes
						// at the front of the MouseEnter event and UnSet at the front of the
						// MouseLeave event.
						var eventRole = condition.Role == "MouseOver" ? "MouseEnter" : condition.Role;
						var oppositeEventRole = eventRole != null ? GetOppositeEventRole(eventRole) : null;

						// Only paired roles (Focus, MouseDown, KeyDown, MouseEnter) become event
						// conditions. Any other role, such as Click, or a null role stays User and
						// adds no handlers.
						if (!string.IsNullOrEmpty(oppositeEventRole)) 
						{
							resultCondition.ConditionType = ConditionType.Predefined;
							AddChangeConditionAction(trigger, resultElement, resultCondition, eventRole, ConditionState.Set);
							AddChangeConditionAction(trigger, resultElement, resultCondition, oppositeEventRole, ConditionState.UnSet);
						}

						// Both the operand and the compared value follow only their Backward
						// connection, and each is attached to this condition.
						ProcessParameterConnection( serverVariables, condition.Operand, resultCondition, ctx);
						ProcessParameterConnection(serverVariables, condition.Value, resultCondition, ctx);

						result.Add(resultCondition);

						if (condition.Conditions != null)
							AttachConditions(trigger, condition.Conditions, resultElement, resultCondition.Conditions, serverVariables, baseTrigger, ctx);
					}
		}
        
		/// <summary>
		/// A null parameter gives a STRING value of null. A non-null one is converted by its STType
		/// and recorded in ctx.Parameters.
		/// </summary>
		private static ComplexValue ProcessOperand(Parameter param, ProcessingContext ctx)
			{
			var complexValue = new ComplexValue();

			if (param != null)
			{
				complexValue.STType = param.ID.STType;
				complexValue.Value = BridgeConverter.ConverParameterValueBySTType(param.ID.STType, param.Value, ctx);

				ctx.Parameters.Add(param.ID, param);
			}
			else
			{
				complexValue.STType = "STRING";
				complexValue.Value = null;
			}

			return complexValue;
		}

		private static void ProcessParameterConnection(IList<ServerVariableElement> serverVariables, Parameter param, TriggerCondition resultCondition,
		ProcessingContext ctx)
		{
			if (param != null && param.Connections != null && param.Connections.Any())
			{
				var connection = param.Connections.Where(x => x.Direction == "Backward").FirstOrDefault();

				if (connection != null)
					ConnectionsProcessor.Process(resultCondition, param, connection, serverVariables, ctx, ConnectionSourceType.Scheme);
			}
		}

		/// <summary>
		/// The Id joins the condition Id with the lower-cased state. For condition "42", that gives
		/// "42_set" and "42_unset".
		/// </summary>
		private static void AddChangeConditionAction(Trigger trigger, IElement resultElement, TriggerCondition resultCondition, string eventRole, ConditionState state)
		{
			var result = new ChangeConditionStateAction
			{
				Id = string.Format("{0}_{1}", resultCondition.Id, state.ToString().ToLower()),
				ConditionId = resultCondition.Id,
				TriggerId = trigger.ID.ItemID.ToString(),
				ConditionState = state
			};

			// An existing event whose Type equals the role is reused, so several conditions on the
			// same role share one event.
			var eventElement = resultElement.Events.FirstOrDefault(x => x.Type == eventRole);
			if (eventElement == null)
			{
				eventElement = CreateEventByRole(eventRole, resultElement);
				resultElement.Events.Add(eventElement);
			}

			eventElement.IsTriggerEvent = true;
			// Each call inserts at index 0, so the state change comes ahead of the actions already
			// on that event.
			eventElement.Actions.Insert(0, result);
		}

		/// <summary>
		/// Every role that AddChangeConditionAction can pass has a case: the four paired roles and
		/// their opposites. Any other string returns null.
		/// </summary>
		private static BelvaLia.Interpreters.Core.Elements.Events.IEvent CreateEventByRole(string eventRole, IElement parent)
		{
			BelvaLia.Interpreters.Core.Elements.Events.IEvent result = null;
			switch (eventRole)
			{
				case "Click":
					result = new ClickEvent();
					break;
				case "DoubleClick":
					result = new DoubleClickEvent();
					break;
				case "Focus":
					result = new FocusEvent();
					break;
				case "LostFocus":
					result = new BlurEvent();
					break;
				case "KeyPress":
					result = new KeyPressEvent();
					break;
				case "KeyDown":
					result = new KeyDownEvent();
					break;
				case "KeyUp":
					result = new KeyUpEvent();
					break;
				case "MouseDown":
					result = new MouseDownEvent();
					break;
				case "MouseUp":
					result = new MouseUpEvent();
					break;
				case "MouseMove":
					result = new MouseMoveEvent();
					break;
				case "MouseEnter":
					result = new MouseEnterEvent();
					break;
				case "MouseLeave":
					result = new MouseLeaveEvent();
					break;
			}

			return result;
		}

		/// <summary>
		/// The pairing works one way only. For example, "KeyDown" gives "KeyUp", but "KeyUp" and
		/// "LostFocus" give null, so conditions with those roles stay User.
		/// </summary>
		private static string GetOppositeEventRole(string eventRole)
		{
			var oppositeEventRole = string.Empty;
            
			switch (eventRole)
			{
				case "Focus":
					oppositeEventRole = "LostFocus";
					break;

				case "MouseDown":
					oppositeEventRole = "MouseUp";
					break;

				case "KeyDown":
					oppositeEventRole = "KeyUp";
					break;

				case "MouseEnter":
					oppositeEventRole = "MouseLeave";
					break;

				default:
					oppositeEventRole = null;
					break;
			}

			return oppositeEventRole;
		}
	}
}
