// Stand-in for the OPC UA SDK's Opc.Ua.StatusCodes (the SDK is not served by NuGet here).
// Only the members the code calls: the status code constants of the OPC UA specification
// (Part 4, "StatusCodes") and GetIdentifier, which finds a code by its symbolic name.
using System;
using System.Reflection;

namespace Opc.Ua
{
    public static class StatusCodes
    {
        public const uint Good = 0x00000000;
        public const uint Uncertain = 0x40000000;
        public const uint Bad = 0x80000000;

        public const uint BadUnexpectedError = 0x80010000;
        public const uint BadInternalError = 0x80020000;
        public const uint BadOutOfMemory = 0x80030000;
        public const uint BadResourceUnavailable = 0x80040000;
        public const uint BadCommunicationError = 0x80050000;
        public const uint BadEncodingError = 0x80060000;
        public const uint BadDecodingError = 0x80070000;
        public const uint BadTimeout = 0x800A0000;
        public const uint BadServiceUnsupported = 0x800B0000;
        public const uint BadShutdown = 0x800C0000;
        public const uint BadServerNotConnected = 0x800D0000;
        public const uint BadNoCommunication = 0x80310000;
        public const uint BadWaitingForInitialData = 0x80320000;
        public const uint BadUserAccessDenied = 0x801F0000;
        public const uint BadIdentityTokenRejected = 0x80210000;
        public const uint BadSessionClosed = 0x80260000;
        public const uint BadNodeIdInvalid = 0x80330000;
        public const uint BadNodeIdUnknown = 0x80340000;
        public const uint BadAttributeIdInvalid = 0x80350000;
        public const uint BadNotReadable = 0x803A0000;
        public const uint BadNotWritable = 0x803B0000;
        public const uint BadOutOfRange = 0x803C0000;
        public const uint BadNotSupported = 0x803D0000;
        public const uint BadNotFound = 0x803E0000;
        public const uint BadSecurityModeRejected = 0x80540000;
        public const uint BadHistoryOperationUnsupported = 0x80720000;
        public const uint BadTypeMismatch = 0x80740000;
        public const uint BadConfigurationError = 0x80890000;
        public const uint BadTcpEndpointUrlInvalid = 0x80830000;
        public const uint BadNotConnected = 0x808A0000;
        public const uint BadInvalidState = 0x80AF0000;
        public const uint BadDeviceFailure = 0x808B0000;
        public const uint BadSensorFailure = 0x808C0000;
        public const uint BadOutOfService = 0x808D0000;

        public const uint UncertainLastUsableValue = 0x40900000;
        public const uint UncertainSensorNotAccurate = 0x40930000;
        public const uint UncertainEngineeringUnitsExceeded = 0x40940000;
        public const uint UncertainSubNormal = 0x40950000;

        public const uint GoodLocalOverride = 0x00960000;

        /// <summary>
        /// The code of the given symbolic name (case as written in the specification); 0 when no
        /// code has that name.
        /// </summary>
        public static uint GetIdentifier(string browseName)
        {
            if (string.IsNullOrEmpty(browseName))
                return 0;
            var field = typeof(StatusCodes).GetField(browseName.Trim(), BindingFlags.Public | BindingFlags.Static);
            return field != null && field.FieldType == typeof(uint) ? (uint)field.GetValue(null) : 0;
        }
    }
}
