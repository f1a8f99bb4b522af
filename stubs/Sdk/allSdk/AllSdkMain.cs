// Stand-in for the allSdk platform SDK (allSdk.AllSdkMain): SDK-wide settings; debug mode makes the SDK log its calls.
using UnityEngine;

namespace allSdk
{
    public class AllSdkMain
    {
        private static AllSdkMain sInstance;

        public bool DebugMode { get; private set; }

        public static AllSdkMain instance()
        {
            if (sInstance == null)
            {
                sInstance = new AllSdkMain();
            }
            return sInstance;
        }

        public void setDebugMode(bool debug)
        {
            DebugMode = debug;
        }

        internal void Log(string message)
        {
            if (DebugMode)
            {
                Debug.Log("[allSdk] " + message);
            }
        }
    }
}
