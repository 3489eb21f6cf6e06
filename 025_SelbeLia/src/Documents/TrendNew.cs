namespace SelbeLia.Documents
{
    using System;
    using SelbeLia.Hlp;
    using SelbeLiaLib;

    internal class TrendNew : IAttributeHlp
    {       
        /// <summary>
        /// Prepended to the name; the file name is built from the prefixed Name: name "A" gives
        /// Name "Тренды~A" and DocFile "Тренды~A.mtc".
        /// </summary>
        private const string _prefix = "Тренды~";

        public TrendNew(string name) : base(new AttributeClass())
        {
            Attribute.Name = _prefix + name;
            Attribute.dtType = EDocType.dtTrend;
            Attribute.EditorName = TrendRightParam;
            Attribute.DocType = 0;
            Attribute.DocClass = "{923A0984-DC92-11D4-BF15-F4EADDA13766}";
            Attribute.DocFile = Attribute.Name + ".mtc";
            ((IMnemoInfo)Attribute.MnemoInfo).AllowResize = true;
        }

        public TrendNew(IAttribute attribute) : base(attribute) { }
    }
}
