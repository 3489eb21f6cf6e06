/*
 * Compresses or decompresses at most count bytes from a source stream into a result stream, using
 * GZip or raw Deflate framing. The whole input is buffered in memory first, and the result stream
 * is left open.
 */
using System.IO;
using System.IO.Compression;

namespace AlvaVio.Library
{
	public class Archiver
	{
		public static void Compress(Stream source, Stream result, int count, bool gZip)
		{
			byte[] bytes = new byte[count];
			int total = 0, n;
			// Read may return fewer bytes than asked, so the loop runs until count bytes or end of
			// stream; further source bytes stay unread.
			while (total < bytes.Length && (n = source.Read(bytes, total, bytes.Length - total)) > 0)
				total += n;
			using (var outStream = gZip ? (Stream)new GZipStream(result, CompressionMode.Compress, true) : new DeflateStream(result, CompressionMode.Compress, true))
				outStream.Write(bytes, 0, total);
		}

		public static void Decompress(Stream source, Stream result, int count, bool gZip)
		{
			byte[] bytes = new byte[count];
			int total = 0, n;
			while (total < bytes.Length && (n = source.Read(bytes, total, bytes.Length - total)) > 0)
				total += n;
			using (var input = gZip ? (Stream)new GZipStream(new MemoryStream(bytes, 0, total), CompressionMode.Decompress, true) : new DeflateStream(new MemoryStream(bytes, 0, total), CompressionMode.Decompress, true))
			{
				int rByte = input.ReadByte();
				while (rByte != -1)
				{
					result.WriteByte((byte)rByte);
					rByte = input.ReadByte();
				}
			}
		}
	}
}
