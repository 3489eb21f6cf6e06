/*
 * Function codes for the subscribe-control request family and its sub-functions, plus the
 * universal-protocol code and the JSON request type that JsonControllerCommand sends.
 */
namespace SelbeLia.Controllers.RT.Commands
{
	public class CommandNumbers
	{
		public const byte SubscribeControl = 0x55;
		/// <summary>
		/// Backed by byte, so a member casts straight to the single sub-function byte of a request.
		/// </summary>
		public enum SubscribeControlFunc : byte
		{
			CreateSubscribe = 1,
			DeleteSubscribe = 2,
			AddVarToSubscribe = 3,
			RemoveVarFromSubscribe = 4,
			GetVarsForSubscribe = 5,
			SetVarsForSubscribe = 6,
			EndReadSubscribe = 7,
			CallPous = 8,
			GetArchiveItems = 20,
			HistoryReadRaw = 21,
		}

		public const byte UniversalProtocol = 0x64;
		public enum UniversalProtocolRequestType
		{
			JSON = 0x01
		}
	}
}
