/*
 * Holds source controller index, archive id, item id and path for an archive on another node.
 */
namespace SelbeLia.Controllers.Services.CompileService
{
    public class OtherNodeArchiveInfo
    {
        public int SourceControllerIndex { get; set; }

        public int SourceArchiveId { get; set; }

        public long SourceId { get; set; }

        public string SourcePath { get; set; }
    }
}
