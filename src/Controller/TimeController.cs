/*
 * Counts down, once a second, the wait before the next bag cell opens for free, then asks the
 * server to open it and starts the count for the following cell. The countdown runs as a coroutine
 * that is started and stopped by name. The static _instance points at the most recently awakened
 * component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Language;

using Galletor.Hunter.Framework.Dialog;

using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Utils;

using Galletor.Hunter.Controller.Guide;

namespace Galletor.Hunter.Controller
{
    public class TimeController : MonoBehaviour
    {
        public static TimeController _instance = null;
        private int _time=0;
        private int _index = 0;
        private List<int> _indexAll = new List<int>();

        public int BagTime
        {
            get { return _time; }
            set { _time = value; }

        }
        public int Index
        {
            get { return _index; }
            set { _index = value; }

        }
        public List<int> IndexAll
        {
            get { return _indexAll; }
            set { _indexAll = value; }
        }

        public void Awake()
        {
            _instance = this;
        }
        public void StartTime(int time,int index)
        {
            StopCoroutine("UpdateTime");
            // The start value is read from the bag table entry for index and parsed from text;
            // int.Parse throws if that text is not a whole number.
            _time = int.Parse(Singleton<StaticHttpData>.Instance.GetBag(index).times);
            _index = index;
            StartCoroutine("UpdateTime");
        }
        public void CloseTime()
        {
            StopCoroutine("UpdateTime");
        }
        public int GetTime()
        {
            return _time;
        }
        IEnumerator UpdateTime()
        {
            // The first tick comes one second after start; a start value of 0 never reaches
            // OnTimeOk.
            yield return new WaitForSeconds(1);
            while (true)
            {
                if (_time > 0)
                {
                    _time--;
                    if (_time == 0)
                    {
                        // Every finished index is recorded in _indexAll.
                        _indexAll.Add(_index);
                        OnTimeOk();
                    }
                }
                yield return new WaitForSeconds(1);
            }
        }
        public void OnTimeOk()
        {
            StopCoroutine("UpdateTime");
            WWWForm form = new WWWForm();
            // orderNum is the index whose countdown just finished.
            form.AddField("orderNum", _index.ToString());
            form.AddField("type", "1");
            form.AddField("coins", string.Empty);
            HTTP.json(Framework.Config.Config.HTTPROOT + UrlConfig.PACKAGE_EXPAND, form, ret =>
            {
                // A non-empty message is treated as failure: it is shown and the chain stops.
                // Otherwise the next index starts its own countdown, e.g. 3 is followed by 4.
                if (!string.IsNullOrEmpty(ret.msg))
                {
                    Singleton<TopMsgController>.Instance.showMsg(ret.msg);
                    return;
                }
                _index += 1;
                this.StartTime(int.Parse(Singleton<StaticHttpData>.Instance.GetBag(_index).times), _index);
                return;
            },isHub:true);
        }
    }
}
