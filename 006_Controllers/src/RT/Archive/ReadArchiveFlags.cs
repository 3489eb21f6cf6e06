/*
 * Combinable archive-read result bits; Ok is zero, meaning no bit set.
 */
namespace Controllers.RT.Archive
{
    [System.Flags]
    public enum ReadArchiveFlags
    {
        Ok = 0,
        EmptyArchive = 1,
        ArchiveTaskAbsent = 2,
        ParamAddressId8 = 4,
        ParamValue8B = 8,
        ArchiveTrimResponse = 16,
        ArchiveFromMultiple = 32
    }
}
