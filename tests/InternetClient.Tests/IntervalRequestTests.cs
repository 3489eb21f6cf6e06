using System;
using System.IO;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using BusinessLogic.Request;
using InternetClient.RequestForms;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace InternetClient.Tests
{
    /// <summary>
    /// "New" on a trend or journal: the interval request control hands its interval to the request, and the
    /// runtime copy is saved with the filter &lt;Settings From Till/&gt;.
    /// </summary>
    [TestClass]
    public class IntervalRequestTests
    {
        /// <summary>The control as the page loads it (the markup's DropDownList1), first time shown.</summary>
        private class IntervalControl : RequestForms_IntervalRequestControl
        {
            public IntervalControl()
            {
                DropDownList1 = new DropDownList();
                Page_Load(this, EventArgs.Empty);
            }

            public DropDownList List { get { return DropDownList1; } }
        }

        /// <summary>The runtime's trend attribute: where its copies go, and the copy it is asked to save.</summary>
        private class TrendAttribute : IAttribute
        {
            public string Folder, SavedFile, SavedParam;

            public EDocType dtType { get { return EDocType.dtTrend; } set { throw new NotSupportedException(); } }
            public string DirForRTDocuments { get { return Folder; } }
            public string DocumentOperationsService { get { return string.Empty; } }
            public void SaveRTCopy(string bstrFileName, string bstrParam)
            {
                SavedFile = bstrFileName;
                SavedParam = bstrParam;
                File.WriteAllText(bstrFileName, "copy");
            }

            public string Name { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public string DisplayName { get { throw new NotSupportedException(); } }
            public int Id { get { throw new NotSupportedException(); } }
            public int RID { get { throw new NotSupportedException(); } }
            public int DocTypeID { get { throw new NotSupportedException(); } }
            public short DocType { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public string DocClass { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public string DocFile { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public string EditorName { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public object TreeItem { get { throw new NotSupportedException(); } }
            public object MnemoInfo { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public MnemoInfo CurrentCallInfo { get { throw new NotSupportedException(); } }
            public object Document { get { throw new NotSupportedException(); } }
            public object DocumentStream { get { throw new NotSupportedException(); } }
            public object ProxyManager { get { throw new NotSupportedException(); } }
            public int IndexInCycle { get { throw new NotSupportedException(); } }
            public void OpenDocument(int bCreateScript, int bNew, int lCallType) { throw new NotSupportedException(); }
            public void GotoOtherDoc(string bstrItem, string bstrDocName, int lCallType) { throw new NotSupportedException(); }
            public void GetDefaultSize(out int pcx, out int pcy) { throw new NotSupportedException(); }
            public void ChangeVersion(int nDelta) { throw new NotSupportedException(); }
            public void Print(MnemoInfo pInfo) { throw new NotSupportedException(); }
            public void Preview(int bClose, MnemoInfo pInfo) { throw new NotSupportedException(); }
            public void Export(string bstrTargetPath) { throw new NotSupportedException(); }
            public void ReportMessage(string bstrMessage, bool bSevere, int hr, bool bShowMessageBox) { throw new NotSupportedException(); }
            public void OpenDocumentEx(MnemoInfo pInfo) { throw new NotSupportedException(); }
            public void GotoOtherDocEx(string bstrItem, string bstrDocName, MnemoInfo pInfo) { throw new NotSupportedException(); }
            public void ApplyChange(string bstrCaption) { throw new NotSupportedException(); }
            public void Rename(string bstrNewName, bool bCreateScript) { throw new NotSupportedException(); }
            public void GotoBackDocument(int nDirection, bool bCloseSelf) { throw new NotSupportedException(); }
            public void OnDocumentPinSpaceChanged() { throw new NotSupportedException(); }
            public void OpenSavedDocuments() { throw new NotSupportedException(); }
            public void GetDocumentInfo(out bool pbOpend, out bool pbAsWindow, out int pnX, out int pnY, out int pnWidth, out int pnHeight, out int phWnd) { throw new NotSupportedException(); }
            public void ReinstallDocument(object pDocFB) { throw new NotSupportedException(); }
            public void ResetCompressedImage() { throw new NotSupportedException(); }
            public void OpenHidden() { throw new NotSupportedException(); }
            public void SaveRTCopyEx(string bstrFileName, string bstrParam, MnemoInfo pInfo) { throw new NotSupportedException(); }
            public void Close(MnemoInfo pInfo) { throw new NotSupportedException(); }
            public void OpenHiddenAndToRuntime() { throw new NotSupportedException(); }
            public void SaveRTCopyMnemo(string bstrFileName, string bstrParam) { throw new NotSupportedException(); }
        }

        [TestMethod]
        public void IntervalRequestControl_SavesTheCopyWithItsSettingsFromTill()
        {
            var attribute = new TrendAttribute { Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName };
            try
            {
                var trend = new BusinessLogic.Documents.Trend(IAttributeHlp.New(attribute));
                var control = new IntervalControl();
                control.List.SelectedValue = "15 минут";

                ContentRequest request = trend.CreateNewRequest();
                control.SaveTo(request);
                request.CreateContent();

                Assert.AreEqual(Path.Combine(attribute.Folder, request.File.Name), attribute.SavedFile);
                XElement settings = XElement.Parse(attribute.SavedParam);
                Assert.AreEqual("Settings", settings.Name.LocalName);
                DateTime from = XmlConvert.ToDateTime(settings.Attribute("From").Value, XmlDateTimeSerializationMode.Local);
                DateTime till = XmlConvert.ToDateTime(settings.Attribute("Till").Value, XmlDateTimeSerializationMode.Local);
                Assert.IsTrue(Math.Abs((DateTime.Now - till).TotalSeconds) < 5);
                Assert.AreEqual(15, (till - from).TotalMinutes, 0.1);
            }
            finally
            {
                Directory.Delete(attribute.Folder, true);
            }
        }
    }
}
