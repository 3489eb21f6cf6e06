/*
 * Wraps an IMnemoInfo record of window and document-opening settings behind typed properties. Most
 * properties forward directly to the record. A group of boolean flags is packed as bits into the
 * single WindowOptions value and read or written with masks. Settings converts between the
 * record's XML text and a DocumentSettings object, and SourceWindowRect converts between stored
 * edges and a Rectangle. Every property reads and writes the wrapped record live, so a change
 * through one wrapper is seen by anything else holding the same record.
 */
using System;
using System.Drawing;
using AlvaVio.Library;
using SelbeLia.Hlp.Settings.Document;
using SelbeLia.Interfaces;
using SelbeLiaLib;

namespace SelbeLia.Hlp
{
    public class IMnemoInfoHlp
    {
        /// <summary>
        /// The record that every property reads and writes. It is set once in the constructor, and
        /// Info hands out this same reference.
        /// </summary>
        private readonly IMnemoInfo _info;

        /// <summary>
        /// Creates a wrapper around a fresh MnemoInfoClass record, for callers that have no
        /// existing record.
        /// </summary>
        public static IMnemoInfoHlp New()
        {
            return new IMnemoInfoHlp(new MnemoInfoClass());
        }        

         public IMnemoInfoHlp(IMnemoInfo info)
        {
            _info = info;
        }

        public IMnemoInfo Info { get { return _info; } }
        IMnemoButtonInternal Internal { get { return (IMnemoButtonInternal) _info; } }

        public EDocType Type { get { return (EDocType)_info.dtType; } }

        public ECallType CallType { get { return (ECallType)_info.CallType; } set { _info.CallType = (int)value; } }
        /// <summary>
        /// Unlike the other members, this one allows a wrapper with no record and reports
        /// ctDocument in that case.
        /// </summary>
        public ECallType CurrentCallType { get { return _info != null ? (ECallType)_info.CurrentCallType : ECallType.ctDocument; } }
        public int Width { get { return _info.Width; } set { _info.Width = value; } }
        public int Height { get { return _info.Height; } set { _info.Height = value; } }
        public int PositionLeft { get { return _info.PositionLeft; } set { _info.PositionLeft = value; } }
        public int PositionTop { get { return _info.PositionTop; } set { _info.PositionTop = value; } }
        /// <summary>
        /// Each flag property tests one bit of WindowOptions. It sets that bit with OR, or clears
        /// it with AND against the bit's complement, leaving the other bits untouched. For example,
        /// clearing TopMost when WindowOptions is 5 gives 5 &amp; 0xfffffffe = 4.
        /// </summary>
        public bool TopMost { get { return (_info.WindowOptions & 1) != 0; } set { _info.WindowOptions = value ? (_info.WindowOptions | 1) : (_info.WindowOptions & 0xfffffffe); } }
        /// <summary>
        /// This flag is inverted: a set bit 128 means false. So with WindowOptions 128 the getter
        /// returns false, and setting true clears the bit back to 0.
        /// </summary>
        public bool CaptionAddState { get { return (_info.WindowOptions & 128) == 0; } set { _info.WindowOptions = !value ? (_info.WindowOptions | 128) : (_info.WindowOptions & 0xffffff7f); } }
        public bool HideScrollBar { get { return (_info.WindowOptions & 256) != 0; } set { _info.WindowOptions = value ? (_info.WindowOptions | 256) : (_info.WindowOptions & 0xfffffeff); } }
        public bool RestrictWindowSize { get { return (_info.WindowOptions & 64) != 0; } set { _info.WindowOptions = value ? (_info.WindowOptions | 64) : (_info.WindowOptions & 0xffffffbf); } }
        public bool MultiMonitors { get { return (_info.WindowOptions & 32) != 0; } set { _info.WindowOptions = value ? (_info.WindowOptions | 32) : (_info.WindowOptions & 0xffffffdf); } }
        public bool AllowClose { get { return _info.AllowClose; } set { _info.AllowClose = value; } }
        public bool AllowResize { get { return _info.AllowResize; } set { _info.AllowResize = value; } }
        public bool ShowBorder { get { return _info.ShowBorder; } set { _info.ShowBorder = value; } }
        public bool AllowMove { get { return _info.AllowMove; } set { _info.AllowMove = value; } }
        public bool ShowMenu { get { return (_info.WindowOptions & 4) != 0; } set { _info.WindowOptions = value ? (_info.WindowOptions | 4) : (_info.WindowOptions & 0xfffffffb); } }
        public string StringDocData { get { return _info.DocData as string; } set { _info.DocData = value; } }
        public EPositionType PositionType { get { return _info.PositionType; } set { _info.PositionType = value; } }
        public bool CloseAllWindows { get { return _info.CloseAllWindows; } set { _info.CloseAllWindows = value; } }
        public bool DisableCloseAll { get { return (_info.WindowOptions & 2) != 0; } set { _info.WindowOptions = value ? (_info.WindowOptions | 2) : (_info.WindowOptions & 0xfffffffd); } }
        public bool OpenOtherMonitor { get { return (_info.WindowOptions & 8) != 0; } set { _info.WindowOptions = value ? (_info.WindowOptions | 8) : (_info.WindowOptions & 0xfffffff7); } }
        public bool SizeInCurMonitor { get { return (_info.WindowOptions & 0x400) != 0; } set { _info.WindowOptions = value ? (_info.WindowOptions | 0x400) : _info.WindowOptions & 0xfffffbff; } }
        public bool IsMousePosition { get { return (_info.WindowOptions & 0x800) != 0; } set { _info.WindowOptions = value ? (_info.WindowOptions | 0x800) : _info.WindowOptions & 0xfffff7ff; } }
        public bool CloseOnShowProject { get {return (_info.WindowOptions & 0x10) != 0;} set {_info.WindowOptions = value ? (_info.WindowOptions | 0x10) : _info.WindowOptions & 0xffffffef;}}
        public bool OpenFromJournal { get { return (_info.WindowOptions & 0x200) != 0; } set { _info.WindowOptions = value ? (_info.WindowOptions | 0x200) : _info.WindowOptions & 0xfffffdff; } }
        /// <summary>
        /// The setter narrows the value to int, so only values in the int range round-trip through
        /// the record.
        /// </summary>
        public long ObjectStateID { get { return _info.ObjectStateId; } set { _info.ObjectStateId = (int)value; } }
        public string FrameID { get { return _info.FrameID; } set { _info.FrameID = value; } }
        public string ScreenID { get { return _info.ScreenID; } set { _info.ScreenID = value; } }
        public bool IsLoadAtStartup { get { return _info.IsLoadAtStartup; } set { _info.IsLoadAtStartup = value; } }
        public string DefaultFolderForSave { get { return _info.DefaultFolderForSave; } set { _info.DefaultFolderForSave = value; } }
        public string DefaultFileForSave { get { return _info.DefaultFileForSave; } set { _info.DefaultFileForSave = value; } }
        public bool IsNotShowInMenu { get { return _info.IsNotShowInMenu; } set { _info.IsNotShowInMenu = value; } }
        /// <summary>
        /// Reads return null both when no XML is stored and when deserialization fails; a failure
        /// is traced together with the XML instead of being thrown. Assigning null clears the
        /// stored XML.
        /// </summary>
        public DocumentSettings Settings
        {
            get
            {
                // Picks the target class from the document type: mnemo documents deserialize as
                // MnemoDocumentSettings, all others as the base DocumentSettings.
                Type t = Type == EDocType.dtMnemo ? typeof(MnemoDocumentSettings) : typeof(DocumentSettings);
                string s = _info.SettingsXml;
                try
                {
                    if (!String.IsNullOrEmpty(s))
                        return (DocumentSettings)XmlSerializerCache.LoadFromString(t, s);
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(ex, s);
                }
                return null;
            }
            set
            {
                _info.SettingsXml = value != null ? XmlSerializerCache.SaveToString(value) : null;
            }
        }

