/*
 * Carries a reference to copied data between program instances: a data key and the id of the host
 * that holds the data, both GUIDs written as 32 hex digits. ToClipboard puts a serializable DTO of
 * the pair on the system clipboard under a private format. TryFromClipboard reads that format's
 * raw bytes, deserializes them with a binder that admits only the DTO type, and rebuilds a
 * validated message. Failures on the read path give false or null instead of an exception. Two
 * messages are equal when both the key and the host id match.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer
{
    public class ClipboardMessage : IEquatable<ClipboardMessage>
    {
        #region Protected constant

        /// <summary>
        /// Colon separates a name from its value, and Semicolon separates the two name-value pairs
        /// in the text form.
        /// </summary>
        protected const char Colon = ':';
        protected const char Semicolon = ';';
        protected const bool MethodIsText = false;
        /// <summary>
        /// Clipboard format name for the DTO. The reader asks for the same name, so the writer and
        /// the reader must agree on it.
        /// </summary>
        protected const string ObjectDataFormat = "ms4_msg_copypaste_format";
        // The clipboard writes this many bytes of its serialized-object marker before the formatter's data.
        protected const int SerializedObjectMarkerLength = 16;

        #endregion

        #region Public properties

        [XmlIgnore]
        public string DataKey { get; protected set; }

        [XmlIgnore]
        public string HostId { get; protected set; }

        #endregion
        
        #region Protected properties and methods

        /// <summary>
        /// Leaves both ids null. TryFromString uses it and fills the properties as it parses.
        /// </summary>
        protected ClipboardMessage()
        {
        }

        #endregion
        
        #region Construction

        public ClipboardMessage(string dataKey, string hostId)
        {
            // Both ids must parse as GUIDs in "N" format, with 32 hex digits and no dashes. A null
            // id or a dashed GUID is rejected with an exception.
            if (!WcfDataTransferCommon.AreValidIdentifications(dataKey, hostId))
            {
                throw new Exception("wrong format of dataKey or hostId");
            }

            DataKey = dataKey;
            HostId = hostId;
        }

        #endregion

        #region ToString
        
        public override string ToString()
        {
            return StaticToString(nameof(DataKey), DataKey, nameof(HostId), HostId);
        }

        private static string StaticToString(string nameofDataKey, string dataKey, string nameofHostId, string hostId)
        {
            // For key K and host H this gives "DataKey:K;HostId:H", the form that TryFromString
            // parses back.
            return $"{nameofDataKey}{Colon}{dataKey}{Semicolon}{nameofHostId}{Colon}{hostId}";
        }

        #endregion

        #region IEquatable<>

        public override bool Equals(object obj)
        {
            if (!(obj is ClipboardMessage message))
            {
                return false;
            }
            
            return Equals(message);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public bool Equals(ClipboardMessage other)
        {
            // Compares by value, using ordinal string equality on both ids.
            return DataKey == other.DataKey && HostId == other.HostId;
        }

        #endregion

        #region Clipboard support

        public static ClipboardMessage FromClipboardOrNull()
        {
            // Gives null both when the clipboard holds no message and when reading it fails.
            return TryFromClipboard(out var result) ? result : null;
        }
        
        /// <summary>
        /// Parses the ToString form. The text must split into exactly two parts on ';'. Each part
        /// must split into exactly two pieces on ':', with the name DataKey or HostId and a valid
        /// GUID value. Any other shape returns false with message left null.
        /// </summary>
        private static bool TryFromString(string text, out ClipboardMessage message)
        {
            message = null;
            
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            // A GUID in N format contains no ':' or ';', so splitting cannot cut a valid value
            // apart.
            var parts = text.Split(Semicolon);
            
            if (parts.Length != 2)
            {
                return false;
            }
            
            var result = new ClipboardMessage();
            
            foreach (var partText in parts)
            {
                var part = partText.Split(Colon);

                if (part.Length == 2)
                {
                    if (!WcfDataTransferCommon.IsValidIdentification(part[1]))
                    {
                        return false;
                    }
                    
                    switch (part[0])
                    {
                        case nameof(HostId):
                            result.HostId = part[1];
                            break;
                        case nameof(DataKey):
                            result.DataKey = part[1];
                            break;
                        default:
                            return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            // message is assigned only after every part has parsed, so an early return leaves it
            // null.
            message = result;

            return true;
        }
  
        public void ToClipboard()
        {
            ToClipboard(DataKey, HostId);
        }
        
        private static void ToClipboard(string dataKey, string hostId)
        {
            // The clipboard gets the DTO, not this class. The DTO is marked Serializable and
            // carries only the two strings.
            var dto = new ClipboardMessageDto
            {
                DataKey = dataKey,
                HostId = hostId
            };

            // Stores the object under the private format name, which is the only format the reader
            // looks at.
            global::System.Windows.Clipboard.SetData(ObjectDataFormat, dto);
        }

        public static bool TryFromClipboard(out ClipboardMessage message)
        {
            // Any exception is turned into a false result. This includes a busy clipboard, missing
            // data, a refused type, or ids that fail the constructor's validation.
            try
            {
                if (!global::System.Windows.Clipboard.ContainsData(ObjectDataFormat))
                {
                    message = null;
                    return false;
                }
                
                // Read as raw bytes and deserialized here, so a foreign payload naming any type but
                // the DTO is refused before an object of it is made.
                var dto = ReadDtoFromClipboard();
                
                // The constructor checks both ids again, so a DTO with malformed ids throws here
                // and the method returns false.
                message = new ClipboardMessage(dto.DataKey, dto.HostId);
                
                return true;
            }
            catch
            {
                message = null;
                return false;
            }
        }

        private static ClipboardMessageDto ReadDtoFromClipboard()
        {
            // Casting to the COM IDataObject gives access to the raw HGLOBAL bytes. This bypasses
            // the WPF clipboard's own object deserialization.
            var dataObject = (global::System.Runtime.InteropServices.ComTypes.IDataObject)global::System.Windows.Clipboard.GetDataObject();
            // Asks for content in the registered format id, with lindex -1 for all of it,
            // delivered in global memory.
            var format = new FORMATETC
            {
                cfFormat = (short)DataFormats.GetDataFormat(ObjectDataFormat).Id,
                dwAspect = DVASPECT.DVASPECT_CONTENT,
                lindex = -1,
                tymed = TYMED.TYMED_HGLOBAL
            };
            dataObject.GetData(ref format, out var medium);
            try
            {
                // Copies the whole global memory block into a managed array while the block is
                // locked, then unlocks it.
                var data = new byte[(int)GlobalSize(medium.unionmember)];
                Marshal.Copy(GlobalLock(medium.unionmember), data, 0, data.Length);
                GlobalUnlock(medium.unionmember);

                // Skips the marker bytes that the clipboard writes ahead of the formatter's
                // output. A block shorter than the marker makes the stream constructor throw,
                // which TryFromClipboard turns into false.
                using (var stream = new MemoryStream(data, SerializedObjectMarkerLength, data.Length - SerializedObjectMarkerLength))
                {
                    return (ClipboardMessageDto)new BinaryFormatter { Binder = new DtoBinder() }.Deserialize(stream);
                }
            }
            finally
            {
                // Releases the storage medium whether the copy and the deserialization succeed or
                // throw.
                ReleaseStgMedium(ref medium);
            }
        }

        /// <summary>
        /// Binds only the DTO's own type; any other type ends the deserialization with an exception.
        /// </summary>
        private sealed class DtoBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the type name is compared. The assembly name is ignored, so the DTO binds
                // whatever assembly the writer recorded.
                if (typeName != typeof(ClipboardMessageDto).FullName)
                    throw new SerializationException("Type is not allowed in a clipboard message.");
                return typeof(ClipboardMessageDto);
            }
        }

        /// <summary>
        /// Native global-memory and OLE functions used to read and release the clipboard's HGLOBAL
        /// medium.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern UIntPtr GlobalSize(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("ole32.dll")]
        private static extern void ReleaseStgMedium(ref STGMEDIUM pmedium);

        #endregion
    }
    
    /// <summary>
    /// Serializable carrier for the two ids. It is the only type DtoBinder lets the clipboard
    /// reader create.
    /// </summary>
    [Serializable]
    public class ClipboardMessageDto
    {
        public string DataKey { get; set; }

        public string HostId { get; set; }
    }
}
