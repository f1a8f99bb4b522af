/*
 * Writes the first seconds of an AudioClip as a 16-bit PCM wav file under TempVoice/. Save reads
 * the clip's float samples, ToWav prepends the standard 44-byte RIFF header and converts each
 * sample, and the resulting bytes go to SFile.file_write_contents.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Util;

namespace Galletor.Hunter.Util
{
    /// <summary>
    /// 把录音 AudioClip 存成 16 位 PCM 的 wav 文件（语音缓存目录 TempVoice/ 下）
    /// </summary>
    public class SavWav
    {
        const string SAVEDIC = "TempVoice/";
        const int HEADER_SIZE = 44;

        /// <summary>
        /// 保存 clip 的前 len 秒为 SAVEDIC + fileName + ".wav"
        /// </summary>
        public static bool Save(string fileName, AudioClip clip, int len)
        {
            if (clip == null || string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            try
            {
                // Frames are capped by the clip's length, and a negative len counts as 0. Example:
                // len 3 at 16000 Hz on an 80000-frame clip gives min(80000, 48000) = 48000 frames.
                // In stereo that is 96000 floats.
                int samples = Math.Min(clip.samples, Math.Max(0, len) * clip.frequency);
                float[] data = new float[samples * clip.channels];
                // With zero samples, GetData is skipped and the file holds only the header.
                if (data.Length > 0)
                {
                    clip.GetData(data, 0);
                }
                SFile.file_write_contents(SAVEDIC + fileName + ".wav", ToWav(data, clip.channels, clip.frequency));
                return true;
            }
            catch (Exception e)
            {
                // Failures in reading or writing are logged and returned as false instead of being
                // thrown.
                MLogger.LogError("SavWav.Save failed: " + e.Message);
                return false;
            }
        }

        private static byte[] ToWav(float[] data, int channels, int frequency)
        {
            using (MemoryStream stream = new MemoryStream(HEADER_SIZE + data.Length * 2))
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                // The RIFF size is the file length minus 8, that is 36 plus 2 bytes per sample.
                // For 96000 floats this is 36 + 192000.
                writer.Write(HEADER_SIZE - 8 + data.Length * 2);
                writer.Write(Encoding.ASCII.GetBytes("WAVE"));
                writer.Write(Encoding.ASCII.GetBytes("fmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)channels);
                writer.Write(frequency);
                // Byte rate and block align assume 2 bytes per channel per frame: 16000 Hz stereo
                // gives 64000 and 4.
                writer.Write(frequency * channels * 2);
                writer.Write((short)(channels * 2));
                writer.Write((short)16);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(data.Length * 2);
                foreach (float sample in data)
                {
                    // Samples are clamped to [-1, 1], scaled by 32767 and truncated toward zero:
                    // 0.5 becomes 16383 and -1 becomes -32767.
                    writer.Write((short)(Mathf.Clamp(sample, -1f, 1f) * short.MaxValue));
                }
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
