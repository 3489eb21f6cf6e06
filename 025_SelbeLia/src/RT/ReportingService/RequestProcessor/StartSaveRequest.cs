/*
 * A message asking to start a save for a tree item: the attribute, filter, output file and format.
 * The result is a StartSaveResponse with the new request ID, and later requests name the save by
 * that ID.
 */
using AlvaVio.Library.Persistence;

namespace SelbeLia.RT.ReportingService.RequestProcessor
{
	public class StartSaveRequest : Message
	{
        private int _treeItemID;
        private string _attributeName;
        private string _bstrFilter;
        private string _bstrOutputFile;
        /// <summary>
        /// True unless changed after construction; no constructor sets it.
        /// </summary>
        private bool _saveOnlyFirstSheet = true;
        private string _format;

        public StartSaveRequest()
        {
        }

        /// <summary>
        /// Format may be left out, and is then null.
        /// </summary>
        public StartSaveRequest(int treeItemID, string attributeName, string bstrFilter, string bstrOutputFile, string format = null)
        {
            TreeItemID = treeItemID;
            AttributeName = attributeName;
            BstrFilter = bstrFilter;
            BstrOutputFile = bstrOutputFile;
            Format = format;
        }

        public int TreeItemID
        {
            get { return _treeItemID; }
            set { _treeItemID = value; }
        }

        public string AttributeName
        {
            get { return _attributeName; }
            set { _attributeName = value; }
        }

        public string BstrFilter
        {
            get { return _bstrFilter; }
            set { _bstrFilter = value; }
        }

        public string BstrOutputFile
        {
            get { return _bstrOutputFile; }
            set { _bstrOutputFile = value; }
        }

        public bool SaveOnlyFirstSheet
        {
            get { return _saveOnlyFirstSheet; }
            set { _saveOnlyFirstSheet = value; }
        }

        public string Format
        {
            get { return _format; }
            set { _format = value; }
        }
	}
}
