/*
 * Loops fetching a combat log from the server and playing it through the sibling CombatLogPlayer
 * while enabled. Each OnEnable takes a new request id that responses, retries and replays check,
 * so OnDisable ends the loop by bumping the id and stopping coroutines.
 */
using UnityEngine;
using System.Collections;
using Galletor.Hunter.Combat.Data;
using UnityConsoleLog;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.CombatType;
using Galletor.Hunter.Controller.CombatUI;

namespace Galletor.Hunter.Combat
{
    public class PlayLogFromServer : MonoBehaviour
    {
        private CombatLogPlayer mPlayer;
        private int mRequestId;

        protected void Awake()
        {
            mPlayer = GetComponent<CombatLogPlayer>();
        }

        protected void OnEnable()
        {
            var id = ++mRequestId;
            var param = new WWWForm();
            param.AddField("pvc", UpgradeConfig.AppVersion);

            //获取战斗log
            var req = new HttpRequest(Framework.Config.Config.HTTPROOT + "?act=Fight.fight") { IsInBackground = true, FilterError = false, Form = param, Callback = (response) => {
                if (id != mRequestId) { return; }
                // The retry re-enters OnEnable, which takes a fresh id.
                if (response.Status == GameResponse.ErrorStatus || response.Data == null)//获取数据失败2秒后尝试再次获取
                {
                    M6Main.Instance.DelayExecute(2F, () => { if (id == mRequestId) { OnEnable(); } });
                    return;
                }
                else {
                    // Passing OnEnable as the callback fetches the next log once playback ends.
                    StartCoroutine(play(response.Data.ToJson(), OnEnable));
                }
            } };
            HTTP.Instance.Request(req);
        }

        protected void OnDisable()
        {
            mRequestId++;
            StopAllCoroutines();
        }

        /// <summary>
        /// A deserialisation failure is only logged, then waits before the callback runs, so the
        /// fetch loop continues either way.
        /// </summary>
        private IEnumerator play(string text, System.Action callback)
        {
            CombatLog log = null;
            try
            {
                
                log = Newtonsoft.Json.JsonConvert.DeserializeObject<CombatLog>(text);
                Debug.Log("valid combat log -> " + text);
            }
            catch
            {
                Debug.LogWarning("Invalid combat log -> " + text);
            }

            //如果数据服务器挂了，延长3s再次拉取战斗数据
            if (log == null) { yield return new WaitForSeconds(3F); }
            else {
                // The combat type is set to Normal before each log plays.
                CombatUIController.Instance.CurCombatType = CombatUIController.CombatType.Normal;
                yield return StartCoroutine(mPlayer.Play(log));
            }
                
            if (callback != null) { callback(); }
        }
    }
}
