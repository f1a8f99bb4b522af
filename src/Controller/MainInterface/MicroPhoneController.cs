/*
 * Records, stores, uploads and plays chat voice clips through Unity's default microphone.
 * Initilize caches the device list that StartRecord and StopRecord depend on. A recording fills an
 * AudioSource clip at 5512 Hz for up to 30 seconds, and SaveClipData writes it out as a WAV.
 * PostVoice can LZMA-compress it before uploading, then passes the returned URL to
 * MainInterfaceController.SendVoiceMsg. PlayVoice plays a cached WAV from the TempVoice folder, or
 * else downloads the compressed file, decompresses it and plays that, reading the bytes as a
 * 44-byte header followed by 16-bit mono samples at FREQUENCY.
 */
using System;
using System.Collections;
using System.IO;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
using Galletor.Framework.Log;
using Galletor.Hunter.Util;
using UnityEngine;

namespace Galletor.Hunter.Controller.MainInterface
{
    /// <summary>
    /// 录播放麦克风
    /// </summary>
    public class MicroPhoneController
    {
        private static readonly MicroPhoneController mInstance = new MicroPhoneController();

        /// <summary>
        /// Null until Initilize runs; StartRecord and StopRecord read its Length, so Initilize must
        /// be called first.
        /// </summary>
        private static string[] micArray = null;

        public static MicroPhoneController Instance
        {
            get
            {
                return mInstance;
            }
        }

        public bool isRecording
        {
            get
            {
                return Microphone.IsRecording(null);
            }
        }

        /// <summary>
        /// The same rate is used for recording and playback; a clip played at a different rate
        /// would change speed and pitch.
        /// </summary>
        const int FREQUENCY = 5512;
        /// <summary>
        /// A relative folder used with SFile; paths passed to ComPressFile are prefixed with
        /// SFile.GetPath().
        /// </summary>
        const string SAVEDIC = "TempVoice/";
        const int RECORD_TIME = 30;
        const int HEADER_SIZE = 44;//语音文件标头

        public float sensitivity = 100;
        public float loudness = 0;
        public bool useLZMA = true;//是否需要压缩录音

        public MicroPhoneController()
        {

        }

