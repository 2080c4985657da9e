// Stand-in for SystemWrapper.IO.StreamWrap from the SystemWrapper package, which NuGet does not
// serve here: it hands every call on to the wrapped System.IO.Stream.
using System.IO;
using SystemInterface.IO;

namespace SystemWrapper.IO
{
    public class StreamWrap : IStream
    {
        private readonly Stream m_stream;

        public StreamWrap(Stream stream)
        {
            m_stream = stream;
        }

        public bool CanWrite => m_stream.CanWrite;

        public long Position
        {
            get => m_stream.Position;
            set => m_stream.Position = value;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            m_stream.Write(buffer, offset, count);
        }

        public long Seek(long offset, SeekOrigin origin)
        {
            return m_stream.Seek(offset, origin);
        }
    }
}
