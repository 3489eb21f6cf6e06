/*
 * Settings bag that pairs an item instance with an external flag and other-node archive details.
 */
namespace SelbeLia.Scheme.Services
{
    public class ArchiveDeclarationSettings
    {
        public AlvaVio.Framework.Core.DataModel.Instances.ItemInstance Attr { get; set; }
        public bool IsExternal { get; set; }
        public OtherNodeArchiveInfo OtherNodeArchiveInfo { get; set; }
	}
}
