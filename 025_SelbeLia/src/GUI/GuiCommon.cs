/*
 * Holds GUI-wide constants: option values for controls and the string names of clipboard formats
 * used in drag and drop.
 */
namespace SelbeLia.GUI
{
  /// <summary>
  /// Параметры элемента управления
  /// </summary>
  public enum ControlOptions
  {
    /// <summary>
    /// The enum has no [Flags] attribute, but its values are 0, 1, 2 and 4. A combination such as
    /// ActiveInReserv | ShowFrame is 5, has no named member, and prints as "5" from ToString.
    /// </summary>
    Nothing = 0,
    ActiveInReserv = 1,
    UseMouseDoubleClick = 2,
    ShowFrame = 4
  }

  /// <summary>
  /// Форматы буфера обмена для перетаскивания
  /// </summary>
  public static class DragAndDropConst
  {
    /// <summary>
    /// Because these are const fields, each using assembly copies their text in at compile time.
    /// Changing a value therefore takes effect in callers only after they are rebuilt.
    /// </summary>
    public const string ClipboardFormatTREEPIN = "TREEPIN";
    public const string ClipboardFormatVAVSELGROUP = "VAV_SEL_GROUP";
    public const string ClipboardFormatVAVFOLDER = "VAVFOLDER";
    public const string ClipboardFormatVAVRELATIVEPATH = "VAV_RELATIVE_PATH";
    public const string ClipboardFormatVISUALFBCONNECT = "VISUALFB_CONNECT";
    public const string ClipboardFormatMSTREEPINNAME = "MS_TREEPIN_NAME";
    public const string ClipboardFormatMSPIN = "MS_PIN";
    public const string ClipboardFormatMSVISUALFB = "MS_VISUALFB";
    public const string ClipboardFormatMSTREEOBJECT = "MS_TREE_OBJECT";
    public const string ClipboardFormatMGDESIGNPINFORLINK = "MGDESIGN_PIN_FOR_LINK";
  }
}
