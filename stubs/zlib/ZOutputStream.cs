// Replacement for zlib.net's ZOutputStream (zlib.net is not served here), over System.IO.Compression.
// Made with a level it compresses what is written to it, and only finish() writes the end of the
// compressed data: Flush leaves it buffered. Made without a level it inflates what is written to it,
// and Flush (or finish) puts the result into the target stream.
using System;
using System.IO;
using System.IO.Compression;

namespace zlib
{
    public class ZOutputStream : Stream
    {
        readonly Stream target;
        readonly MemoryStream pending = new MemoryStream();
        readonly ZLibStream deflater;

        public ZOutputStream(Stream target)
        {
            this.target = target;
        }

        public ZOutputStream(Stream target, int level)
        {
            this.target = target;
            deflater = new ZLibStream(target, level == 0 ? CompressionLevel.NoCompression : CompressionLevel.SmallestSize, true);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (deflater != null)
                deflater.Write(buffer, offset, count);
            else
                pending.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            if (deflater == null)
            {
                pending.Position = 0;
                using (ZLibStream inflater = new ZLibStream(pending, CompressionMode.Decompress, true))
                    inflater.CopyTo(target);
                pending.SetLength(0);
            }
            target.Flush();
        }

        public void finish()
        {
            if (deflater != null)
                deflater.Dispose();
            Flush();
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
