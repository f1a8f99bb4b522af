// Stand-in for the LZMA SDK (SevenZip.Compression.LZMA.Decoder): restores what Encoder wrote, with
// System.IO.Compression's Deflate doing the work; checks the 5 property bytes as LZMA does.
using System;
using System.IO;
using System.IO.Compression;

namespace SevenZip.Compression.LZMA
{
    public class Decoder
    {
        private bool mPropertiesSet;

        public void SetDecoderProperties(byte[] properties)
        {
            if (properties == null || properties.Length < Encoder.PropertiesSize || properties[0] >= 9 * 5 * 5)
            {
                throw new ArgumentException("Invalid LZMA properties");
            }
            mPropertiesSet = true;
        }

        // outSize: bytes to restore (-1: all that the compressed data holds); inSize is not needed here
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            if (!mPropertiesSet)
            {
                throw new InvalidOperationException("SetDecoderProperties was not called");
            }
            long written = 0;
            byte[] buffer = new byte[81920];
            using (DeflateStream inflate = new DeflateStream(inStream, CompressionMode.Decompress, true))
            {
                while (outSize < 0 || written < outSize)
                {
                    int want = outSize < 0 ? buffer.Length : (int)Math.Min(buffer.Length, outSize - written);
                    int n = inflate.Read(buffer, 0, want);
                    if (n <= 0)
                    {
                        break;
                    }
                    outStream.Write(buffer, 0, n);
                    written += n;
                }
            }
            if (outSize >= 0 && written < outSize)
            {
                throw new InvalidDataException("LZMA data ended early");
            }
            if (progress != null)
            {
                progress.SetProgress(inStream.CanSeek ? inStream.Position : -1, written);
            }
        }
    }
}
