/*
 * FixedInstance variant that allows number 0, uses int analog pins unless float pouts are on, and
 * has constant scale bounds chosen by type ID. It writes its configuration as an MFCModuleConfig.
 */
using System;
using Controllers.ModuleTypes;
using FB.Persist;
using FB.TreeStruct;
using Controllers.Configuration;
using FB;
using SelbeLia.Hlp;
using SelbeLia.Common;
using SelbeLia.Common.PropPage;

namespace Controllers.ModuleTypes
{
    [Serializable]
    public class MFCInstance : FixedInstance 
    {
        public MFCInstance(string typeID) : base(typeID)
        {
            _number = 0;
        }

        public override int MinNumber
        {
            get
            {
                return 0;
            }
        }

        public override float ScaleHi
        {
            get
            {
                // Compares the whole type ID string exactly: "*.L16I" gives 16383, "*.T12" or
                // "*.L16" give 65535, and any other ID gives 4095.
                if (_typeID == "*.L16I")
                    return 16383f;
                else if (_typeID == "*.T12" || _typeID == "*.L16")
                    return 65535f;
                else
                    return 4095f;
            }
        }

        public override float ScaleLo
        {
            get
            {
                return 0f;
            }
        }

        protected override Type AnalogType
        {
            get
            {
                if (_useFloatPouts)
                    return typeof(float);

                return typeof(int);
            }
        }

        public override ItemConfig CreateItemConfig(TaskConfig task)
        {
            return new MFCModuleConfig(task, this);
        }
    }
}
