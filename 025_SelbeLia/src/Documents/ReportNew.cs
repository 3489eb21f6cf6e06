/*
 * Represents a report document whose content lives in a report.mrt file inside the folder named by
 * DocFile. It can copy that file out and tell whether the file's root element marks the report as
 * protected. It also classifies the report's data sources by type name through the project's
 * report service, which is looked up again on each access.
 */
namespace SelbeLia.Documents
{
    using System.IO;
    using System.Linq;
    using System.Xml;
    using SelbeLia.Interfaces;
    using SelbeLiaLib;

    public class ReportNew : Report
    {     
        public const string ReportFileName = "report.mrt";
        public const string ProtectedElementName = "Protected";

        public ReportNew(string name) : base(name)
        {
            // DocFile takes the document name, which later serves as the folder holding
            // report.mrt.
            Attribute.DocClass = "{B8228F42-3FB8-4955-9B20-F5BA245BC43F}";
            Attribute.DocFile = Attribute.Name;
        }
        
        public ReportNew(SelbeLiaLib.IAttribute attribute) : base(attribute) { }
                        
        public void Export(string name)
        {
            Export(name, null);
        }
        
        /// <summary>
        /// A null or missing tempFileName makes File.Exists false, so the stored report.mrt is
        /// copied; otherwise the temporary file is copied and then deleted. The destination is
        /// overwritten in both cases.
        /// </summary>
        public void Export(string name, string tempFileName)
        {
            if(!File.Exists(tempFileName))
                File.Copy(Path.Combine(DocFile, ReportFileName), name, true);
            else
            {
                File.Copy(tempFileName, name, true);

                File.Delete(tempFileName);
            }
        }

        public bool Protected
        {
            get
            {
                // True only when the first element of report.mrt, its root, is named Protected;
                // reading stops at that element.
                using (var fs = new FileStream(Path.Combine(DocFile, ReportFileName), FileMode.Open, FileAccess.Read))
                {
                    var reader = XmlReader.Create(fs);

                    while(reader.NodeType != XmlNodeType.Element)
                        reader.Read(); 

                    return reader.Name == ProtectedElementName;
                }
            }
        }

        public bool HasExternalSources
        {
            get { return ReportService.ReportHasExternalSources(this); }
        }

        private IReportService ReportService
        {
            get { return (IReportService)((IServicesHolder)TreeItem.Project).GetService("SelbeLia.Report.Services.ReportService"); }
        }

        public string[] SourcesNames
        {
            get
            {
                return ReportService.SourcesNames(this).ToArray();
            }
        }
        
        /// <summary>
        /// Each of these checks asks the report service for the source names again and compares
        /// them exactly, case included.
        /// </summary>
        public bool HasSqlExternalSource
        {
            get
            {
                return ReportService.SourcesNames(this).Any(s => s.Equals("StiSqlSource"));
            }
        }

        public bool HasOleExternalSource
        {
            get
            {
                return ReportService.SourcesNames(this).Any(s => s.Equals("StiOleDbSource"));
            }
        }

        public bool HasOdbcExternalSource
        {
            get
            {
                return ReportService.SourcesNames(this).Any( s => s.Equals("StiOdbcSource"));
            }
        }

        public bool HasDbaseExternalSource
        {
            get
            {
                return ReportService.SourcesNames(this).Any(s => s.Equals("StiDBaseSource"));
            }
        }

        public bool HasCsvExternalSource
        {
            get
            {
                return ReportService.SourcesNames(this).Any(s => s.Equals("StiCsvSource"));
            }
        }

        public bool HasAccessExternalSource
        {
            get
            {
                return ReportService.SourcesNames(this).Any(s => s.Equals("StiMSAccessSource"));
            }
        }

        public bool HasSourceToGetExternalDataViaCoding
        {
            get
            {
                return ReportService.SourcesNames(this).Any(s => s.Equals("StiUserSource") || s.Equals("StiBusinessObjectSource") || s.Equals("StiDataTableSource") || s.Equals("StiDataViewSource"));
            }
        }
        /// <summary>
        /// True when there is at least one source and none of them matches any of the known types
        /// above. For example, StiXmlSource alone gives true, while StiXmlSource together with
        /// StiSqlSource gives false.
        /// </summary>
        public bool HasUnknowSources
        {
            get 
            { 
                return !HasAccessExternalSource && !HasCsvExternalSource && !HasDbaseExternalSource && !HasOdbcExternalSource && !HasOleExternalSource && !HasSourceToGetExternalDataViaCoding && !HasSqlExternalSource && ReportService.SourcesNames(this).Count()>0; 
            }
        }
    }
}
