using FluentValidation;
using System;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.ViewModels.Validate
{ 
    public class OpcUaConnectionSettingsValidate : AbstractValidator<OpcUaConnectionSettingsViewModel>
    {
        public OpcUaConnectionSettingsValidate()
        {
            RuleFor(property => property.EndPoint)
                .NotEmpty().WithMessage("Поле EndPoint не может быть пустым").DependentRules(() => {
                    RuleFor(property => property.EndPoint).Must(value =>
                    {
                        if (!value.StartsWith("opc.tcp://"))
                        {
                            return false;
                        }
                        return true;
                    }).WithMessage("Поле EndPoint содержит неправильный формат строки подключения");
                });

            // Shared with the Must lambda below, which sets it on failure so WithMessage can name
            // the failed check and entry Key.
            string currentMessage = "";

            RuleForEach(property => property.HostCollection).Must(value =>
            { 
                if (string.IsNullOrEmpty(value.Value)) 
                {
                    currentMessage = "Поле " +value.Key + " не может быть пустым";
                    return false;
                }

                if (!value.Value.StartsWith("opc.tcp://"))
                {
                    currentMessage = "Поле " + value.Key + " содержит неправильный формат строки подключения";
                    return false;
                }
                return true;
            }).WithMessage(_ => currentMessage);


        }
    }
}
