// Stand-in for the Unity engine (UnityEngine.Application): the paths live in the folder the host gives.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string _dataFolder;

        // the folder was made for this run (none was given): it goes when the player quits
        private static bool _madeFolder;

        /// <summary>
        /// The folder the player is given; by default (null) a new folder under the system temp dir,
        /// so that runs and tests do not share state, removed when the player quits.
        /// </summary>
        public static string dataFolder
        {
            get
            {
                if (_dataFolder == null)
                {
                    dataFolder = null;
                }
                return _dataFolder;
            }
            set
            {
                _madeFolder = value == null;
                _dataFolder = value ?? Path.Combine(Path.GetTempPath(), "hunter-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Path.Combine(_dataFolder, "persistent"));
                Directory.CreateDirectory(Path.Combine(_dataFolder, "cache"));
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

        /// <summary>The player has stopped: a folder made for the run goes with it; one given stays.</summary>
        internal static void RemoveMadeFolder()
        {
            if (_madeFolder && Directory.Exists(_dataFolder))
            {
                Directory.Delete(_dataFolder, true);
            }
        }
    }
}
