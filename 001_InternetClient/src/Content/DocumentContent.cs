/*
 * Turns a requested document file into content a page can show. CreateContent copies the source
 * into the site's temp image folder under the request's unique name, picks a subclass by extension
 * and keeps only the web-relative path. Render later fills a panel; for HTML it reads the copy
 * through MSHTML, moves the body markup in and passes the style sheets to the MainWindow page.
 */
using System;
using System.Web.UI.WebControls;
using AlvaVio.Library;
using System.Web.UI.HtmlControls;

namespace InternetClient.Content
{
    public class DocumentContent
    {
        protected string _relativeFileName;
        public DocumentContent(string relativeFileName)
        {
            _relativeFileName = relativeFileName;
        }

        public virtual void Render(Panel panel)
        {
        }

        public string RealativeFileName
        {
            get
            {
                return _relativeFileName;
            }
        }

        /// <summary>
        /// The copy into the temp folder is made before the extension is checked, so a file of an
        /// unsupported type is still copied and then rejected.
        /// </summary>
        public static DocumentContent CreateContent(BusinessLogic.Request.ContentRequest request, System.Web.HttpServerUtility server)
        {
            System.IO.FileInfo fileInfo = request.File;
            if (!System.IO.File.Exists(fileInfo.FullName))
                throw new Exception(string.Format("Не могу найти файл {0}", fileInfo.FullName));

            string tempNonAbsolutePath = string.Format(@"{0}\{1}", MyConsts.TempImageFolder, request.UniqueFileName);//используется для создания контрола на странице. Должен быть относительным
            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(server.MapPath(MyConsts.TempImageFolder));

            if (!dir.Exists)
                dir.Create();

            string tempFileName = server.MapPath(tempNonAbsolutePath);//используется для копирования файла. Должен быть полным
            try
            {
                // An existing temp file of that name is reused without copying, and its companion
                // folder is not copied again either.
                if (!System.IO.File.Exists(tempFileName))
                {
                    System.IO.File.Copy(fileInfo.FullName, tempFileName);

                    if (fileInfo.Extension.ToLower() == ".html")
                    {
                        // For C:\docs\report.html this copies C:\docs\report.files beside the temp
                        // copy as TempImage\report.files, keeping the original base name although
                        // the file itself was renamed; the src rewrite in HtmlContent points
                        // there.
                        System.IO.DirectoryInfo updates = new System.IO.DirectoryInfo(System.IO.Path.Combine(fileInfo.DirectoryName, System.IO.Path.GetFileNameWithoutExtension(fileInfo.Name)) + ".files");
                        if (updates.Exists)
                            AlvaVio.Library.IO.DirectoryHlp.Copy(updates.FullName, System.IO.Path.Combine(System.IO.Path.GetDirectoryName(tempFileName), updates.Name), null);
                    }
                }
            }
            catch (System.IO.IOException exc)
            {
                // A failed copy is accepted when the target file exists anyway, which also hides
                // an IOException from the companion folder copy; otherwise the error is rethrown
                // wrapped.
                if (!System.IO.File.Exists(tempFileName))
                    throw new Exception("Не могу скопировать файл.", exc);
            }
            string fileExtesion = fileInfo.Extension.ToLower();
            switch (fileExtesion)
            {
                case ".jpg":
                case ".png":
                    return new ImageContent(tempNonAbsolutePath);
                case ".html":
                    return new HtmlContent(tempNonAbsolutePath);
                default:
                    throw new System.Exception(string.Format("Не могу создать DocumentContent для файла {0}", fileInfo.FullName));
            }
        }
    }

    public class HtmlContent : DocumentContent
    {
        public HtmlContent(string relativeFileName)
            : base(relativeFileName)
        {
        }

        public override void Render(Panel panel)
        {
            try
            {
                mshtml.IHTMLDocument2 htmlDoc = new mshtml.HTMLDocumentClass();

                AlvaVio.Library.Interop.WinAPI.IPersistFile oFile = (AlvaVio.Library.Interop.WinAPI.IPersistFile)htmlDoc;

                try
                {
                    oFile.Load(panel.Page.MapPath(_relativeFileName), 0);

                    HtmlGenericControl content = new HtmlGenericControl();

                    int counter = 0;
                    while (htmlDoc.body == null && counter++ < 1000) System.Threading.Thread.Sleep(10);

                    content.InnerHtml = htmlDoc.body.innerHTML;
                    // Only src attributes written as src=" after a space are rewritten, e.g.
                    // src="report.files/a.png" becomes src="TempImage\report.files/a.png".
                    content.InnerHtml = content.InnerHtml.Replace(" src=\"", " src=\"TempImage\\");
                    panel.Controls.Add(content);

                    MainWindow page = (MainWindow)panel.Page;
                    foreach (object styleSheetObject in htmlDoc.styleSheets)
                    {
                        mshtml.IHTMLStyleSheet styleSheet = styleSheetObject as mshtml.IHTMLStyleSheet;

                        string styles = styleSheet.cssText;

                        page.Styles = styles;
                    }
                }
                finally
                {
                    htmlDoc.close();
                }

                panel.BorderWidth = Unit.Pixel(1);
            }
            catch (System.Exception e)
            {
                // Failures are only logged: controls already added stay in the panel, and the 1 px
                // border is set only when rendering succeeds.
                TimedTrace.WriteException(false, e);
            }
        }
    }
}
