// Replacement of the LZMA SDK's decoder (SevenZip.Compression.LZMA.Decoder): the members the game calls, handed on to
// SharpCompress's LZMA decoder.
using System.IO;
using SharpCompress.Compressors.LZMA;
using LzmaDecoder = SharpCompress.Compressors.LZMA.Decoder;

namespace SevenZip.Compression.LZMA
{
    public class Decoder
    {
        private readonly LzmaDecoder mDecoder = new LzmaDecoder();

        public void SetDecoderProperties(byte[] properties)
        {
            mDecoder.SetDecoderProperties(properties);
        }

        // outSize: bytes to restore (the size the file's header gives)
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            mDecoder.Code(inStream, outStream, inSize, outSize, progress);
        }
    }
}
