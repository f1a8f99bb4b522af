// Stand-in for the LZMA SDK (SevenZip.Compression.LZMA.Encoder): compresses a stream for real, with
// System.IO.Compression's Deflate doing the work; the 5 property bytes keep the LZMA header layout.
using System;
using System.IO;
using System.IO.Compression;

namespace SevenZip.Compression.LZMA
{
    public class Encoder
    {
        // LZMA 的默认属性: lc=3 lp=0 pb=2 -> 0x5D, 字典 1 << 23
        internal const byte PropertiesByte = 0x5D;
        internal const int DictionarySize = 1 << 23;
        internal const int PropertiesSize = 5;

        public void WriteCoderProperties(Stream outStream)
        {
            byte[] props = new byte[PropertiesSize];
            props[0] = PropertiesByte;
            for (int i = 0; i < 4; i++)
            {
                props[1 + i] = (byte)(DictionarySize >> (8 * i));
            }
            outStream.Write(props, 0, PropertiesSize);
        }

        // inSize: bytes to read from inStream (-1: to its end); outSize is not used when encoding
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            long read = 0;
            byte[] buffer = new byte[81920];
            using (DeflateStream deflate = new DeflateStream(outStream, CompressionLevel.Optimal, true))
            {
                while (inSize < 0 || read < inSize)
                {
                    int want = inSize < 0 ? buffer.Length : (int)Math.Min(buffer.Length, inSize - read);
                    int n = inStream.Read(buffer, 0, want);
                    if (n <= 0)
                    {
                        break;
                    }
                    deflate.Write(buffer, 0, n);
                    read += n;
                }
            }
            if (progress != null)
            {
                progress.SetProgress(read, outStream.CanSeek ? outStream.Position : -1);
            }
        }
    }
}
