// Stand-in for MSHTML's document (the mshtml interop of Windows' COM HTML parser, not served by NuGet):
// only what the web client's HtmlContent calls. IPersistFile.Load reads an HTML file; body.innerHTML is
// the markup between <body> and </body> (the whole text when there is no body tag), and styleSheets holds
// the document's <style> elements and the files of its <link rel="stylesheet"> elements, in document order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using AlvaVio.Library.Interop.WinAPI;

namespace mshtml
{
    public interface IHTMLElement
    {
        string innerHTML { get; }
    }

    public interface IHTMLStyleSheet
    {
        string cssText { get; }
    }

    public interface IHTMLStyleSheetsCollection : IEnumerable
    {
    }

    public interface IHTMLDocument2
    {
        /// <summary>Null until a document is loaded.</summary>
        IHTMLElement body { get; }
        IHTMLStyleSheetsCollection styleSheets { get; }
        void close();
    }

    public class HTMLDocumentClass : IHTMLDocument2, IPersistFile
    {
        private static readonly Regex BodyRegex = new Regex(@"<body\b[^>]*>(.*?)(</body\s*>|$)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex SheetRegex = new Regex(@"<style\b[^>]*>(?<css>.*?)</style\s*>|<link\b(?<attrs>[^>]*)>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex AttributeRegex = new Regex(@"\b(?<name>rel|href)\s*=\s*(""(?<value>[^""]*)""|'(?<value>[^']*)'|(?<value>[^\s>]+))", RegexOptions.IgnoreCase);

        private Element _body;
        private readonly StyleSheets _styleSheets = new StyleSheets();

        public IHTMLElement body { get { return _body; } }

        public IHTMLStyleSheetsCollection styleSheets { get { return _styleSheets; } }

        public void close()
        {
        }

        void IPersistFile.Load(string fileName, uint mode)
        {
            string html;
            using (StreamReader reader = new StreamReader(fileName, Encoding.UTF8, true))
                html = reader.ReadToEnd();

            Match bodyMatch = BodyRegex.Match(html);
            _body = new Element(bodyMatch.Success ? bodyMatch.Groups[1].Value : html);

            _styleSheets.Clear();
            foreach (Match sheet in SheetRegex.Matches(html))
            {
                if (sheet.Groups["css"].Success)
                {
                    _styleSheets.Add(new StyleSheet(sheet.Groups["css"].Value));
                    continue;
                }
                string rel = null, href = null;
                foreach (Match attribute in AttributeRegex.Matches(sheet.Groups["attrs"].Value))
                {
                    if (attribute.Groups["name"].Value.Equals("rel", StringComparison.OrdinalIgnoreCase))
                        rel = attribute.Groups["value"].Value;
                    else
                        href = attribute.Groups["value"].Value;
                }
                if (href == null || rel == null || !rel.Equals("stylesheet", StringComparison.OrdinalIgnoreCase))
                    continue;
                string sheetFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(fileName)), Uri.UnescapeDataString(href).Replace('\\', Path.DirectorySeparatorChar));
                // A linked sheet that can't be read is empty, as a browser leaves it.
                _styleSheets.Add(new StyleSheet(File.Exists(sheetFile) ? File.ReadAllText(sheetFile) : string.Empty));
            }
        }

        void IPersistFile.GetClassID(out Guid pClassID) { throw new NotImplementedException(); }
        int IPersistFile.IsDirty() { throw new NotImplementedException(); }
        void IPersistFile.Save(string fileName, bool fRemember) { throw new NotImplementedException(); }
        void IPersistFile.SaveCompleted(string fileName) { throw new NotImplementedException(); }
        void IPersistFile.GetCurFile(out string fileName) { throw new NotImplementedException(); }

        private class Element : IHTMLElement
        {
            private readonly string _innerHTML;
            public Element(string innerHTML) { _innerHTML = innerHTML; }
            public string innerHTML { get { return _innerHTML; } }
        }

        private class StyleSheet : IHTMLStyleSheet
        {
            private readonly string _cssText;
            public StyleSheet(string cssText) { _cssText = cssText; }
            public string cssText { get { return _cssText; } }
        }

        private class StyleSheets : List<IHTMLStyleSheet>, IHTMLStyleSheetsCollection
        {
        }
    }
}
