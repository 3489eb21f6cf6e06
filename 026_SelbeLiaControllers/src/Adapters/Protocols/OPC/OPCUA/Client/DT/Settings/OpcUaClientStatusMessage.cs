/*
 * Maps a StatusMessage value to its localized resource string and can append extra text after it.
 * Resources is aliased explicitly so this class always reads the project's own resource strings.
 */
using SelbeLia.Controllers.Properties;
using System;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.Settings
{
    using Resources = SelbeLia.Controllers.Properties.Resources;

    public class OpcUaClientStatusMessage
    {
        /// <summary>
        /// The result is built from the resource text for the status, and additiaonalMessage is
        /// appended only when it has text.
        /// </summary>
        public static string CreateMessage(StatusMessage status, string additiaonalMessage = null)
        {
            string message;
            switch (status)
            {
                case StatusMessage.Connecting:
                    message = Resources.DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_Connecting;
                    break;
                case StatusMessage.Connected:
                    message = Resources.DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_Conneсted;
                    break;
                case StatusMessage.ServerDoNotAvailbale:
                    message = Resources.DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_ServerDoNotAvalbale;
                    break;
                case StatusMessage.NodeLoading:
                    message = Resources.DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_NodeLoading;
                    break;
                case StatusMessage.NodeLoadError:
                    message = Resources.DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_NodeLoadError;
                    break;
                case StatusMessage.NodeLoadingCompleted:
                    message = Resources.DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_NodeLoadingCompleted;
                    break;
                case StatusMessage.SessionError:
                    message = Resources.DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_SessionError;
                    break;
                case StatusMessage.UriFormatError:
                    message = Resources.DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_UriFormatError;
                    break;
                case StatusMessage.SettingsFormatError:
                    message = Resources.DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_SettingsFormatError;
                    break;
                case StatusMessage.NodeProcessing:
                    message = Resources.OpcUaClientStatusMessage_CreateMessage_Обработка_узлов___;
                    break;
                case StatusMessage.AttributLoading:
                    message = Resources.OpcUaClientStatusMessage_CreateMessage_Загрузка_атрибутов___;
                    break;
                case StatusMessage.CreateAttributeCollection:
                    message = Resources.OpcUaClientStatusMessage_CreateMessage_Создание_коллекции_атрибутов___;
                    break;

                // Any StatusMessage value without a case here throws, so each new enum member
                // needs its own branch.
                default:
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }

            return string.IsNullOrEmpty(additiaonalMessage) ? message : $@"{message}  {additiaonalMessage}";
        }
    }
}
