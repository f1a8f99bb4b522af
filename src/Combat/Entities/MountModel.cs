/*
 * Loads a mount prefab for a unit and parents it under this GameObject as "Mount". It turns off
 * automatic animation playback and broadcasts OnMountModelLoaded so the equipment collection can
 * seat the rider. Load is a coroutine that stops early with a warning if the prefab is missing.
 * LoadSync does the same work within one frame.
 */
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
    public class MountModel : MonoBehaviour
    {
        public int ResId
        {
			get;
			private set;
        }

        public GameObject Root
        {
            get;
            private set;
        }
        public Animation Animation
        {
            get;
            private set;
        }

        public IEnumerator Load(int id)
        {
            ResId = id;

            // Only the remainder after dividing by 3000 picks the prefab: id 3005 and id 5 both
            // load "VFX/horse_rank5".
            var mid = id % 3000;
            var path = string.Format("VFX/horse_rank{0}", mid);
            var request = Resources.LoadAsync<GameObject>(path);
            while (!request.isDone)
                yield return null;

            var prefab = request.asset as GameObject;
            if (prefab == null)
            {
                Debug.LogWarning("Load mount model failed -> " + path);
                yield break;
            }

            var modelObj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            modelObj.transform.SetParent(transform, false);
            modelObj.name = "Mount";

            Root = modelObj;
            // GetComponentInChildren searches this object and all its descendants, not only the
            // mount instance, and takes the first Animation it finds.
            Animation = GetComponentInChildren<Animation>();
            Animation.playAutomatically = false;
            // Sent after Root and Animation are set, so receivers can use both.
            SendMessage("OnMountModelLoaded", SendMessageOptions.DontRequireReceiver);
        }

        public void LoadSync(int id)
        {
            ResId = id;

            var mid = id % 3000;
            var path = string.Format("VFX/horse_rank{0}", mid);
            var prefab = Resources.Load<GameObject>(path);

            var modelObj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            modelObj.transform.SetParent(transform, false);
            modelObj.name = "Mount";

            Root = modelObj;
            Animation = GetComponentInChildren<Animation>();
            Animation.playAutomatically = false;
            SendMessage("OnMountModelLoaded", SendMessageOptions.DontRequireReceiver);
        }
    }
}
