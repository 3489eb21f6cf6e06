/*
 * Plain data pair used when compiling archives: an attribute and whether it is archived
 * externally.
 */
using AlvaVio.Framework.Core.DataModel.Instances;

namespace SelbeLia.Controllers.Services.CompileService
{
    public class ArchiveDeclarationSettings
    {
        public ItemInstance Attr { get; set; }

        public bool IsExternal { get; set; }
    }
}
