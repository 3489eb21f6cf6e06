using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using FB;
using FB.FBAttributes;
using SelbeLia.Common;
using SelbeLiaLib;

namespace FB.Tests
{
    /// <summary>
    /// A plug-in block as a library would write one: its pin map, events and rights come from
    /// Config\DynamicFBConfig\FB.Tests.xml (FBID = this class's GUID).
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [Guid("3A1D5E47-2C0B-4F61-9D0E-6B7C8A9F1E20")]
    [DisplayName("Тестовый блок")]
    [ImageFile(@"Images\test.bmp")]
    [AlvaVio.Library.HelpTopic("test.chm", 42)]
    [ControllerCode(7)]
    [FBActions(RightsEnum.FBChangeValue)]
    public class ConfiguredBlock : StaticFBBase
    {
        /// <summary> A setting of the block, stored with it </summary>
        public int Limit { get; set; }

        /// <summary> Out follows In, doubled; runs when the cycle updates the block </summary>
        protected override void UpdateData()
        {
            SetPinValue(2, (double)PinByID(1).GetValue() * 2);
        }
    }

    /// <summary>
    /// A block without a class configuration.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [Guid("B535F644-C084-4AA5-95DE-794C1B2AA36E")]
    public class UnconfiguredBlock : StaticFBBase
    {
    }

    /// <summary>
    /// The host's IStream over a memory stream (the native runtime hands the block its storage stream).
    /// </summary>
#pragma warning disable 618
    public class MemoryComStream : UCOMIStream
    {
        public readonly MemoryStream Stream = new MemoryStream();

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int read = Stream.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, read);
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            Stream.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt32(pcbWritten, cb);
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long position = Stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, position);
        }

        public void SetSize(long libNewSize) { Stream.SetLength(libNewSize); }
        public void CopyTo(UCOMIStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotSupportedException(); }
        public void Commit(int grfCommitFlags) { }
        public void Revert() { }
        public void LockRegion(long libOffset, long cb, int dwLockType) { }
        public void UnlockRegion(long libOffset, long cb, int dwLockType) { }
        public void Stat(out STATSTG pstatstg, int grfStatFlag) { pstatstg = new STATSTG { cbSize = Stream.Length }; }
        public void Clone(out UCOMIStream ppstm) { throw new NotSupportedException(); }
    }
#pragma warning restore 618
}
