/*
 * Holds the Sphera database path and the object settings list for a project, and ProjectSettings
 * exposes it. Both fields stay null until assigned, because the constructor sets nothing.
 */
namespace SelbeLia.Hlp.Settings
{
    public class SpheraProjectSettings
    {
        private string _pathToBase;
        private SpheraObjectSettings[] _objectsSettings;

        public SpheraProjectSettings()
        {
        }

        public string PathToBase
        {
            get
            {
                return _pathToBase;
            }
            set
            {
                _pathToBase = value; 
            }
        }

        public SpheraObjectSettings[] ObjectsSettings
        {
            get
            {
                return _objectsSettings;
            }
            set
            {
                _objectsSettings = value;
            }
        }
    }
}
