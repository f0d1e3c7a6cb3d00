/*
 * Drives the camera rig from the start through counted frames. A third-person camera follows a
 * focus, and a focus camera jumps to a given point and blends back only when its own sender stops
 * it. Shakes come from clips and from a trigger box, and a pause freezes the view. Each test runs
 * in a game started with the repository's Resources so the rig's prefab loads, and advances only
 * through Frames. Vector3 asserts go through Assert.Equal, which uses exact Equals, not the 1e-5
 * tolerance of ==.
 */
using System;
using System.IO;
using Cyrivan;
using Cyrivan.CameraSystemNs;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The camera rig that the start brings in (Resources/Prefabs/CameraManager).
    public class ActorCameraTests
    {
        // The game started with the repository's Resources, where the camera rig's prefab is.
        sealed class GameWithResources : IDisposable
        {
            /// <summary>
            /// Read before the constructor changes it, so Dispose can put the old dataPath back.
            /// </summary>
            readonly string dataPath = Application.dataPath;
            readonly StartedGame game;

            public GameWithResources()
            {
                string dir = AppContext.BaseDirectory;
                // Walks up from the test binaries to the first folder that holds Game.csproj. At
                // the drive root GetDirectoryName returns null and Path.Combine throws, so the
                // tests must run from a build below that folder.
                while (!File.Exists(Path.Combine(dir, "Game.csproj")))
                {
                    dir = Path.GetDirectoryName(dir);
                }
                Application.dataPath = dir;
                // The game starts only after dataPath points at the repository, so its loads look
                // there.
                game = new StartedGame();
            }

            public void Dispose()
            {
                // The game is shut down before dataPath is restored, the reverse of the setup
                // order.
                game.Dispose();
                Application.dataPath = dataPath;
            }
        }

        static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Tick(0.02f);
            }
        }

        [Fact]
        public void CameraFollowsTheFocusLooksAtAPointAndBlendsBack()
        {
            using (new GameWithResources())
            {
                CameraManager cameras = CameraManager.Instance;
                Transform camera = cameras.SourceTransform;
                GameObject player = new GameObject("Player");
                player.transform.position = new Vector3(10f, 0f, 5f);
                // InitFocus hands the player to the rig; one frame lets the third-person camera
                // take its place away from the player.
                CameraManagerLoader.Self.InitFocus(player.transform);
                Frames(1);
                Assert.Equal("StandardThirdPersonCamera", cameras.CurrentCameraControllerName);
                Vector3 behind = camera.position;
                Assert.True(Vector3.Distance(behind, player.transform.position) > 1f);

                bool arrived = false;
                // The last argument, this, is the sender. The stops below show that only a stop
                // from the same object ends the focus. The callback sets arrived once the camera
                // reaches the point.
                cameras.SendArgumentsToComponent("StartFocus", new CameraStartFocusArg()
                    .StartFocusConf(false, new Vector3(0f, 5f, 0f), Quaternion.Euler(30f, 0f, 0f), this)
                    .SetCallback(() => arrived = true));
                Frames(1);
                Assert.Equal("FocusTargetCamera", cameras.CurrentCameraControllerName);
                // Exact equality: after one frame the camera sits precisely on the point, with
                // nothing left to blend.
                Assert.Equal(new Vector3(0f, 5f, 0f), camera.position);
                Assert.True(arrived);

                // Another sender's stop leaves the view; the focuser's own stop blends back.
                cameras.SendArgumentsToComponent("StartFocus", new CameraStartFocusArg().StopFocusConf(true, new object()));
                // A stop from a new object leaves the focus camera in charge.
                Assert.Equal("FocusTargetCamera", cameras.CurrentCameraControllerName);
                cameras.SendArgumentsToComponent("StartFocus", new CameraStartFocusArg().StopFocusConf(true, this));
                Frames(1);
                Assert.Equal("StandardThirdPersonCamera", cameras.CurrentCameraControllerName);
                // Stopped with true, the return to the third-person camera blends. 200 frames
                // later the blend is over and the camera is again well away from the player.
                Assert.True(cameras.IsBlending);
                Frames(200);
                Assert.False(cameras.IsBlending);
                Assert.True(Vector3.Distance(camera.position, player.transform.position) > 1f);

                Object.Destroy(player);
            }
        }

        [Fact]
        public void AShakeMovesTheThirdPersonCameraByOneClipForItsLengthABoxShakesItTooAndPauseHoldsIt()
        {
            using (new GameWithResources())
            {
                CameraManager cameras = CameraManager.Instance;
                Transform camera = cameras.SourceTransform;
                // The player that the start puts in the scene, found by its tag.
                GameObject player = GameObject.FindGameObjectWithTag("Player");
                CameraManagerLoader.Self.InitFocus(player.transform);
                Frames(1);
                Vector3 rest = camera.position;

                // Wiggle1 is five frames at 30 per second whose steps add up to nothing; its first
                // lifts the view 0.02, played once.
                cameras.ShowCameraWiggle(new[] { "Wiggle/Wiggle1" });
                Frames(1);
                // Compared to four decimal places: one frame plays only the first step of the
                // clip.
                Assert.Equal(0.02f, Vector3.Distance(camera.position, rest), 4);
                Frames(20);
                // Twenty more frames run well past the five-frame clip, so the camera is back
                // within 1e-4 of where it rested.
                Assert.True(Vector3.Distance(camera.position, rest) < 1e-4f);

                // Walked into a reference-focus box, the view shakes (Wiggle2 turns it a degree)
                // and settles.
                Quaternion view = camera.rotation;
                GameObject box = new GameObject("Box");
                // A trigger three units ahead; moving the player the same distance puts it inside
                // the box.
                box.transform.position = player.transform.position + Vector3.forward * 3f;
                box.AddComponent<BoxCollider>().isTrigger = true;
                box.AddComponent<ReferenceFocusWiggleCameraBox>();
                player.transform.position += Vector3.forward * 3f;
                Frames(2);
                // Within two decimals of the one-degree turn, then settled below 0.01 degrees
                // twenty frames later.
                Assert.Equal(1f, Quaternion.Angle(view, camera.rotation), 2);
                Frames(20);
                Assert.True(Quaternion.Angle(view, camera.rotation) < 1e-2f);

                BoolTrue pause = new BoolTrue();
                cameras.AddCameraPause(pause);
                rest = camera.position;
                player.transform.position += new Vector3(3f, 0f, 0f);
                Frames(1);
                // While the pause is in, the camera stays exactly put although the player moves 3
                // along x. After RemoveCameraPause with the same instance, one frame moves it.
                Assert.Equal(rest, camera.position);
                cameras.RemoveCameraPause(pause);
                Frames(1);
                Assert.NotEqual(rest, camera.position);
            }
        }
    }
}
