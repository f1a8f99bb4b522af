/*
 * Exercises the MLogger logging setup from a Unity test scene. Start registers two log sinks, a
 * Unity console log and a Unity window log, and initialises MLogger with a level mask. OnGUI then
 * draws a column of buttons, and each button sends one message through a different MLogger call.
 * This lets each level be checked against that mask and both sinks.
 */
using System;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Log;

namespace Galletor.Test.TestLog
{
    class TestLog : MonoBehaviour
    {
        /// <summary>
        /// Start runs before the first OnGUI call, so MLogger is initialised before any button can
        /// log through it.
        /// </summary>
        protected void Start()
        {
            var logs = new ILog[]
            {
                new UnityConsoleLog(),
                new UnityWindowLog(),
            };

            // The level set is built by OR-ing four flags, so LogLevel is used as a bit mask here.
            MLogger.Init(LogLevel.Warning | LogLevel.Exception | LogLevel.Error | LogLevel.Custom
                , logs);
        }

        void OnGUI()
        {
            Debug.developerConsoleVisible = true;

            GUILayout.BeginVertical();
            {
                // This button only serves as a label for the build flag; its click result is
                // ignored.
                GUILayout.Button("isDebugBuild: " + Debug.isDebugBuild);
                if (GUILayout.Button("info"))
                {
                    MLogger.Log("info");
                }
                if (GUILayout.Button("warning"))
                {
                    MLogger.LogWarning("warning");
                }
                if (GUILayout.Button("exception"))
                {
                    MLogger.LogException(new Exception("exception"));
                }
                if (GUILayout.Button("error"))
                {
                    MLogger.LogError("error");
                    // Logging two errors in a row shows how consecutive entries appear in both
                    // sinks.
                    MLogger.LogError("error2");
                }
                if (GUILayout.Button("custom"))
                {
                    // Passing this gives the custom entry the component as its context object.
                    MLogger.LogCustom("custom", this);
                }
                
            }
            GUILayout.EndVertical();
        }
    }
}
