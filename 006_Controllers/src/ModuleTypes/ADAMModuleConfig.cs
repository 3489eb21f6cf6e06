/*
 * Builds and serializes the binary configuration record that plain FixedInstance modules produce.
 * FixedModuleConfig supplies the pin counts, number and counter mask, and this class adds an init
 * command, a default module-type string and its own pin-count rule. WriteBinaryConfig appends
 * these fields after the base record in a fixed order.
 */
using System;
using System.Linq;
using System.IO;
using Controllers.Configuration;
using AlvaVio.Library;
using SelbeLia.Common;

namespace Controllers.ModuleTypes
{
    public class ADAMModuleConfig : FixedModuleConfig
    {
        const string DefaultModuleType = "I-7000";

        public string InitCommand;

        public ADAMModuleConfig() { }

        public ADAMModuleConfig(TaskConfig task, FixedInstance instance) : base(task, instance)
        {
            // Replaced just below by the selected scale's ID when the instance has a scale chosen.
            AnalogType = 1; // Пока считаем, что ADAM может работать только в int.
            InitCommand = "";

            if (instance.CurrentModuleScale != ModuleScale.ScaleNotDefined)
                AnalogType = (byte)instance.CurrentModuleScale.ScaleID;
        }

        /// <summary>
        /// Fields are written in a fixed order, and the strings have fixed widths, so adding or
        /// reordering writes changes the record layout.
        /// </summary>
        public override void WriteBinaryConfig(BinaryWriter w)
        {
            base.WriteBinaryConfig(w);
            w.Write((ushort)FirstPinInArrayTask);
            // Each used counter is counted twice, plus one extra pin. For example, AI=4, DI=8 and
            // UsedCI=2 give 4+8+2*2+1 = 17.
            ushort PinCount = (ushort)(AI + AO + DI + DO + UsedCI * 2 + 1);
            w.Write(PinCount);

            // A null ModuleType falls back to DefaultModuleType, and longer names are cut to 10
            // characters so they fit the 10-byte field written next.
            string type = ModuleType == null ? DefaultModuleType : ModuleType.Substring(0, Math.Min(ModuleType.Length, 10));
            w.Write(ConversionUtils.GetASCIIString(type, 10)); // тип модуля
            w.Write(Number);
            w.Write(ConversionUtils.GetASCIIString(InitCommand, 20)); // команда иниц.
            w.Write(AnalogType);

            w.Write(AI);
            w.Write(AO);
            w.Write(DI);
            w.Write(DO);
            w.Write(CountersIndexes);
        }
    }
}
