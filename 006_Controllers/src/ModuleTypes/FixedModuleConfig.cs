/*
 * Captures a fixed module into a plain configuration record. It stores the type's pin counts, the
 * module number, a bitmask of inputs used as counters, and the task pin count at construction as
 * the starting pin index. Subclasses set the analog type and write the binary layout.
 */
using System;
using Controllers.ModuleTypes;
using Controllers.Configuration;
using AlvaVio.Library;

namespace Controllers.ModuleTypes
{
    public class FixedModuleConfig : ItemConfig
    {
        public string ModuleType;

        public byte Number;

        public byte AnalogType;

        public byte AI;
        public byte AO;
        public byte DI;
        public byte DO;

        public byte UsedCI;

        public uint CountersIndexes;

        public int FirstPinInArrayTask;

        public FixedModuleConfig()
        {            
        }

        public FixedModuleConfig(TaskConfig task, FixedInstance instance) : base(task)
        {
            // Taken as the task's pin count at the moment this record is built.
            this.FirstPinInArrayTask = task.Pins.Count;
            this.ModuleType = instance.TypeID;
            // Casting to byte wraps any value above 255; the property page limits Number to the
            // range 0 to 255.
            this.Number = (byte)instance.Number;

            var type = (FixedType)instance.Type;

            this.AI = (byte)type.AI;
            this.AO = (byte)type.AO;
            this.DI = (byte)type.DI;
            this.DO = (byte)type.DO;

            // Sets bit i for each input flagged as a counter and counts it. For example, flags on
            // inputs 0 and 2 give mask 5 (binary 101) and UsedCI = 2.
            for (int i = 0; i < type.CI; i++)
            {
                if (instance.CounterIndex(i))
                {
                    this.CountersIndexes |= (uint)1 << i;
                    UsedCI++;
                }
            }

            AddProperties(instance);
        }
    }
}
