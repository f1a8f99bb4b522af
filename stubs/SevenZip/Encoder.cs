// Replacement of the LZMA SDK's encoder (SevenZip.Compression.LZMA.Encoder): the members the game calls, handed on to
// SharpCompress's LZMA coder, so what it writes is LZMA that any LZMA decoder reads.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
    public class Encoder
    {
        private readonly LzmaEncoderProperties mProperties = LzmaEncoderProperties.Default;

        // the 5 property bytes (lc/lp/pb, dictionary size) of the coder that Code uses
        public void WriteCoderProperties(Stream outStream)
        {
            using (LzmaStream lzma = new LzmaStream(mProperties, false, Stream.Null))
            {
                outStream.Write(lzma.Properties, 0, lzma.Properties.Length);
            }
        }

        // inSize: bytes to read from inStream (-1: to its end); outSize is not used when encoding
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            long read = 0;
            byte[] buffer = new byte[81920];
            using (LzmaStream lzma = new LzmaStream(mProperties, false, outStream))
            {
                while (inSize < 0 || read < inSize)
                {
                    int want = inSize < 0 ? buffer.Length : (int)Math.Min(buffer.Length, inSize - read);
                    int n = inStream.Read(buffer, 0, want);
                    if (n <= 0)
                    {
                        break;
                    }
                    lzma.Write(buffer, 0, n);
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
