/*
 * Compresses a whole file with LZMA and restores it, using one shared layout: the encoder's
 * property bytes, then the uncompressed length as 8 bytes from BitConverter, then the compressed
 * stream. DecompressFileLZMA reads those headers back in the same order, so the two methods must
 * change together. Each method runs synchronously and calls the optional callback only after both
 * streams are closed.
 */
using UnityEngine;
using System.IO;
using SevenZip.Compression.LZMA;
using Galletor.Hunter.Framework.Util;

public class ComPressFile{

	public ComPressFile()
    {
    }

    // help function
    public static void CompressFileLZMA(string inFile, string outFile, System.Action callback = null)
    {
        Encoder coder = new Encoder();
        FileStream input = new FileStream(inFile, FileMode.Open);
        // FileMode.Create truncates an existing output file, so repeated calls with the same name
        // overwrite it.
        FileStream output = new FileStream(outFile, FileMode.Create);

        // Write the encoder properties
        coder.WriteCoderProperties(output);

        // Write the decompressed file size.
        output.Write(System.BitConverter.GetBytes(input.Length), 0, 8);

        // Encode the file.
        coder.Code(input, output, input.Length, -1, null);
        output.Flush();
        output.Close();
        input.Close();
        if (callback != null) { callback(); }
    }

    public static void DecompressFileLZMA(string inFile, string outFile, System.Action callback = null)
    {
        Decoder coder = new Decoder();
        FileStream input = new FileStream(inFile, FileMode.Open);
        FileStream output = new FileStream(outFile, FileMode.Create);

        // Read the decoder properties
        byte[] properties = new byte[5];
        // These 5 bytes are the properties written by WriteCoderProperties; they must be read
        // before the length bytes and applied with SetDecoderProperties before Code runs.
        input.Read(properties, 0, 5);

        // Read in the decompress file size.
        byte[] fileLengthBytes = new byte[8];
        input.Read(fileLengthBytes, 0, 8);
        long fileLength = System.BitConverter.ToInt64(fileLengthBytes, 0);

        coder.SetDecoderProperties(properties);
        coder.Code(input, output, input.Length, fileLength, null);
        output.Flush();
        output.Close();
        input.Close();
        if (callback != null) { callback(); }
    }
}
