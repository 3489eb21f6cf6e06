/*
 * Describes a fixed module type by its pin counts, optional module scales, starting pin number and
 * template. It picks which instance class to create from the category of its first supported
 * parent.
 */
using Controllers.ModuleTypes;
using FB.TreeStruct;
using FB.Persist;

namespace Controllers.ModuleTypes
{
    public class FixedType : ModuleType
    {
        public int AI, AO;
        public int DI, DO;
        /// <summary>
        /// Number of leading DI inputs that may be switched to counters; it also sizes the
        /// instance's counter-flag array.
        /// </summary>
        public int CI;

        public ModuleScale[] ModuleScales;

        /// <summary>
        /// Added to each input index when pins are named; for example, StartNumber 1 names input 0
        /// "1".
        /// </summary>
        public int StartNumber;
        public PersistTemplate Template;

        public FixedType()
        {
        }

        public override ItemInstance CreateInstance()
        {
            if (this.SupportedParents != null && this.SupportedParents.Length > 0)
            {
                // Only the first supported parent decides. An unknown category, or no parents at
                // all, gives a plain FixedInstance.
                switch (this.SupportedParents[0].Category)
                {
                    case "MFC":
                        return new MFCInstance(this.TypeID);
                    case "Lomicont":
                        return new LomicontInstance(this.TypeID);
                    case "I-8000":
                        return new I8000Instance(this.TypeID);
                    case "ADAM5000":
                        return new ADAM5000Instance(this.TypeID);
                }
            }

            return new FixedInstance(this.TypeID);
        }
    }
}
