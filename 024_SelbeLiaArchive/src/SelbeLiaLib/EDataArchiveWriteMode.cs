using System.Runtime.InteropServices;



namespace SelbeLiaLib

{
    /// <summary>
    /// Режимы записи в архив данных
    /// </summary>
    [TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.EDataArchiveWriteMode")]
    public enum EDataArchiveWriteMode

    {

        /// <summary>
        /// Режим записи "по изменению"
        /// </summary>
        dawmByChange,



        /// <summary>
        /// Режим записи "по времени"
        /// </summary>
        dawmByTime,



        /// <summary>
        /// Режим записи "по зоне нечувствительностиs"
        /// </summary>
        dawmByDeadband,

    }

}
