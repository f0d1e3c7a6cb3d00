using UnityEngine;

namespace Cyrivan.BugReporterNs
{
    /// <summary>
    /// The error popup GameLog opens on the first exception: shows the message and its stack, and
    /// lets the player send it as a crash report or close it. It starts disabled.
    /// </summary>
    public class GameLogView : MonoBehaviour
    {
        string logString;
        string stackTrace;

        public void StartWork(string logString, string stackTrace)
        {
            this.logString = logString;
            this.stackTrace = stackTrace;
        }

        void OnGUI()
        {
            GUILayout.Label(logString);
            GUILayout.Label(stackTrace);
            if (GUILayout.Button("Send"))
            {
                CrashReporter.Send(logString + "\n" + stackTrace);
                enabled = false;
            }
            if (GUILayout.Button("Close"))
            {
                enabled = false;
            }
        }
    }
}
