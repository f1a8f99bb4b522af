// Stand-in for the Unity engine (UnityEngine.Application): the paths live in the folder the host gives.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string _dataFolder;

        /// <summary>
        /// The folder the player is given; by default a new folder under the system temp dir,
        /// so that runs and tests do not share state.
        /// </summary>
        public static string dataFolder
        {
            get
            {
                if (_dataFolder == null)
                {
                    dataFolder = Path.Combine(Path.GetTempPath(), "hunter-" + Guid.NewGuid().ToString("N"));
                }
                return _dataFolder;
            }
            set
            {
                _dataFolder = value;
                Directory.CreateDirectory(Path.Combine(value, "persistent"));
                Directory.CreateDirectory(Path.Combine(value, "cache"));
                PlayerPrefs.Reload();
            }
        }

        public static string persistentDataPath
        {
            get { return Path.Combine(dataFolder, "persistent"); }
        }

        public static string temporaryCachePath
        {
            get { return Path.Combine(dataFolder, "cache"); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataFolder, "StreamingAssets"); }
        }

        /// <summary>Set by Quit; the host stops running frames.</summary>
        public static bool isQuitting { get; internal set; }

        public static void Quit()
        {
            isQuitting = true;
        }
    }
}
