/*
 * Text writer over a LimitedFileStream that is opened for writing with read sharing, appending or
 * truncating by the flag and given maxLength; LimitedStream exposes that underlying stream.
 */
using System.Text;
using System.IO;

namespace AlvaVio.Library.IO.Limited
{
  public class LimitedStreamWriter : StreamWriter
  {

        public LimitedStreamWriter(string path, bool append, Encoding encoding, int bufferSize, long maxLength)
          : base(new LimitedFileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.Read, 4096,
            FileOptions.SequentialScan, maxLength), encoding, bufferSize)
        { 
        }

      public LimitedFileStream LimitedStream
      {
          get { return (LimitedFileStream) this.BaseStream; }
      }
      
  }
}
