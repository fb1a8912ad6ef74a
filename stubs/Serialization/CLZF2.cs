// Stands in for LZF's CLZF2 (Compress/Decompress): hands on to System.IO.Compression's Deflate.
using System.IO;
using System.IO.Compression;

namespace Serialization
{
    public static class CLZF2
    {
        public static byte[] Compress(byte[] data)
        {
            var output = new MemoryStream();
            // This writes Deflate data, not LZF, so bytes made by the real CLZF2 don't decompress
            // here.
            using (var z = new DeflateStream(output, CompressionLevel.Fastest)) z.Write(data, 0, data.Length);
            return output.ToArray();
        }

        public static byte[] Decompress(byte[] data)
        {
            var output = new MemoryStream();
            using (var z = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress)) z.CopyTo(output);
            return output.ToArray();
        }
    }
}
