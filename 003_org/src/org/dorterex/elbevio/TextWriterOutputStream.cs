using System;
using System.IO;

namespace org.dorterex.elbevio
{
	/// <summary>An output stream that hands its bytes to a character writer, one char per byte (ISO-8859-1), so that
	/// a writer with that charset gets the bytes back unchanged.</summary>
	public class TextWriterOutputStream : Stream
	{
		private readonly TextWriter writer;

		public TextWriterOutputStream(TextWriter writer)
		{
			this.writer = writer;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			writer.Write(System.Text.Encoding.Latin1.GetChars(buffer, offset, count));
		}

		public override void Flush()
		{
			writer.Flush();
		}

		public override bool CanRead => false;
		public override bool CanSeek => false;
		public override bool CanWrite => true;
		public override long Length => throw new NotSupportedException();
		public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
		public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
		public override void SetLength(long value) => throw new NotSupportedException();
	}
}
