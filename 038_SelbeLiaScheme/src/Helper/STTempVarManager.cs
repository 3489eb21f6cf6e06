/*
 * Hands out numbered temporary variable names from a counter held in one shared instance, which
 * ResetTempVar sets back to zero so the names start again.
 */
namespace SelbeLia.Scheme.Helper
{
    public class STTempVarManager
    {
        private const string TempName = "TEMP_";

        private int _varIndex = 0;

        static STTempVarManager()
        {
            CurrentManager = new STTempVarManager();
        }

        public static STTempVarManager CurrentManager { get; private set; }

        public string GetTempVar()
        {
            // The counter is raised before it is read, so the first name after a reset is TEMP_1.
            _varIndex++;
            return TempName + _varIndex;
        }

        public void ResetTempVar()
        {
            _varIndex = 0;
        }
    }
}
