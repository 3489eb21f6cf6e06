/*
 * FixedInstance variant that derives a kind code from its type ID and pin counts, and from that
 * code its Dimension and MaxNumber. Analog pins are int unless float pouts are on. The scale
 * bounds are fixed at -1023 and 1023, and the configuration is written as an MFCModuleConfig.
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
    public class LomicontInstance : FixedInstance 
    {
        public LomicontInstance(string typeID) : base(typeID)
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

        /// <summary>
        /// Constant bounds replace the module-scale lookup that FixedInstance performs.
        /// </summary>
        public override float ScaleHi
        {
            get
            {
                return 1023f;
            }
        }

        public override float ScaleLo
        {
            get
            {
                return -1023f;
            }
        }

        /// <summary>
        /// Divides by 8 for kinds 0 to 3, by 16 for kind 4 and by 2 for kind 5, rounding up. For
        /// example, DI=12 on kind 0 gives ceil(1.5) = 2.
        /// </summary>
        public override int Dimension
        {
            get
            {
                FixedType type = (FixedType)(object)Type;

                switch (ModuleType)
                {
                    case 0:
                        return (int)Math.Ceiling(type.DI / 8.0);
                    case 1:
                        return (int)Math.Ceiling(type.DO / 8.0);
                    case 2:
                        return (int)Math.Ceiling(type.AI / 8.0);
                    case 3:
                        return (int)Math.Ceiling(type.AO / 8.0);
                    case 4:
                        return (int)Math.Ceiling(type.DO / 16.0);
                    case 5:
                        return (int)Math.Ceiling(type.AI / 2.0);
                    default:
                        throw new Exception("Не известный тип модуля: " + ModuleType);
                }
            }
        }

        /// <summary>
        /// Depends only on the kind code: kinds 0 to 5 map to 64, 32, 16, 8, 4 and 1.
        /// </summary>
        public override int MaxNumber
        {
            get
            {
                switch (ModuleType)
                {
                    case 0:
                        return 64;
                    case 1:
                        return 32;
                    case 2:
                        return 16;
                    case 3:
                        return 8;
                    case 4:
                        return 4;
                    case 5:
                        return 1;
                    default:
                        throw new Exception("Не известный тип модуля: " + ModuleType);
                }
            }
        }

        /// <summary>
        /// Type-ID checks come first, so any "CIP" type is kind 4 even if it has DI pins. Otherwise
        /// the first non-zero count, checked in DI, DO, AI, AO order, gives kinds 0 to 3. A type
        /// with all counts at zero throws, which also makes Dimension and MaxNumber throw.
        /// </summary>
        public override int ModuleType
        {
            get
            {
                var type = (FixedType)Type;

                if (type.TypeID.StartsWith("CIP"))
                    return 4;
                if (type.TypeID == "ICP2")
                    return 5;

                if (type.DI > 0)
                    return 0;

                if (type.DO > 0)
                    return 1;

                if (type.AI > 0)
                    return 2;

                if (type.AO > 0)
                    return 3;

                throw new Exception("Не могу определить тип модуля.");
            }
        }

        /// <summary>
        /// Gives float only when UseFloatPouts is set and int otherwise, whereas the base class
        /// always gives float.
        /// </summary>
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
