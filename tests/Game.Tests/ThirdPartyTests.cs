/*
 * Checks outside components the game uses: the received-item icon's tween, the bezier path strip
 * mesh, and the crash reporter. The reporter is pointed at a local issue-tracker server through
 * the REDMINE_HOST environment variable and at a temporary data folder holding the log. Private
 * inspector fields are filled by reflection, and some objects are configured while inactive so
 * that their Unity callbacks see finished settings.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Cyrivan.BugReporterNs;
using Cyrivan.ModelGenerator;
using Cyrivan.UISystemNs;
using RedmineStandIn;
using UnityEngine;
using WhiteCat.Paths;
using WhiteCat.Tween;
using Xunit;

namespace Game.Tests
{
    public class ThirdPartyTests
    {
        static void SetField(object target, string name, object value)
        {
            // Sets a private instance field by name, the way the inspector would. A wrong name
            // makes GetField return null and throw.
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        [Fact]
        public void ReceivedItemIconFliesToItsTargetOverTheFinalTween()
        {
            // The icon prefab: an idle tweener on a child, the final tweener and its position tween.
            GameObject go = new GameObject("ReceiveItemIcon");
            Tweener final = go.AddComponent<Tweener>();
            final.enabled = false;
            TweenPosition move = go.AddComponent<TweenPosition>();
            Tweener angle = new GameObject("angle").AddComponent<Tweener>();
            ReceiveItemIcon icon = go.AddComponent<ReceiveItemIcon>();
            // The idle tweener sits on a separate object, so the test can check that FinalTween
            // disables it.
            SetField(icon, "tweenAngle", angle);
            SetField(icon, "Tweenfinal", final);
            SetField(icon, "tweenFinalPos", move);
            go.transform.position = new Vector3(0f, 2f, 0f);

            // A one-second move from x 0 to x 8. After 0.25 s, linear progress gives 0 + 8 × 0.25
            // = 2.
            icon.FinalTween(new Vector3(8f, 2f, 0f), 1f);
            EngineLoop.Tick(0.25f);
            Assert.Equal(2f, go.transform.position.x, 3);
            Assert.False(angle.enabled);

            for (int i = 0; i < 3; i++)
            {
                EngineLoop.Tick(0.25f);
            }
            // After four quarter-second ticks the full second has passed: the icon is at x 8 and
            // the final tweener has turned itself off.
            Assert.Equal(8f, go.transform.position.x, 3);
            Assert.False(final.enabled);
        }

        [Fact]
        public void PathStripIsSampledByLengthAlongTheBezierPath()
        {
            // A straight path whose handles crowd its start, so equal lengths are not equal times.
            GameObject road = new GameObject("road");
            // Components added while the object is inactive get Awake only on activation, after
            // their fields are set.
            road.SetActive(false);
            BezierPath path = road.AddComponent<BezierPath>();
            path.points = new[] { Vector3.zero, new Vector3(0f, 0f, 1f), new Vector3(0f, 0f, 2f), new Vector3(0f, 0f, 10f) };
            PathGenerator generator = road.AddComponent<PathGenerator>();
            generator.path = path;
            generator.width = 2f;
            generator.maxSegementLength = 5f;
            generator.range = new Vector2(0f, 10f);
            road.SetActive(true);

            Vector3[] vertices = generator.Generate().GetComponent<MeshFilter>().mesh.vertices;
            // With a range of 0 to 10 and at most 5 per segment, the strip has 3 cross-sections of
            // 2 vertices each.
            Assert.Equal(6, vertices.Length);
            for (int i = 0; i < 3; i++)
            {
                // Cross-sections sit at z 0, 5 and 10 by path length, not by curve parameter.
                // Width 2 puts each pair at x -1 and x 1.
                Assert.Equal(5f * i, vertices[2 * i].z, 2);
                Assert.Equal(-1f, vertices[2 * i].x, 3);
                Assert.Equal(1f, vertices[2 * i + 1].x, 3);
            }
        }

        [Fact]
        public void CrashReportReachesRedmineWithTheLogAttachedAndOnlyOnce()
        {
            using (RedmineServer server = new RedmineServer())
            {
                Environment.SetEnvironmentVariable("REDMINE_HOST", server.Host);
                // A unique temporary folder stands in as the game's data path, holding the log the
                // report must attach.
                string data = Path.Combine(Path.GetTempPath(), "crash-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(data);
                File.WriteAllText(Path.Combine(data, "output_log.txt"), "NullReferenceException: at Update");
                Application.dataPath = data;

                // The first report is sent; the second returns false, and the server holds a
                // single issue.
                Assert.True(CrashReporter.Send("first crash"));
                Assert.False(CrashReporter.Send("second crash"));

                XElement issue = Assert.Single(server.Issues);
                string subject = (string)issue.Element("subject");
                Assert.StartsWith("Crash Report-Full Pkg-Win-Steam-Game Version:", subject);
                Assert.EndsWith("-from steam user:0", subject);
                Assert.Equal("first crash", (string)issue.Element("description"));
                Assert.Equal("1", (string)issue.Element("project_id"));
                XElement upload = issue.Element("uploads").Element("upload");
                Assert.Equal("output_log.txt", (string)upload.Element("filename"));
                // The upload token fetches the attached bytes, which must equal the log file's
                // text.
                byte[] log = server.Upload((string)upload.Element("token"));
                Assert.Equal("NullReferenceException: at Update", Encoding.UTF8.GetString(log));
                Assert.All(server.ApiKeys, key => Assert.Equal("YOUR_REDMINE_API_KEY", key));
            }
        }

        [Fact]
        public void CrashReportWithNoTrackerListeningFailsWithoutThrowing()
        {
            using (RedmineServer server = new RedmineServer())
            {
                // The server is disposed at the end of the using block, so the host points at
                // nothing listening when the report is sent.
                Environment.SetEnvironmentVariable("REDMINE_HOST", server.Host);
            }
            Assert.False(CrashReporter.SendOnce("no tracker"));
        }
    }
}
