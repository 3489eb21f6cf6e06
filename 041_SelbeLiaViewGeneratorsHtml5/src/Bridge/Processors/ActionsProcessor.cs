/*
 * Converts one model action into an interpreter action by its exact runtime type. Most types are
 * delegated to a per-type processor. Login, logout, backward and forward actions are built
 * directly, with only their converted ID set. An unknown type yields a Debug message and a null
 * result, which the caller still registers under the action's ID.
 */
using SelbeLia.View.Generators.Html5.Bridge.Processors.Actions;
using SelbeLia.View.Generators.Html5.Properties;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Events;
using System;
using System.Collections.Generic;
using Action = SelbeLia.View.Model.DataModel.Action;
using CallEventAction = SelbeLia.View.Model.DataModel.CallEventAction;
using CallMethodAction = SelbeLia.View.Model.DataModel.CallMethodAction;
using OpenPrintDialogAction = SelbeLia.View.Model.DataModel.OpenPrintDialogAction;
using OpenUrlAction = SelbeLia.View.Model.DataModel.OpenUrlAction;
using OpenWindowAction = SelbeLia.View.Model.DataModel.OpenWindowAction;
using OpenDialogAction = SelbeLia.View.Model.DataModel.OpenDialogAction;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors
{
 public class ActionsProcessor
 {
  /// <summary>
  /// Сгенерировать действие по реакции.
  /// </summary>
  /// <param name="action">Реакция.</param>
  /// <param name="root">Корневой элемент.</param>
  /// <param name="mnemoschema">Мнемосхема.</param>
  /// <param name="serverVariables">Перечень серверных переменных.</param>
  /// <param name="bridge">Модель-мост.</param>
  /// <param name="targetEvent">Событие, в рамках которого определяется действие.</param>
  /// <returns>Действие.</returns>
  public static IAction Process(Action action, IElement root, Root mnemoschema, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge, IEvent targetEvent, ProcessingContext ctx)
  {
   IAction result = null;
   // The parent is the owner of the triggering event, or null when no event is given. It is passed
   // on to every delegated processor.
   IRenderable parent = targetEvent?.Parent;
   // Types are compared with ==, not is, so a class derived from any listed action type falls
   // through to the unknown branch.
   if (action.GetType() == typeof(ShowMessageAction))
   {
    result = AlertActionProcessor.Process(action, mnemoschema, serverVariables, bridge, parent, ctx);
   }
   else if (action.GetType() == typeof(ShowStatusAction))
   {
    result = ShowTaskBarActionProcessor.Process(action, mnemoschema, serverVariables, bridge, parent, ctx);
   }
   else if (action.GetType() == typeof(EnterFullScreenAction) || action.GetType() == typeof(ExitFullScreenAction))
   {
    // Both full-screen actions share one processor, which receives no ProcessingContext. The
    // CloseDialog processor likewise receives none.
    result = FullScreenActionProcessor.Process(action, mnemoschema, serverVariables, bridge, parent);
   }
   else if (action.GetType() == typeof(SetParameterAction))
   {
    result = SetParameterActionProcessor.Process(action, mnemoschema, serverVariables, bridge, parent, ctx);
   }
   else if (action.GetType() == typeof(CallProgramAction))
   {
    result = CallPOUActionProcessor.Process(action, mnemoschema, serverVariables, bridge, parent, ctx);
   }
   else if (action.GetType() == typeof(SelbeLia.View.Model.DataModel.LoginAction))
   {
    // Simple actions need no further data, so only the ID is carried over from the model action.
    result = new BelvaLia.Interpreters.Core.Elements.Actions.LoginAction();
    result.Id = BridgeConverter.ConvertUID(action.ID);
   }
   else if (action.GetType() == typeof(SelbeLia.View.Model.DataModel.LogoutAction))
   {
    result = new BelvaLia.Interpreters.Core.Elements.Actions.LogoutAction();
    result.Id = BridgeConverter.ConvertUID(action.ID);
   }
   else if (action.GetType() == typeof(CallEventAction))
   {
    result = CallEventActionProcessor.Process(action, mnemoschema, serverVariables, bridge, parent, ctx);
   }
   else if (action.GetType() == typeof(CallMethodAction))
   {
    result = CallMethodActionProcessor.Process(action, mnemoschema, serverVariables, bridge, parent, ctx);
   }
   else if (action.GetType() == typeof(OpenPrintDialogAction))
   {
    result = OpenPrintActionProcessor.Process(action, mnemoschema, serverVariables, bridge, parent, ctx);
   }
   else if (action.GetType() == typeof(OpenUrlAction))
   {
    result = OpenUrlActionProcessor.Process(action, mnemoschema, serverVariables, bridge, parent, ctx);
   }
   else if (action.GetType() == typeof(OpenWindowAction))
   {
    result = OpenWindowActionProcessor.Process(action, mnemoschema, serverVariables, bridge, parent, ctx);
   }
   else if (action.GetType() == typeof(OpenDialogAction))
   {
    result = OpenDialogActionProcessor.Process(action, mnemoschema, serverVariables, bridge, parent, ctx);
   }
   else if (action.GetType() == typeof(CloseWindowAction))
   {
    // Window-closing actions go through the dialog-closing processor.
    result = CloseDialogActionProcessor.Process(action, mnemoschema, serverVariables, bridge, parent);
   }
   else if (action.GetType() == typeof(SelbeLia.View.Model.DataModel.BackwardAction))
   {
    result = new BelvaLia.Interpreters.Core.Elements.Actions.BackwardAction() ;
    result.Id = BridgeConverter.ConvertUID(action.ID);
   }
   else if (action.GetType() == typeof(SelbeLia.View.Model.DataModel.ForwardAction))
   {
    result = new BelvaLia.Interpreters.Core.Elements.Actions.ForwardAction();
    result.Id = BridgeConverter.ConvertUID(action.ID);
   }
   else
   {
    // The action is dropped rather than failing the scheme, and the result stays null.
    bridge.OnMessage(string.Format(Resources.Html5ModelBridge_Process_Неизвестный_тип_действия__0___1____Действие_будет_проигнорировано, action.Tag, action.GetType().Name), ModelBridgeMessageTypes.Debug, action.Tag);
   }
   return result;
  }
 }
}
