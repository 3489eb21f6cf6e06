// Stand-in for Stimulsoft's designer services (Stimulsoft.Report.Design), not served: the designer of a
// report as the report sees it (its host's Tag, refreshing its dictionary and pages), the designer's
// configuration service and options, and the arguments of saving a report in the designer.
using System;

namespace Stimulsoft.Report.Design
{
    public interface IStiDesigner
    {
        /// <summary>
        /// The object the program hangs on the designer (its own editor control).
        /// </summary>
        object Tag { get; set; }

        void InvokeRefreshDictionary();

        void InvokeRefreshDesigner();
    }

    public static class StiDesigner
    {
        /// <summary>
        /// The designer's configuration is not written while set.
        /// </summary>
        public static bool DontSaveDesignerConfig
        {
            get { return StiOptions.Designer.DontSaveDesignerConfig; }
            set { StiOptions.Designer.DontSaveDesignerConfig = value; }
        }
    }

    /// <summary>
    /// Writes the designer's configuration (its options) into the report configuration file, unless that is
    /// switched off.
    /// </summary>
    public class StiDesignerConfigService
    {
        public void Save()
        {
            var path = StiOptions.Configuration.DefaultReportConfigPath;
            if (StiDesigner.DontSaveDesignerConfig || string.IsNullOrEmpty(path))
                return;
            var doc = new System.Xml.Linq.XDocument(new System.Xml.Linq.XElement("DesignerConfig",
                new System.Xml.Linq.XElement("HtmlPreviewReportVisible", StiOptions.Designer.HtmlPreviewReportVisible)));
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            doc.Save(path);
        }
    }

    public class StiSavingObjectEventArgs : EventArgs
    {
        public StiSavingObjectEventArgs(bool saveAs)
        {
            SaveAs = saveAs;
            Processed = true;
        }

        /// <summary>
        /// The report is saved under another name.
        /// </summary>
        public bool SaveAs { get; }

        /// <summary>
        /// The handler saved the report; cleared, the designer saves it itself.
        /// </summary>
        public bool Processed { get; set; }
    }

    public delegate void StiSavingObjectEventHandler(object sender, StiSavingObjectEventArgs e);
}
