/*
 * Declares an enum with four search kinds, three "nearest" variants and a precise one.
 */
using AlvaVio.Library;
using SelbeLia.Archive.Data.Persistence;



namespace SelbeLia.Archive.Data

{

    public enum ArchiveSearchType

    {

        NearestTop,

        NearestBottom,

        Nearest,

        Precise

    };

}
