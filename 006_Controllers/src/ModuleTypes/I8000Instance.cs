/*
 * Variant of FixedInstance that allows and starts at module number 0. It writes its controller
 * configuration as an MFCModuleConfig.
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
    public class I8000Instance : FixedInstance 
    {
        public I8000Instance(string typeID) : base(typeID)
        {
            // Starts at 0 to match the MinNumber override below.
            _number = 0;
        }

        public override ItemConfig CreateItemConfig(TaskConfig task)
        {
            return new MFCModuleConfig(task, this);
        }

        public override int MinNumber
        {
            get
            {
                return 0;
            }
        }
    }
}
