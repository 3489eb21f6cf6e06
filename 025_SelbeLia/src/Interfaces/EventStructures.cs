using System;
using System.Runtime.InteropServices;
using FILETIME = AlvaVio.Library.Interop.WinAPI.FILETIME;

#region Disable StyleChecker for this file
// ReSharper disable InconsistentNaming
#endregion

namespace SelbeLia.Interfaces
{
    /// <summary>
    /// Идентификатор события: временная метка (FILETIME) и индекс записи, плюс атрибут
    /// состояния объекта (см. EEventAttribute.eaEventIDTimeStamp, eaEventIDIndex,
    /// eaEventIDObjectStateId).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct EventID
    {
        public ulong ftTime;
        public uint recID;
        public int nObjectStateId;

        public EventID(ulong timeStamp, ulong recId)
        {
            ftTime = timeStamp;
            recID = (uint)recId;
            nObjectStateId = 0;
        }

        public ulong TimeStamp
        {
            get { return ftTime; }
        }

        public ulong RecID
        {
            get { return recID; }
        }

        public DateTime ActiveTime
        {
            get { return DateTime.FromFileTimeUtc((long)ftTime); }
        }

        public long ObjectStateId
        {
            get { return nObjectStateId; }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is EventID))
                return false;
            var other = (EventID)obj;
            return other.ftTime == ftTime && other.recID == recID && other.nObjectStateId == nObjectStateId;
        }

        public override int GetHashCode()
        {
            return ftTime.GetHashCode() ^ recID.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", ftTime, recID);
        }
    }

    /// <summary>
    /// Событие в формате кэша и архива событий. Строки выделяются при маршалинге, поэтому
    /// структура, прочитанная из неуправляемой памяти, освобождается через FreeArray.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
    public class EVENT_INTERNAL
    {
        public EventID eventID;
        public int nSourceID;
        public int nObjectID;
        public int nCondition;
        public short nSubcondition;
        public short nEventSourceType;
        public ushort wNewState;
        public ushort wQuality;
        public FILETIME ftActiveTime;
        public FILETIME ftInactiveTime;
        public FILETIME ftAckTime;
        public int nActorID;
        public int nActorCompID;
        public uint dwEventType;
        public uint bAckRequired;
        public int nCategory;
        public uint dwSeverity;
        public uint dwChannels;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string szMessage;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string szComment;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string szFields;

        /// <summary>
        /// Событие актуально, пока у него есть время активности.
        /// </summary>
        public bool IsActualEvent
        {
            get { return ftActiveTime.ToInt64() != 0; }
        }

        /// <summary>
        /// Читает структуру из памяти; с <paramref name="clear"/> освобождает её строки.
        /// </summary>
        public static EVENT_INTERNAL Unmarshall(IntPtr ptr, bool clear)
        {
            var result = new EVENT_INTERNAL();
            Marshal.PtrToStructure(ptr, result);
            if (clear)
                Marshal.DestroyStructure(ptr, typeof(EVENT_INTERNAL));
            return result;
        }

        /// <summary>
        /// Освобождает строки count структур, записанных подряд, и саму память.
        /// </summary>
        public static void FreeArray(IntPtr ptr, int count)
        {
            int size = Marshal.SizeOf(typeof(EVENT_INTERNAL));
            for (int i = 0; i < count; i++)
                Marshal.DestroyStructure(IntPtr.Add(ptr, i * size), typeof(EVENT_INTERNAL));
            Marshal.FreeCoTaskMem(ptr);
        }
    }

    /// <summary>
    /// Запись события, как её отдают перечислители архива.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
    public class EVENT_REC
    {
        public EventID eventID;
        public int nSourceID;
        public int nObjectID;
        public int nCondition;
        public short nSubcondition;
        public short nEventSourceType;
        public ushort wNewState;
        public ushort wQuality;
        public FILETIME ftActiveTime;
        public FILETIME ftLastUpdateTime;
        public int nActorID;
        public uint dwEventType;
        public uint bAckRequired;
        public int nCategory;
        public uint dwSeverity;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string szSource;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string szMessage;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string szConditionName;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string szComment;

        public static EVENT_REC Unmarshall(IntPtr ptr, bool clear)
        {
            var result = new EVENT_REC();
            Marshal.PtrToStructure(ptr, result);
            if (clear)
                ClearStruct(ptr);
            return result;
        }

        /// <summary>
        /// Освобождает строки записи, лежащей по адресу ptr; саму память не трогает.
        /// </summary>
        public static void ClearStruct(IntPtr ptr)
        {
            Marshal.DestroyStructure(ptr, typeof(EVENT_REC));
        }
    }

    /// <summary>
    /// Фильтр событий для передачи по COM. Массивы лежат в памяти CoTaskMem, которой владеет
    /// структура: её освобождает Dispose (или Dispose* по частям).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public class EVENT_FILTER : IDisposable
    {
        public uint dwFieldMask;
        public int bChildObjects;
        public FILETIME ftStartTime;
        public FILETIME ftEndTime;
        public uint dwNumCategories;
        public IntPtr pdwEventCategories;
        public uint dwEventSourceTypeMask;
        public uint dwLowSeverity;
        public uint dwHighSeverity;
        public uint dwNumIDs;
        public IntPtr peventIDs;
        public uint dwChannelMask;
        public uint dwNumQualities;
        public IntPtr pdwQualities;
        public uint dwNumSources;
        public IntPtr pszSourceList;
        public IntPtr pdwSourceIds;
        public uint dwNumFullObjectSources;
        public IntPtr pdwFullObjectSourceIds;
        public int bOnlyActual;
        public int bOnlyNotAcked;
        public int bOnlyActualOrNotAcked;
        public long nObjectStateId;

        public void DisposeCategories()
        {
            Free(ref pdwEventCategories);
            dwNumCategories = 0;
        }

        public void DisposeEventIds()
        {
            Free(ref peventIDs);
            dwNumIDs = 0;
        }

        public void DisposeQualities()
        {
            Free(ref pdwQualities);
            dwNumQualities = 0;
        }

        /// <summary>
        /// Строки списка источников выделены по одной, поэтому освобождаются до самого списка.
        /// </summary>
        public void DisposeSources()
        {
            if (pszSourceList != IntPtr.Zero)
            {
                for (int i = 0; i < dwNumSources; i++)
                    Marshal.FreeCoTaskMem(Marshal.ReadIntPtr(pszSourceList, i * IntPtr.Size));
                Free(ref pszSourceList);
            }
            DisposeSourceIds();
        }

        public void DisposeSourceIds()
        {
            Free(ref pdwSourceIds);
            dwNumSources = 0;
        }

        public void DisposeFullObjectSourceIds()
        {
            Free(ref pdwFullObjectSourceIds);
            dwNumFullObjectSources = 0;
        }

        public void Dispose()
        {
            DisposeCategories();
            DisposeEventIds();
            DisposeQualities();
            DisposeSources();
            DisposeFullObjectSourceIds();
        }

        private static void Free(ref IntPtr ptr)
        {
            if (ptr != IntPtr.Zero)
                Marshal.FreeCoTaskMem(ptr);
            ptr = IntPtr.Zero;
        }
    }
}
