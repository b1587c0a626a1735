// Stands in for ComponentAce.Compression.Libs.zlib.ZOutputStream (zlib.net, ComponentAce's port of JZlib): a
// writer that compresses what it is given into the zlib format (RFC 1950) on the stream beneath. The work is done
// by System.IO.Compression.ZLibStream. Only the members the engine calls.
using System.IO;
using System.IO.Compression;

namespace ComponentAce.Compression.Libs.zlib
{
	public class ZOutputStream
	{
		private readonly ZLibStream z;

		/// <param name="out_Renamed">the stream that gets the compressed bytes (closed by Close)</param>
		/// <param name="level">compression level, 0 (none) to 9 (best)</param>
		public ZOutputStream(Stream out_Renamed, int level)
		{
			z = new ZLibStream(out_Renamed, new ZLibCompressionOptions { CompressionLevel = level });
		}

		public void Write(byte[] b1, int off, int len)
		{
			z.Write(b1, off, len);
		}

		public void Flush()
		{
			z.Flush();
		}

		/// <summary>Finishes the compressed data and closes the stream beneath.</summary>
		public void Close()
		{
			z.Dispose();
		}
	}
}
