/*
 * Ready-made FB_CONFIG_CONTROLLER values for built-in blocks; each property read returns a new
 * instance.
 */
using SelbeLia.Interfaces;

namespace Controllers.Configuration
{
    public class StandardFBConfigs
    {
        public enum FBCodes
        {
            Parser = 0,
            Repeater = 1,
            AssignFB = 2,
            DirectRepeater = 34
        };

        /// <summary>
        /// Uses code 34, which is the DirectRepeater value in FBCodes, not Repeater.
        /// </summary>
        public static FB_CONFIG_CONTROLLER RepeaterConfig
        {
            get
            {
                return new FB_CONFIG_CONTROLLER()
                        { dwFBCode = 34 };
            }
        }

        public static FB_CONFIG_CONTROLLER AssignFBConfig
        {
            get
            {
                // Code 2 matches FBCodes.AssignFB.
                return new FB_CONFIG_CONTROLLER()
                        { dwFBCode = 2 };
            }
        }
    }
}
