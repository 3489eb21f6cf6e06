/*
 * Pairs a Sphera object name with its id, and SpheraProjectSettings keeps an array of these.
 */
namespace SelbeLia.Hlp.Settings
{
    public class SpheraObjectSettings
    {
        private string _name;
        private int _id;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }


        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }


        public SpheraObjectSettings() { }
        public SpheraObjectSettings(string name, int id)
        {
            Name = name;
            Id = id;
        }

        /// <summary>
        /// Shows the object by name only, so an instance made by the parameterless constructor
        /// returns null here.
        /// </summary>
        public override string ToString()
        {
            return _name;
        }
    }

}