        /// <summary>
        /// The record stores left, top, right and bottom edges, and the getter turns them into
        /// width and height. Edges 10, 20, 110, 70 give a 100 by 50 rectangle, and the setter
        /// passes Right and Bottom back.
        /// </summary>
        public Rectangle SourceWindowRect
        {
            get
            {
                int VarLeft, VarTop, VarRight, VarBottom;
                _info.GetSourceWindowRect(out VarLeft, out VarTop, out VarRight, out VarBottom);
                return new Rectangle(VarLeft, VarTop, VarRight - VarLeft, VarBottom - VarTop);
            }
            set { _info.SetSourceWindowRect(value.Left, value.Top, value.Right, value.Bottom); }
        }

        /// <summary>
        /// Wraps whatever the record's own Clone returns, so the copy is only as independent as
        /// that method makes it.
        /// </summary>
        public IMnemoInfoHlp Clone()
        {
            return new IMnemoInfoHlp(_info.Clone());
        }

        /// <summary>
        /// Compares field by field through the properties, plus the raw WindowOptions value and the
        /// SettingsXml text, so every flag bit and the settings take part. The document type is not
        /// compared. Wrappers of two distinct records with equal values compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as IMnemoInfoHlp;
            if (other == null)
                return false;
            return
                CallType == other.CallType &&
                Width == other.Width &&
                Height == other.Height &&
                PositionLeft == other.PositionLeft &&
                PositionTop == other.PositionTop &&
                AllowClose == other.AllowClose &&
                AllowResize == other.AllowResize &&
                ShowBorder == other.ShowBorder &&
                StringDocData == other.StringDocData &&
                PositionType == other.PositionType &&
                CloseAllWindows == other.CloseAllWindows &&
                ObjectStateID == other.ObjectStateID &&
                FrameID == other.FrameID &&
                ScreenID == other.ScreenID &&
                IsLoadAtStartup == other.IsLoadAtStartup &&
                DefaultFolderForSave == other.DefaultFolderForSave &&
                DefaultFileForSave == other.DefaultFileForSave &&
                IsNotShowInMenu == other.IsNotShowInMenu &&
                Info.WindowOptions == other.Info.WindowOptions &&
                Info.SettingsXml == other.Info.SettingsXml;
        }
    }
}
