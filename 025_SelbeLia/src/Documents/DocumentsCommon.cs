/*
 * Declares the contracts that documents and their items share: an item kind, a disposable control
 * loaded from and saved to files, a named item with ID, connections and value type, a
 * report-source query, and WinForms or WPF menu access.
 */
using SelbeLia.Hlp;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SelbeLia.Documents
{
  public enum DocumentItemType
  {
    Pin,
    Pout,
    FB
  }

  public interface IAbstractControl : IDisposable
  {
    IAttributeHlp Attribute { get; set; }
    IMnemoInfoHlp MnemoInfo { get; set; }
    void put_DesignMode(int mode);
    void Load(string fileName, uint mode);
    void Save(string fileName, bool fRemember);
  }

  public interface IDocumentItem
  {
    int ID { get; set; }
    string Name { get; set; }
    string Connections { get; set; }
    Type ValueType { get; set; }
    DocumentItemType ItemType { get; set; }
  }

  public interface INetDocument
  {
    /// <summary>
    /// INetDocument exposes a Windows Forms MainMenu, while IWPFDocument exposes a
    /// System.Windows.Controls.Menu, so a document implements whichever matches its UI stack.
    /// </summary>
    MainMenu MainMenu { get; }
  }

  public interface IReportService
  {
    bool ReportHasExternalSources(ReportNew report);
    IEnumerable<string> SourcesNames(ReportNew report);
  }

  public interface IWPFDocument
  {
    System.Windows.Controls.Menu MainMenu { get; }
  }
}
