/*
 * Defines value structures, three of them serializable, that carry document info, item values with
 * a timestamp and a quality, and pin ids with their type.
 */
using System;
using WinAPI = AlvaVio.Library.Interop.WinAPI;


#region Disable StyleChecker for this file
// ReSharper disable InconsistentNaming
#endregion


namespace SelbeLia.Interfaces
{
    public struct MS_DOC_INFO
    {
        public SelbeLiaLib.EDocType dtType;
        public string bstrDocKey;
        public string bstrDocName;
        public int bDocExists;
        public int lCallType;
    }

    [Serializable]
    public struct PROXY_ITEM_DATA_REMOUTING
    {
        public int lClientID;
        /// <summary>
        /// pack4 fills the four bytes after lClientID, so in the default sequential layout varValue
        /// starts at offset 8. TARGET_PIN_DEF repeats the same pattern.
        /// </summary>
        public uint pack4;
        public WinAPI.VARIANT varValue;
        public WinAPI.FILETIME ftTimeStamp;
        public uint dwQuality;
        public uint pack4_2;
    }

    [Serializable]
    public struct TARGET_PIN_DEF
    {
        public int lID;
        public uint pack4;
        public WinAPI.VARIANT varValue;
        public uint dwValidity;
        public WinAPI.FILETIME ftTime;
        public uint pack4_2;
    }

    [Serializable]
    public struct TARGET_PIN_ID
    {
        public int lItemID;
        public int lIndexInItem;
        public SelbeLiaLib.PinTypes pt;
    }
}
