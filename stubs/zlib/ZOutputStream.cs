// Stand-in for zlib's ZOutputStream (not the real zlib): buffers zlib data and inflates it into the wrapped stream on Flush/Close.
using System;
using System.IO;
using System.IO.Compression;

namespace zlib
{
    public class ZOutputStream : Stream
    {
        private readonly Stream output;
        private readonly MemoryStream buffer = new MemoryStream();
        private bool closed;

        public ZOutputStream(Stream output)
        {
            this.output = output;
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => !closed;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override int Read(byte[] data, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Write(byte[] data, int offset, int count)
        {
            if (closed)
            {
                throw new ObjectDisposedException(nameof(ZOutputStream));
            }
            buffer.Write(data, offset, count);
        }

        // Inflates what was written since the last Flush; the wrapped stream stays open.
        public override void Flush()
        {
            if (buffer.Length == 0)
            {
                return;
            }
            buffer.Position = 0;
            using (ZLibStream inflater = new ZLibStream(buffer, CompressionMode.Decompress, true))
            {
                inflater.CopyTo(output);
            }
            buffer.SetLength(0);
            output.Flush();
        }

        /// <summary>
        /// Disposing flushes but leaves the wrapped stream open, whereas zlib's ZOutputStream
        /// closes it too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !closed)
            {
                closed = true;
                Flush();
            }
            base.Dispose(disposing);
        }
    }
}
