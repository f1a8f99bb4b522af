/*
 * Logs the colour texture of each lightmap in the current lightmap settings when the component
 * wakes.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class AutoLoadLightmap : MonoBehaviour
    {
        protected void Awake()
        {
            for (int i = 0; i < LightmapSettings.lightmaps.Length; i++)
            {
                Debug.Log(LightmapSettings.lightmaps[i].lightmapColor);
            }
        }
    }
}
