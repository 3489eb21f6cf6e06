using System;
using SelbeLiaLib;

namespace SelbeLia.Hlp
{
    /// <summary>
    /// A document attribute that is no attribute of the project tree: a template whose document
    /// lives in a folder of its own (for example the default journal document of a journal
    /// type). It holds the attribute's data; opening, printing and the other runtime operations
    /// belong to tree attributes and are refused.
    /// </summary>
    public class AttributeImpl : IAttribute
    {
        private readonly ITreeItemHlp _item;

        public AttributeImpl(ITreeItemHlp item, EDocType type, int docTypeId, string name, string docFile)
        {
            _item = item;
            dtType = type;
            DocTypeID = docTypeId;
            Name = name;
            DocFile = docFile;
        }

        public IAttributeHlp AttributeHlp
        {
            get { return IAttributeHlp.New(this); }
        }

        public string Name { get; set; }
        public string DisplayName { get { return Name; } }
        public int Id { get { return 0; } }
        public int RID { get { return 0; } }
        public int DocTypeID { get; private set; }
        public EDocType dtType { get; set; }
        public short DocType { get; set; }
        public string DocClass { get; set; }
        public string DocFile { get; set; }
        public string EditorName { get; set; }
        public string DirForRTDocuments { get { return DocFile; } }
        public string DocumentOperationsService { get { return null; } }
        public object TreeItem { get { return _item == null ? null : _item.TreeItem; } }
        public object MnemoInfo { get; set; }
        public MnemoInfo CurrentCallInfo { get { return null; } }
        public object Document { get { return null; } }
        public object DocumentStream { get { return null; } }
        public object ProxyManager { get { return null; } }
        public int IndexInCycle { get { return -1; } }

        private static Exception NotForTemplate()
        {
            return new NotSupportedException("Шаблон документа не открывается и не исполняется");
        }

        public void OpenDocument(int bCreateScript, int bNew, int lCallType) { throw NotForTemplate(); }
        public void GotoOtherDoc(string bstrItem, string bstrDocName, int lCallType) { throw NotForTemplate(); }
        public void GetDefaultSize(out int pcx, out int pcy) { pcx = 0; pcy = 0; }
        public void ChangeVersion(int nDelta) { }
        public void Print(MnemoInfo pInfo) { throw NotForTemplate(); }
        public void Preview(int bClose, MnemoInfo pInfo) { throw NotForTemplate(); }
        public void SaveRTCopy(string bstrFileName, string bstrParam) { throw NotForTemplate(); }
        public void Export(string bstrTargetPath) { throw NotForTemplate(); }
        public void ReportMessage(string bstrMessage, bool bSevere, int hr, bool bShowMessageBox) { AlvaVio.Library.TimedTrace.WriteTimed("{0}: {1}", Name, bstrMessage); }
        public void OpenDocumentEx(MnemoInfo pInfo) { throw NotForTemplate(); }
        public void GotoOtherDocEx(string bstrItem, string bstrDocName, MnemoInfo pInfo) { throw NotForTemplate(); }
        public void ApplyChange(string bstrCaption) { }
        public void Rename(string bstrNewName, bool bCreateScript) { Name = bstrNewName; }
        public void GotoBackDocument(int nDirection, bool bCloseSelf) { throw NotForTemplate(); }
        public void OnDocumentPinSpaceChanged() { }
        public void OpenSavedDocuments() { throw NotForTemplate(); }
        public void GetDocumentInfo(out bool pbOpend, out bool pbAsWindow, out int pnX, out int pnY, out int pnWidth, out int pnHeight, out int phWnd)
        {
            pbOpend = false; pbAsWindow = false; pnX = 0; pnY = 0; pnWidth = 0; pnHeight = 0; phWnd = 0;
        }
        public void ReinstallDocument(object pDocFB) { throw NotForTemplate(); }
        public void ResetCompressedImage() { }
        public void OpenHidden() { throw NotForTemplate(); }
        public void SaveRTCopyEx(string bstrFileName, string bstrParam, MnemoInfo pInfo) { throw NotForTemplate(); }
        public void Close(MnemoInfo pInfo) { }
        public void OpenHiddenAndToRuntime() { throw NotForTemplate(); }
        public void SaveRTCopyMnemo(string bstrFileName, string bstrParam) { throw NotForTemplate(); }
    }
}
