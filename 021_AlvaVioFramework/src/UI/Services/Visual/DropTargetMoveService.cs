/*
 * Runtime settings for a drop target that moves items. They add a Copy flag and a Horizontal flag
 * to the inherited drop-target settings. The XML form, with root element DropTargetMoveService,
 * keeps both flags as attributes. RestoreObject runs the base restore first, then copies the flags
 * onto the runtime object.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Designer;
using AlvaVio.Library;
using IO = AlvaVio.Library.IO;
using AlvaVio.Framework.UI.Adorners;
using System.Xml.Serialization;
using AlvaVio.Library.Helpers;

namespace AlvaVio.Framework.UI.Services.Visual
{
    [AlvaVio.Library.Persistence.SerializationType(AlvaVio.Library.Persistence.SerializationType.Xml, typeof(PersistDropTargetMoveServiceConfig))]
    public class DropTargetMoveServiceConfig : DropTargetServiceConfig
    {
        /// <summary>
        /// Both flags default to false, which is also what a missing XML attribute gives.
        /// </summary>
        public bool Copy = false;
        public bool Horizontal = false;
    }

    [XmlRoot("DropTargetMoveService")]
    public class PersistDropTargetMoveServiceConfig : PersistDropTargetServiceConfig
    {
        [XmlAttribute]
        public bool Copy { get; set; }

        [XmlAttribute]
        public bool Horizontal { get; set; }

        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            // The cast throws if obj is not a DropTargetMoveServiceConfig.
            var component = (DropTargetMoveServiceConfig)obj;
            component.Copy = Copy;
            component.Horizontal = Horizontal;
        }
    }
}
