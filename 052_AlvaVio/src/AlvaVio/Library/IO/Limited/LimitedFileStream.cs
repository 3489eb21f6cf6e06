using System.IO;

namespace AlvaVio.Library.IO.Limited
{
  /// <summary>
  /// A FileStream that never grows beyond maxLength: a write that would pass the limit empties
  /// the file first, so a log kept in it starts over instead of filling the disk.
  /// </summary>
  public class LimitedFileStream : FileStream
  {
      private readonly long _maxLength;

      public LimitedFileStream(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize,
          FileOptions options, long maxLength)
          // Append is opened as OpenOrCreate and moved to the end: an append-mode FileStream
          // refuses to be emptied, which the limit needs.
          : base(path, mode == FileMode.Append ? FileMode.OpenOrCreate : mode, access, share, bufferSize, options)
      {
          _maxLength = maxLength;
          if (mode == FileMode.Append)
              Seek(0, SeekOrigin.End);
      }

      public long MaxLength
      {
          get { return _maxLength; }
      }

      public override void Write(byte[] array, int offset, int count)
      {
          if (_maxLength > 0 && Position + count > _maxLength)
          {
              Flush();
              SetLength(0);
          }
          base.Write(array, offset, count);
      }

      public override void WriteByte(byte value)
      {
          Write(new[] { value }, 0, 1);
      }
  }
}
