/*
 * Listens to Unity's log stream while enabled. On the first exception whose first line names an
 * Exception, it stops listening and hands the message and stack trace to a GameLogView on the same
 * GameObject.
 */
using UnityEngine;

namespace Cyrivan.BugReporterNs
{
    public class GameLog : MonoBehaviour
    {
        void OnEnable()
        {
            Register();
        }

        private void Register()
        {
            Application.logMessageReceived += HandleLog;
        }

        void OnDisable()
        {
            Unregister();
        }

        private void Unregister()
        {
            Application.logMessageReceived -= HandleLog;
        }

        private void HandleLog(string logString, string stackTrace, LogType type)
        {
            HandleLogInternal(logString, stackTrace, type);
        }

        void HandleLogInternal(string logString, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                // Only the first line is searched. For example, NullReferenceException: … matches
                // at index 0 and passes, while a message that mentions Exception only after a
                // newline is ignored.
                int exceptionIndex = logString.IndexOf("Exception");
                int firstline = logString.IndexOf("\n");
                if (firstline < 0)
                {
                    firstline = logString.Length;
                }

                if (exceptionIndex >= 0 && exceptionIndex < firstline)
                {
                    // Disabling and unregistering before showing the view means exceptions raised
                    // while the view starts are not handled a second time.
                    this.enabled = false;
                    Unregister();
                    ShowErrorMsg(logString, stackTrace);
                }
            }
        }

        private void ShowErrorMsg(string logString, string stackTrace)
        {
            // Needs a GameLogView component on the same GameObject. The view is enabled before
            // StartWork is called.
            GameLogView v = GetComponent<GameLogView>();
            v.enabled = true;
            v.StartWork(logString, stackTrace);
        }
    }
}
