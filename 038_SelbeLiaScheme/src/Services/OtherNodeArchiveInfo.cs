/*
 * Plain settable holder for a source controller index, archive id, 64-bit source id and source
 * path, with no validation and no defaults beyond the type defaults.
 */
using System;

namespace SelbeLia.Scheme.Services
{
    public class OtherNodeArchiveInfo
    {
        public Int32 SourceControllerIndex
        {
            get;
            set;
        }

        public Int32 SourceArchiveId
        {
            get;
            set;
        }

        public Int64 SourceId
        {
            get;
            set;
        }

        public String SourcePath
        {
            get;
            set;
        }
    }
}
