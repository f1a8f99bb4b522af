// Stand-in for the Unity engine (UnityEngine.LightmapData, LightmapSettings): nothing is lit; the scene's lightmaps
// are kept as the game sets them.
namespace UnityEngine
{
    public class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
    }

    public static class LightmapSettings
    {
        private static LightmapData[] sLightmaps = new LightmapData[0];

        public static LightmapData[] lightmaps
        {
            get { return sLightmaps; }
            set { sLightmaps = value ?? new LightmapData[0]; }
        }
    }
}
