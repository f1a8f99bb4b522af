/*
 * Plays bundled combat logs FakedCombatLog0, 1, 2 and on in sequence through the sibling
 * CombatLogPlayer, wrapping to index 0 at the first missing one and stopping only if log 0 is
 * missing.
 */
using UnityEngine;
using System.Collections;
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.Combat
{
    public class PlayMultipleLog : MonoBehaviour
    {
        /// <summary>
        /// Starting index; e.g. 2 with logs 0..3 plays 2, 3, then 0, 1, 2 and on.
        /// </summary>
        public int Index;
        private CombatLogPlayer mPlayer;

        protected void Awake()
        {
            mPlayer = GetComponent<CombatLogPlayer>();
        }

        protected IEnumerator Start()
        {
            while (true)
            {
                var logAsset = Resources.Load<TextAsset>(
                    "Configs/FakedCombatLog" + Index);
                if (logAsset == null || logAsset.text == null)
                {
                    if (Index == 0)
                    {
                        Debug.LogWarning("Can't find any log to play.");
                        yield break;
                    }
                    Index = 0;
                    continue;
                }

                // A parse error is not caught here and ends the coroutine.
                var log = Newtonsoft.Json.JsonConvert.DeserializeObject<CombatLog>(logAsset.text);
                Debug.Log("[Combat]====== <color=#00ffff>Index " + Index + "</color> ======");
                yield return StartCoroutine(mPlayer.Play(log));
                Index++;
            }
        }
    }
}