        /// <summary>
        /// 检测麦克风设置
        /// </summary>
        /// <returns></returns>
        public bool Initilize()
        {
            micArray = Microphone.devices;
            if (micArray.Length == 0)
            {
                MLogger.LogError("Microphone.devices is null");
                return false;
            }
            foreach (var unityMicroPhone in Microphone.devices)
            {
                MLogger.Log("device name = " + unityMicroPhone);
            }
            if (micArray.Length == 0)
            {
                MLogger.LogError("no mic device");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 录制语音
        /// </summary>
        public bool StartRecord(AudioSource audio)
        {
            audio.Stop();
            if (micArray.Length == 0)
            {
                MLogger.LogError("No Record Device!");
                return false;
            }
            audio.loop = false;
            // Muted so the live recording is not heard while the source plays it.
            audio.mute = true;
            // A null device name selects the default microphone; because loop is false, recording
            // ends by itself after RECORD_TIME seconds.
            audio.clip = Microphone.Start(null, false, RECORD_TIME, FREQUENCY);
            // Spins until the microphone has delivered its first sample, so Play starts on a clip
            // that already holds data.
            while (!(Microphone.GetPosition(null) > 0)) { }
            audio.Play();
            MLogger.Log("StartRecord");
            return true;
        }

        /// <summary>
        /// 停止录音
        /// </summary>
        public bool StopRecord(AudioSource audio)
        {
            if (micArray.Length == 0)
            {
                MLogger.LogError("No Record Device!");
                return false;
            }
            // Returns false without touching the source if recording has already ended, for
            // example after the 30-second limit.
            if (!Microphone.IsRecording(null))
            {
                return false;
            }
            Microphone.End(null);
            audio.Stop();
            MLogger.Log("StopRecord");
            return true;
        }

        /// <summary>
        /// 保存录制的语音
        /// </summary>
        /// <param name="source"></param>
        /// <param name="path"></param>
        /// <param name="len"></param>
        public void SaveClipData(AudioSource source, string path, int len)
        {
            var result = SavWav.Save(path, source.clip, len);
            if (!result)
            {
                MLogger.LogError("Save Wav File Error");
            }
        }

        private float[] ConvertByteToFloat(byte[] array)
        {
            // The sample count skips the 44-byte header at 2 bytes per 16-bit sample: a 1044-byte
            // file gives 500 samples.
            int length = (array.Length - HEADER_SIZE) / 2;
            short[] tempArray = new short[length];
            float[] floatArray = new float[length];
            int rescaleFactor = 32767;
            for (int i = 0; i < length; i++)
            {
                try
                {
                    tempArray[i] = BitConverter.ToInt16(array, i * 2 + HEADER_SIZE);
                    // Each sample is divided by 32767 and doubled, so 16383 maps to about 1.0 and
                    // -16384 to about -1.0.
                    floatArray[i] = ((float)tempArray[i]) / rescaleFactor * 2;
                }
                catch (Exception)
                {
                    Debug.Log(i);
                }
            }
            return floatArray;
        }

        private void PlayClipData(byte[] bytes, AudioSource audioSource)
        {
            var result = ConvertByteToFloat(bytes);
            // Creates a one-channel clip at FREQUENCY, sized to the parsed sample count.
            audioSource.clip = AudioClip.Create("VoiceTemp", result.Length, 1, FREQUENCY, false, false);
            audioSource.clip.SetData(result, 0);
            audioSource.mute = false;
            audioSource.Play();
        }

        private void PlayClipData(string filename, AudioSource audioSource)
        {
            var bytes = SFile.file_get_contents_byte(SAVEDIC + filename + ".wav");
            PlayClipData(bytes, audioSource);
        }

        public void PostVoice(string fileName, int len)
        {
            if (useLZMA)
            {
                var root = SFile.GetPath();
                // Compression writes a .zip next to the .wav; the upload callback deletes only the
                // .zip, leaving the .wav that PlayVoice finds first by file name.
                ComPressFile.CompressFileLZMA(root + SAVEDIC + fileName + ".wav", root + SAVEDIC + fileName + ".zip");
                var bytes = SFile.file_get_contents_byte(SAVEDIC + fileName + ".zip");
                PostVoice(bytes, fileName, len);
            }
            else
            {
                var bytes = SFile.file_get_contents_byte(SAVEDIC + fileName + ".wav");
                PostVoice(bytes, fileName, len);
            }
        }

        /// <summary>
        /// 发送语音到服务器
        /// </summary>
        public void PostVoice(byte[] bytes, string filename, int len)
        {
            var form = new WWWForm();
            //---非常重要，反馈给服务器认定是File类型
            form.AddBinaryData("VoiceTemp", bytes);
            HTTP.JsonAct("?act=User.upload", form, (ret) =>
            {
                MLogger.Log("Send Msg To Chat");
                // The returned httpUrl is sent to the current chat channel along with the file
                // name and length.
                var szUrl = ret.data["httpUrl"].GetType<string>();
                MainInterfaceController.Instance.SendVoiceMsg(szUrl, filename, len);
                SFile.deleteFile(SAVEDIC + filename + ".zip");
            });
        }
        /// <summary>
        /// 保存文件
        /// </summary>
        /// <returns></returns>
        private void SaveFile(string url, byte[] fileBytes)
        {
            var count = SFile.GetFileNumInDic(SAVEDIC);
            // With more than 10 files, the whole cache folder is emptied before the new file is
            // written.
            if (count > 10)
            {
                SFile.DeleteAllFilesInDictionary(SAVEDIC);
            }
            // Downloaded files are keyed by the last path segment of the URL, which is the name
            // PlayVoice checks as its second choice.
            FileInfo file = new FileInfo(url);
            var fileName = file.Name;
            SFile.file_write_contents(SAVEDIC + fileName + ".zip", fileBytes);
            var root = SFile.GetPath();
            ComPressFile.DecompressFileLZMA(root + SAVEDIC + fileName + ".zip", root + SAVEDIC + fileName + ".wav");
        }

        IEnumerator DownloadFileInSever(string url, AudioSource audioSource)
        {
            var www = new WWW(url);
            while (!www.isDone)
            {
                yield return null;
            }
            // On error nothing is saved or played; the WWW is disposed either way.
            if (www.error != null && www.isDone)
            {
                MLogger.LogError(www.error);
            }
            else
            {
                SaveFile(url, www.bytes);
                PlayClipData(new FileInfo(url).Name, audioSource);
            }
            www.Dispose();
        }

        public void PlayVoice(string url, string fileName, AudioSource audioSource)
        {
            // Lookup order is the sender's own file name first, then the URL's file name, and only
            // then a download.
            if (SFile.check_file_exsit(SAVEDIC + fileName + ".wav"))
            {
                PlayClipData(fileName, audioSource);
            }
            else if (SFile.check_file_exsit(SAVEDIC + new FileInfo(url).Name + ".wav"))
            {
                PlayClipData(new FileInfo(url).Name, audioSource);
            }
            else
            {
                // The coroutine runs on the main interface view, so that view's GameObject must be
                // active.
                MainInterfaceController.Instance.View.StartCoroutine(DownloadFileInSever(url, audioSource));
            }
        }
    }
}
