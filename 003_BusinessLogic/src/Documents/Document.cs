/*
 * Represents one document of a tree item whose saved copies are files of a single extension in the
 * attribute's directory; subclasses choose the extension, the request class and the sort rank.
 * Requests scans that directory, builds one request per file by reflection on ContentRequestType,
 * keeps those whose Fill succeeds and sorts them. Name, Key, ITreeItemName and ItemID are read
 * once and cached, and documents sort by Order, then Name.
 */
using System;
using SelbeLiaLib;
using Scada = SelbeLiaLib;
using SelbeLia.Common;
using System.Xml.XPath;
using System.IO;
using System.Collections;
using BusinessLogic.Request;
using SelbeLia.Hlp;

namespace BusinessLogic.Documents
{
    public abstract class Document : IComparable
    {
        public delegate void SaveRTCopyHandler(String fileName, String scale);
        protected readonly IAttributeHlp _attribute;
        public abstract String FileExtension { get; }

        int _itemID;
        String _name;
        public String Name { get { if (_name == null) _name = _attribute.DisplayName; return _name; } }
        String _ITreeItemName;
        public String ITreeItemName { get { if (_ITreeItemName == null) _ITreeItemName = TreeItem.DisplayName; return _ITreeItemName; } }
        public void CheckForAccess(SelbeLiaSession session, string comment)
        {
            // Throws unless the session user holds the open-documents right for this attribute's
            // type; comment is passed through to the permission check.
            if (!TreeItem.RTPermissions.CheckRemoteUserPermission(session.UserName, Rights.Documents.Open, _attribute.TypeName, comment))
                throw new Exception("Вы не имеете доступа к данному документу");
        }
        String _key;
        public String Key { get { if (_key == null) _key = _attribute.Name; return _key; } }
        public EDocType DocumentType { get { return _attribute.Type; } }
        public Document(IAttributeHlp attribute)
        {
            _attribute = attribute;
        }
        String PathConverter(String path)
        {
            return path;
        }
        FileInfo[] Files
        {
            get
            {
                // A missing directory gives an empty array, so Requests returns no items instead
                // of throwing.
                DirectoryInfo info = new DirectoryInfo(PathConverter(LocalDirForRTDocuments));
                if (info.Exists)
                    return info.GetFiles("*." + FileExtension);
                return new FileInfo[0];
            }
        }

        public BusinessLogic.Request.ContentRequest[] Requests
        {
            get
            {
                ArrayList result = new ArrayList();
                
                foreach (FileInfo file in Files)
                {
                    ContentRequest request = CreateNewRequest();
                    // Files the request cannot fill from are left out.
                    if (request.Fill(file))
                        result.Add(request);
                }
                result.Sort();
                return (ContentRequest[])result.ToArray(typeof(ContentRequest));
            }
        }

        public ContentRequest GetRequest(String Key)
        {
            ContentRequest result = CreateNewRequest();
            // Key is taken as a file path and the Fill result is ignored, so a request comes back
            // even when filling failed.
            result.Fill(new FileInfo(Key));
            return result;
        }

        public ContentRequest CreateNewRequest()
        {
            // The chosen type needs a public constructor accepting this document, or Activator
            // throws.
            return (ContentRequest)Activator.CreateInstance(ContentRequestType, this);
        }
        public void Save(String fileName, String scale)
        {
            _attribute.Attribute.SaveRTCopy(fileName, scale);
        }
        
        public String LocalDirForRTDocuments { get { return _attribute.DirForRTDocuments; } }
        /// <summary>
        /// Joins project GUID and attribute ID, e.g. ID 42 gives "&lt;guid&gt;_42".
        /// </summary>
        public String UniqueName { get { return String.Format("{0}_{1}", _attribute.TreeItem.Project.Guid, _attribute.ID); } }

        public virtual Type ContentRequestType { get { return typeof(ContentRequest); } }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            Document that = (Document)obj;
            if (this.Order != that.Order)
                return this.Order - that.Order;
            return this.Name.CompareTo(that.Name);
        }

        public virtual int Order { get { return 0; } }
        #endregion

        /// <summary>
        /// Zero marks an uncached value, so an item whose ID is 0 is re-read on each call.
        /// </summary>
        public int ItemID { get { if (_itemID == 0) _itemID = TreeItem.ID; return _itemID; } }

        public ITreeItemHlp TreeItem { get { return _attribute.TreeItem; } }

        public String OperationsService { get { return _attribute.DocumentOperationsService; } }
    }
}
