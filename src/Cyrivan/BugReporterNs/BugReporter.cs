/*
 * Builds a crash report from fixed build labels, the game version and the Steam user ID, and files
 * it through RedmineReport together with the Unity player log. The static Send entry point lets
 * only the first call per process through. SendOnce skips that guard and turns any exception into
 * a log line and a false result. Report gathers the subject parts, FetchSubject joins the
 * non-empty ones with dashes after a fixed prefix, and the private Report overload adds the log
 * path before handing off. CustomCursor, in a second namespace, wraps Unity's cursor state behind
 * a switch that can freeze it.
 */
using System;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Cyrivan.BugReporterNs
{
    public class CrashReporter
    {
        private string GetPlatform()
        {
            return "Win";
        }

        private string GetPkgType()
        {
            return "Full Pkg";
        }

        private string GetVersion()
        {
            return "Game Version:" + Version.GetDetailString();
        }

        private string GetChannel()
        {
            return "Steam";
        }

        private string GetExtra()
        {
            // Any exception from the Steam call is swallowed and null is returned, so FetchSubject
            // leaves this part out and the report still goes out.
            try
            {
                var steamId = Steamworks.SteamUser.GetSteamID();
                return "from steam user:" + steamId.m_SteamID;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Each null or empty part is skipped together with its dash. With every part present the
        /// result reads Crash Report-Full Pkg-Win-Steam-Game Version:…-from steam user:&lt;id&gt;.
        /// </summary>
        private string FetchSubject(string pkgType, string channel, string version, string extra)
        {
            StringBuilder subject = new StringBuilder("Crash Report", 100);

            if (!string.IsNullOrEmpty(pkgType))
            {
                subject = subject.Append("-");
                subject = subject.Append(pkgType);
            }

            string platform = GetPlatform();
            if (!string.IsNullOrEmpty(platform))
            {
                subject = subject.Append("-");
                subject = subject.Append(platform);
            }

            if (!string.IsNullOrEmpty(channel))
            {
                subject = subject.Append("-");
                subject = subject.Append(channel);
            }

            if (!string.IsNullOrEmpty(version))
            {
                subject = subject.Append("-");
                subject = subject.Append(version);
            }

            if (!string.IsNullOrEmpty(extra))
            {
                subject = subject.Append("-");
                subject = subject.Append(extra);
            }

            return subject.ToString();
        }

        /// <summary>
        /// Static, so the guard spans every CrashReporter instance for the life of the process, and
        /// nothing resets it.
        /// </summary>
        static bool sent = false;
        public static bool Send(string msg)
        {
            if (sent)
            {
                return false;
            }

            // The flag is set before sending, so a failed or throwing first attempt still blocks
            // later calls to Send.
            sent = true;
            return SendOnce(msg);
        }

        public static bool SendOnce(string msg)
        {
            try
            {
                CrashReporter c = new CrashReporter();
                // Exceptions from RedmineReport, including those thrown while creating the issue,
                // end up in the catch below and become a false result.
                return c.Report(msg);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }

            return false;
        }

        public bool Report(string msg)
        {
            string pkgType = GetPkgType();
            string channel = GetChannel();
            string version = GetVersion();
            string extra = GetExtra();

            return Report(pkgType, channel, version, extra, msg);
        }

        private bool Report(string pkgType, string channel, string version, string extra, string msg)
        {
            string subject = FetchSubject(pkgType, channel, version, extra);
            string logFilePath = GetLogFilePath();
            RedmineReport redmine = new RedmineReport();
            return redmine.Send(subject, msg, logFilePath);
        }

        private string GetLogFilePath()
        {
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/..";
            try
            {
                // Points at output_log.txt inside the data folder. RedmineReport.Send treats a
                // null path or an unreadable file as having no attachment.
                return Application.dataPath + "/output_log.txt";
            }
            catch (Exception e)
            {
                Debug.Log("Failed to attach:" + e);
            }

            return null;
        }
    }
}

namespace Cyrivan.CustomCursorNs
{
    public static class CustomCursor
    {
        /// <summary>
        /// Gate for the lockState and visible setters. Toggle, Open, Lock and DefaultState are what
        /// change it.
        /// </summary>
        private static bool IsWorking = true;
        public static void Toggle()
        {
            IsWorking = !IsWorking;
        }

        public static void Open()
        {
            IsWorking = true;
        }

        public static void Lock()
        {
            IsWorking = false;
        }

        public static CursorLockMode lockState
        {
            get
            {
                return Cursor.lockState;
            }
            set
            {
                // When the gate is off the current value is written back, so the assignment has no
                // effect.
                Cursor.lockState = IsWorking ? value : Cursor.lockState;
            }
        }

        public static bool visible
        {
            get
            {
                return Cursor.visible;
            }
            set
            {
                Cursor.visible = IsWorking ? value : Cursor.visible;
            }
        }

        /// <summary>
        /// Turns the gate off first and then writes straight to Cursor, so the free, visible cursor
        /// stays in place until Open or Toggle turns the gate back on.
        /// </summary>
        public static void DefaultState()
        {
            IsWorking = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }
}
