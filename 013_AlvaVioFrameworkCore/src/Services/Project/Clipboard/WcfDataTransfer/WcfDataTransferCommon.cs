/*
 * Defines the shared named-pipe address scheme and the id rule for clipboard data transfer. A host
 * id or data key is valid only as a GUID written as 32 hex digits without dashes.
 */
using System;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer
{
    public static class WcfDataTransferCommon
    {
        #region Constants

        public const string BaseAddressPath = "net.pipe://localhost/SelbeLia_4D";
        
        public const string ServiceName = "CopyPasteService";
        
        #endregion
        
        #region Public functions

        public static string GetServiceAddress(string hostId)
        {
            // For host id h this gives BaseAddressPath/h/CopyPasteService, the endpoint that
            // WcfDataTransferServiceHost opens for that id.
            return BaseAddressPath + @"/" + hostId + @"/" + ServiceName;
        }

        public static bool IsValidIdentification(string input)
        {
            // Accepts only the N format, so dashed or braced GUIDs and null all fail.
            return Guid.TryParseExact(input, "N", out var _);
        }
        
        public static bool AreValidIdentifications(params string[] inputs)
        {
            // An empty or null list counts as invalid.
            if (inputs == null || inputs.Length == 0)
            {
                return false;
            }

            var result = true;
            // Every input must pass. Once one fails, the && operator stops checking the rest.
            Array.ForEach(inputs, input => result = result && IsValidIdentification(input));
            
            return result;
        }
        
        public static string GenerateId()
        {
            return Guid.NewGuid().ToString("N");
        }

        #endregion
        
      
    }
}
