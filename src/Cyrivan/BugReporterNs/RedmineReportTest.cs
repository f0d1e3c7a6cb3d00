/*
 * Debug panel with one button that files a test issue through RedmineReport and shows the True or
 * False result in a box.
 */
using UnityEngine;
using Redmine.Net.Api;
using Redmine.Net.Api.Internals;
using Redmine.Net.Api.Types;

namespace Cyrivan.BugReporterNs
{
    public class RedmineReportTest : MonoBehaviour {

        RedmineReport report;
        string output ;
        void Start()
        {
            report = new RedmineReport();
        }

        void OnGUI()
        {
            GUILayout.Box(output);
            if (GUILayout.Button("report to redmine"))
            {
                // Looks for output_log.txt one folder above the data folder, unlike CrashReporter,
                // which uses the data folder itself.
                string path = Application.dataPath +"/../output_log.txt";
                output = report.Send ("api 测试", "dfsdfdsfasfdsaf", path ).ToString();
            }
        }
    }
}
