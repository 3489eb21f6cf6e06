/*
 * Immutable pair of a project name and a status text, built by
 * SelbeLiaSession.CurrentProjectNameAndStatus from the project file name and its design mode.
 */
namespace BusinessLogic
{
    public class ProjectNameAndStatus
    {
        private string _name;
        private string _status;

        public ProjectNameAndStatus(string name, string status)
        {
            _name = name;
            _status = status;
        }

        public string Name
        {
            get { return _name; }
        }

        public string Status
        {
            get { return _status; }
        }
    }
}
