// Stand-in for SystemInterface.IO.IStream from the SystemWrapper package, which NuGet does not
// serve here: only the members that RegistryManager.ReadBinary calls.
using System.IO;

namespace SystemInterface.IO
{
    public interface IStream
    {
        bool CanWrite { get; }

        long Position { get; set; }

        void Write(byte[] buffer, int offset, int count);

        long Seek(long offset, SeekOrigin origin);
    }
}
