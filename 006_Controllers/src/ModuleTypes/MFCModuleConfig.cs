/*
 * Serializes the configuration record built for MFCInstance, LomicontInstance, I8000Instance and
 * ADAM5000Instance. After the base record it writes the first pin index, the pin count, a 10-byte
 * type string, the number, the analog type, the four pin counts and the counter mask.
 */
using System;
using System.Linq;
using Controllers.Configuration;
using System.IO;
using AlvaVio.Library;
using Controllers.ModuleTypes;
using SelbeLia.Common;
using SelbeLia.Common.PropPage;

namespace Controllers.ModuleTypes
{
    public class MFCModuleConfig : FixedModuleConfig
    {
        public MFCModuleConfig()
        {          
        }

        public MFCModuleConfig(TaskConfig task, FixedInstance instance) : base(task, instance)
        {
            // Replaced just below by the selected scale's ID when the instance has a scale chosen.
            AnalogType = 0; // MFC может работать только в int.

            if (instance.CurrentModuleScale != ModuleScale.ScaleNotDefined)
                AnalogType = (byte)instance.CurrentModuleScale.ScaleID;
        }

        public override void WriteBinaryConfig(BinaryWriter w)
        {
            base.WriteBinaryConfig(w);
            w.Write((ushort)FirstPinInArrayTask);
            // Unlike ADAMModuleConfig, each used counter adds one pin, plus one extra pin. For
            // example, AI=8, DO=8 and UsedCI=2 give 8+8+2+1 = 19.
            ushort PinCount = (ushort)(AI + AO + DI + DO + UsedCI + 1);
            w.Write(PinCount);

            // ModuleType must be non-null here because there is no fallback string; it is cut to
            // 10 characters to fit the fixed field.
            string type = ModuleType.Substring(0, Math.Min(ModuleType.Length, 10));
            w.Write(ConversionUtils.GetASCIIString(type, 10)); // тип модуля
            w.Write(Number);
            w.Write(AnalogType);

            w.Write(AI);
            w.Write(AO);
            w.Write(DI);
            w.Write(DO);
            w.Write(CountersIndexes);
        }
    }
}
