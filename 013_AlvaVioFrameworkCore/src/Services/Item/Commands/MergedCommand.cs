/*
 * Holds a path, a command name, a replacement command name and a merged parameter, each persisted
 * under the name given in its Persistent attribute.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Item.Commands
{
    public class MergedCommand
    {
        [Persistent(Name = "Path")]
        public ItemXPath Path { get; set; }

        /// <summary>
        /// XmlSerializer skips this property, but the Persistent attribute still lists it.
        /// </summary>
        [Persistent(Name = "PathString")]
        [XmlIgnore]
        [DebuggerHidden]
        public string PathString { get; set; }

        /// <summary>
        /// The persisted name is Commands, not CommandName.
        /// </summary>
        [Persistent(Name = "Commands")]
        public string CommandName { get; set; }

        [Persistent(Name = "NewCommand")]
        public string NewCommandName { get; set; }

        [Persistent(Name = "MergedParameter")]
        public string MergedParameter { get; set; }
    }
}
