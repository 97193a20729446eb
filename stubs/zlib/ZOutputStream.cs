// Replacement for zlib.net's ZOutputStream (zlib.net is not served here), over System.IO.Compression.
// Made with a level it compresses what is written to it; made without one it inflates it. Flush puts
// the whole result of what was written so far into the target stream.
using System;
using System.IO;
using System.IO.Compression;

namespace zlib
{
    public class ZOutputStream : Stream
    {
        readonly Stream target;
        readonly int level = -1;
        readonly MemoryStream pending = new MemoryStream();

        public ZOutputStream(Stream target)
        {
            this.target = target;
        }

        public ZOutputStream(Stream target, int level)
        {
            this.target = target;
            this.level = level;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            pending.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            pending.Position = 0;
            if (level < 0)
            {
                using (ZLibStream inflater = new ZLibStream(pending, CompressionMode.Decompress, true))
                    inflater.CopyTo(target);
            }
            else
            {
                CompressionLevel compression = level == 0 ? CompressionLevel.NoCompression : CompressionLevel.SmallestSize;
                using (ZLibStream deflater = new ZLibStream(target, compression, true))
                    pending.CopyTo(deflater);
            }
            pending.SetLength(0);
            target.Flush();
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
