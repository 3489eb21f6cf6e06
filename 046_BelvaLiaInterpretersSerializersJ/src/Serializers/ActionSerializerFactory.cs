/*
 * Chooses the serializer for an action instance. The `is` checks run in order and the first match
 * wins, so an action whose type passes several checks gets the earliest one's serializer. A null
 * action or an unlisted action type returns null, and the caller has to deal with that.
 */
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Serializers.Json.Base;
using BelvaLia.Interpreters.Serializers.Json.Serializers.Actions;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers
{
    internal class ActionSerializerFactory
    {
        public static ActionSerializerBase GetByType(IAction action)
        {
            // `is` also matches subclasses, so an action type derived from FullScreenAction gets
            // this serializer unless its own check comes earlier in the list.
            if (action is FullScreenAction)
            {
                return new FullScreenActionSerializer();
            }

            if (action is CallMethodAction)
            {
                return new CallMethodActionSerializer();
            }

            if (action is SetParameterValueAction)
            {
                return new SetParameterValueActionSerializer();
            }

            if (action is AlertAction)
            {
                return new AlertActionSerializer();
            }

            if (action is CallPOUAction)
            {
                return new CallPOUActionSerializer();
            }

            if (action is ChangeConditionStateAction)
            {
                return new ChangeConditionStateActionSerializer();
            }

            if (action is OpenDialogAction)
            {
                return new OpenDialogActionSerializer();
            }

            if (action is OpenPrintDialogAction)
            {
                return new OpenPrintDialogActionSerializer();
            }

            if (action is OpenUrlAction)
            {
                return new OpenUrlActionSerializer();
            }

            if (action is OpenWindowAction)
            {
                return new OpenWindowActionSerializer();
            }

            if (action is LoginAction)
            {
                return new LoginActionSerializer();
            }

            if(action is LogoutAction)
            {
                return new LogoutActionSerializer();
            }

            if(action is CallEventAction)
            {
                return new CallEventActionSerializer();
            }

            if(action is CloseDialogAction)
            {
                return new CloseDialogActionSerializer();
            }

            if(action is ForwardAction)
            {
                return new ForwardActionSerializer();
            }

            if (action is BackwardAction)
            {
                return new BackwardActionSerializer();
            }

            if (action is ShowTaskBarAction)
            {
                return new ShowTaskBarActionSerializer();
            }

            return null;
        }
    }
}
