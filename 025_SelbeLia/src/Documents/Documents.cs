namespace SelbeLia.Documents
{
    using SelbeLia.Hlp;
    using SelbeLiaLib;

    /// <summary>
    /// Mnemoscheme document of an object; docTypeId is the project's mnemoscheme type.
    /// </summary>
    internal class Mnemo : IAttributeHlp
    {
        public Mnemo(string name, int docTypeId) : base(new AttributeClass())
        {
            Attribute.Name = name;
            Attribute.dtType = EDocType.dtMnemo;
            Attribute.DocType = (short)docTypeId;
            Attribute.DocFile = name;
        }

        public Mnemo(IAttribute attribute) : base(attribute) { }
    }

    /// <summary>
    /// Journal document of an object; docTypeId is the project's journal type.
    /// </summary>
    internal class Journal : IAttributeHlp
    {
        public Journal(string name, int docTypeId) : base(new AttributeClass())
        {
            Attribute.Name = name;
            Attribute.dtType = EDocType.dtJournal;
            Attribute.DocType = (short)docTypeId;
            Attribute.DocFile = name;
        }

        public Journal(IAttribute attribute) : base(attribute) { }
    }

    /// <summary>
    /// Report document; the two report formats derive from it (ReportNew, ReportExcel).
    /// </summary>
    public class Report : IAttributeHlp
    {
        public Report(string name) : base(new AttributeClass())
        {
            Attribute.Name = name;
            Attribute.dtType = EDocType.dtReport;
            Attribute.DocType = 0;
        }

        public Report(IAttribute attribute) : base(attribute) { }
    }

    /// <summary>
    /// Report in the Excel format: its file ends in ".xls", which is how a report's format is
    /// told (IAttributeHlp.IsNewReport).
    /// </summary>
    internal class ReportExcel : Report
    {
        public ReportExcel(string name) : base(name)
        {
            Attribute.DocFile = name + ".xls";
        }

        public ReportExcel(IAttribute attribute) : base(attribute) { }
    }
}
