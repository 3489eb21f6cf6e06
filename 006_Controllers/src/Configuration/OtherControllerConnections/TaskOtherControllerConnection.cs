/*
 * A task of type OtherControllerConnection whose period and priority come from the controller
 * instance and whose body lists the peer connections. PrepareBody builds that list once from the
 * configuration's ControllerIDToOtherControllerPins. It leaves out peers whose config disables
 * incoming requests and orders the rest by Index. Later changes to that map are not picked up.
 * WriteTaskBody writes a short header and then each peer's descriptor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using AlvaVio.Library;
using SelbeLia.Hlp;
using Controllers.ControllerTypes;
using Controllers.Ports;
using FB.VisualFB;
using SelbeLiaLib;
using AlvaVio.Library.Designers;
using FB.VisualFB.CommonValues;
using JetBrains.Annotations;


namespace Controllers.Configuration.OtherControllerConnections
{
    public class TaskOtherControllerConnection : TaskConfig
    {
        private byte _portNumber = 1;
        [EditorRating(EditorTypes.КоммуникационныйПорт)]
        [PropertyCategory(CategoryNames.Controller)]
        [ReadOnly(true)]
        public byte PortNumber { get { return _portNumber; } set { _portNumber = value; } }

        private List<OtherControllerPins> OtherControllers;

        [Browsable(false)]
        public OtherControllerPins[] OtherControllerPins
        {
            get
            {
                // Reading the property builds the list on first access, the same way writing the
                // body does.
                PrepareBody();
                return OtherControllers.ToArray();
            }
            set { throw new NotSupportedException(); }
        }

        public TaskOtherControllerConnection()
        { }

        public TaskOtherControllerConnection([NotNull] ControllerConfig config, List<PortInstance> portInstances)
            : base(config)
        {
            TaskType = TaskTypes.OtherControllerConnection;
            Period = config.Instance.OtherControllerPeriod;
            Priority = config.Instance.OtherControllerPriority;
        }

        public override void ScanItem(ITreeObjectHlp treeObject)
        {
        }

        private void PrepareBody()
        {
            if (OtherControllers != null)
                return;
            OtherControllers = new List<OtherControllerPins>();

            var otherControllers = _config.OtherControllerConnections.ControllerIDToOtherControllerPins.Values
                .Where(other =>
                {
                    var conConfig = other.OtherConfig();
                    // A peer whose config cannot be resolved is kept; its WriteBinaryConfig later
                    // throws from AddIpAddresses.
                    if (conConfig == null)
                        return true;
                    return !conConfig.DisableIncomingRequests;
                })
                .OrderBy(v => v.Index);

            OtherControllers.AddRange(otherControllers);
        }

        public override void WriteTaskBody(BinaryWriter w)
        {
            PrepareBody();

            // Header: ushort 4, byte 1, the port number byte, then the number of connections as a
            // ushort.
            w.Write((ushort)4);
            w.Write((byte)1);
            w.Write(_portNumber);
            w.Write((ushort)OtherControllers.Count);

            foreach (var oc in OtherControllers)
            {
                oc.WriteBinaryConfig(w);
            }
        }
    }
}
