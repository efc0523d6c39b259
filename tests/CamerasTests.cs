/*
 * Drives the camera scripts through the test game loop: a scene change that picks the eagle or the
 * game camera, eagle orbit, drag and zoom with mouse and touch, the tilt transition, a button that
 * moves the camera to a target, and the game camera's airplane follow and runway focus. Each test
 * resets GameLoop first and builds the camera through MainCamera, either inside a registered scene
 * or in GameLoop.Build. It then advances frames or seconds and checks positions, angles and
 * orthographic sizes within small tolerances.
 */
using SyvoTra;
using UnityEngine;
using Xunit;

public class CamerasTests
{
    // The game's camera object: an orthographic main camera with the scripts the scene puts on it.
    internal static Camera MainCamera(Vector3 pos, Vector3 euler, params System.Type[] scripts)
    {
        // The MainCamera tag is what Unity's Camera.main looks up, so code that reaches the camera
        // that way finds this object.
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.transform.SetPositionAndRotation(pos, Quaternion.Euler(euler));
        var camera = go.AddComponent<Camera>();
        camera.orthographic = true;
        foreach (var script in scripts) go.AddComponent(script);
        return camera;
    }

    /// <summary>
    /// Vectors count as equal when they are less than 0.001 units apart, and a failing check prints
    /// both of them.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"{expected} != {actual}");

    [Fact]
    public void EachSceneLoadSwitchesToTheGameCameraInALevelAndToTheEagleCameraElsewhere()
    {
        // The levels menu scene builds the global UI manager, with scene data naming Level 1 and a
        // loader canvas group, and both scenes put in the same four-script camera. The menu is
        // expected on the eagle camera, and the level on the game camera with its touch input
        // controller enabled.
        GameLoop.Reset();
        var scenes = ScriptableObject.CreateInstance<ScenesData>();
        scenes.Scenes.Add(new ScenesData.SceneData { Name = "Level 1" });
        System.Action camera = () => MainCamera(default, default, typeof(EagleCamera), typeof(MobileTouchCamera), typeof(TouchInputController), typeof(CameraOperator));
        GameLoop.RegisterScene("Levels Scene", () =>
        {
            var global = new GameObject("Global UI").AddComponent<globalUIManager>();
            global.ScenesData = scenes;
            global.SceneLoader = new GameObject("Loader").AddComponent<CanvasGroup>();
            global.SceneLoader.transform.SetParent(global.transform);
            camera();
        });
        GameLoop.RegisterScene("Level 1", camera);

        GameLoop.LoadFirstScene("Levels Scene");
        // CameraOperator.instance is read after each load, and NotSame below shows that each scene
        // load brings its own operator.
        var menu = CameraOperator.instance;
        Assert.Equal(CameraOperator.CameraType.Eagle, menu.CamType);
        Assert.True(menu.EagleCamera.enabled && !menu.GameCamera.enabled && !menu.GameCameraTIC.enabled);

        globalUIManager.instance.LoadScene(false, false, "Level 1");
        var level = CameraOperator.instance;
        Assert.NotSame(menu, level);
        Assert.Equal(CameraOperator.CameraType.Game, level.CamType);
        Assert.True(!level.EagleCamera.enabled && level.GameCamera.enabled && level.GameCameraTIC.enabled);
    }

    [Fact]
    public void EagleCameraOrbitsItsTargetTurnsWithADragAndZoomsWithinItsLimits()
    {
        // The size is set to 20 in Build but is expected to be 45 once the target is set, with the
        // camera pointing straight at the tower 30 units along x.
        GameLoop.Reset();
        EagleCamera eagle = null;
        GameLoop.Build(() =>
        {
            eagle = MainCamera(default, default, typeof(EagleCamera)).GetComponent<EagleCamera>();
            eagle.EnableAutoRotation = eagle.EnableUserRotation = eagle.EnableZoom = true;
            eagle.GetComponent<Camera>().orthographicSize = 20f;
        });
        var tower = new GameObject("Tower").transform;
        tower.position = new Vector3(30f, 0f, 0f);
        eagle.Target = tower;
        var camera = eagle.GetComponent<Camera>();
        Assert.Equal(45f, camera.orthographicSize);
        // Stepping from the camera along its forward by the camera-to-tower distance lands on the
        // tower only if the camera looks at it.
        Near(tower.position, eagle.transform.position + eagle.transform.forward * Vector3.Distance(tower.position, eagle.transform.position));

        // Flat gives the horizontal offset from the tower, so height changes count toward neither
        // the orbit radius nor the angle.
        Vector3 Flat(Vector3 v) => new Vector3(v.x - tower.position.x, 0f, v.z - tower.position.z);
        var before = Flat(eagle.transform.position);
        GameLoop.Seconds(1f);
        var after = Flat(eagle.transform.position);
        // With auto rotation on, one second keeps the radius (to 3 decimals) and turns the camera
        // by 8 degrees (to 1 decimal).
        Assert.Equal(before.magnitude, after.magnitude, 3);
        Assert.Equal(8f, Vector3.Angle(before, after), 1);

        // The button goes down at x 960 in one frame, and the pointer moves 100 pixels right in
        // the next. The turn for that single frame is expected to be 100 × 2 × 8 × GameLoop.step
        // degrees.
        Input.mousePosition = new Vector3(960f, 900f);
        Input.Hold(KeyCode.Mouse0, true);
        GameLoop.Frame();
        before = Flat(eagle.transform.position);
        Input.mousePosition = new Vector3(1060f, 900f);
        GameLoop.Frame();
        Assert.Equal(100f * 2f * 8f * GameLoop.step, Vector3.Angle(before, Flat(eagle.transform.position)), 1);
        Input.Hold(KeyCode.Mouse0, false);

        // Scrolling up at 45 leaves the size at 45, and twenty scroll-downs end at 5, so the size
        // is held between 5 and 45.
        Input.mouseScrollDelta = new Vector2(0f, 1f);
        GameLoop.Frame();
        Assert.Equal(45f, camera.orthographicSize);
        for (int i = 0; i < 20; i++)
        {
            Input.mouseScrollDelta = new Vector2(0f, -1f);
            GameLoop.Frame();
        }
        Assert.Equal(5f, camera.orthographicSize);
    }

    [Fact]
    public void EagleCameraOnATouchDeviceTurnsWithADragOnlyWhenUserRotationIsOnAndPinchZooms()
    {
        GameLoop.Reset();
        EagleCamera eagle = null;
        GameLoop.Build(() => eagle = MainCamera(default, default, typeof(EagleCamera)).GetComponent<EagleCamera>());
        // With touch supported, a one-finger move of 100 pixels to the right leaves the camera
        // where it was placed until EnableUserRotation is turned on. After that, the same move
        // turns it by the same per-frame angle as the mouse drag.
        Input.touchSupported = true;
        Input.touches = new[] { new Touch { position = new Vector2(1060f, 900f), deltaPosition = new Vector2(100f, 0f), phase = TouchPhase.Moved } };
        var before = eagle.transform.position = new Vector3(0f, 0f, -50f);
        GameLoop.Frame();
        Near(before, eagle.transform.position);
        eagle.EnableUserRotation = true;
        GameLoop.Frame();
        Assert.Equal(100f * 2f * 8f * GameLoop.step, Vector3.Angle(before, eagle.transform.position), 1);

        eagle.EnableZoom = true;
        eagle.GetComponent<Camera>().orthographicSize = 20f;
        // The second finger moved 1 pixel to reach 1001, so the gap between the fingers grows from
        // 100 to 101 pixels, and from size 20 the test expects 12.
        Input.touches = new[] { new Touch { position = new Vector2(900f, 500f) }, new Touch { position = new Vector2(1001f, 500f), deltaPosition = new Vector2(1f, 0f), phase = TouchPhase.Moved } };
        GameLoop.Frame();
        Assert.Equal(12f, eagle.GetComponent<Camera>().orthographicSize);
    }

    [Fact]
    public void TiltTransitionTurnsTheCameraToTheGameCamerasMaximumTilt()
    {
        GameLoop.Reset();
        CameraOperator op = null;
        GameLoop.Build(() => op = MainCamera(default, new Vector3(40f, 0f, 0f), typeof(EagleCamera), typeof(MobileTouchCamera), typeof(TouchInputController), typeof(CameraOperator)).GetComponent<CameraOperator>());
        // The camera starts pitched 40 degrees; after one frame with the tilt maximum at 60, the
        // transition runs for one second.
        op.GameCamera.TiltAngleMax = 60f;
        GameLoop.Frame();
        op.StartCoroutine(op.MobileCameraTiltTransition());
        GameLoop.Seconds(1f);
        // Cross(up, right) is the camera's horizontal backward direction, so its angle to -forward
        // is the pitch, which is expected to be 60 degrees.
        Assert.Equal(60f, Vector3.Angle(Vector3.Cross(Vector3.up, op.transform.right), -op.transform.forward), 2);
    }

    [Fact]
    public void CameraTargetButtonMovesTheCameraGraduallyToTheTarget()
    {
        GameLoop.Reset();
        CameraTarget mover = null;
        GameLoop.Build(() =>
        {
            // With speed 10 and a target 10 units along x, the camera is expected at 20/30 of a
            // unit one frame after the click, and on the target after one more second.
            mover = new GameObject("Mover").AddComponent<CameraTarget>();
            mover.Cam = MainCamera(default, default);
            mover.target = new GameObject("Target").transform;
            mover.target.position = new Vector3(10f, 0f, 0f);
            mover.speed = 10f;
        });
        GameLoop.Frame();
        mover.UserClickedButton();
        GameLoop.Frame();
        Near(new Vector3(20f / 30f, 0f, 0f), mover.Cam.transform.position);
        GameLoop.Seconds(1f);
        Near(mover.target.position, mover.Cam.transform.position);
    }

    [Fact]
    public void GameCameraFollowsAnAirplaneUntilADragFocusesOnTheRunwayAndKeepsTheListenerAtTheScreenCentre()
    {
        GameLoop.Reset();
        // The ground box is 1 unit thick with its centre at -0.5, so its top face is at height 0.
        var ground = new GameObject("Ground") { layer = LayerManager.LayerGround() };
        ground.AddComponent<BoxCollider>().size = new Vector3(500f, 1f, 500f);
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        var listener = new GameObject("Listener").AddComponent<MicrophoneHandler>();
        Camera camera = null;
        // The camera starts 50 above the origin looking straight down, so the listener's first
        // expected position has x and z of 0.
        GameLoop.Build(() => camera = MainCamera(new Vector3(0f, 50f, 0f), new Vector3(90f, 0f, 0f), typeof(MobileTouchCamera), typeof(CameraTargetFollower), typeof(MicrophoneController)));
        var follower = CameraTargetFollower.instance;
        var airplane = new GameObject("Airplane");
        airplane.transform.position = new Vector3(20f, 0f, 10f);
        GameLoop.Frame();
        Near(new Vector3(0f, 5f / 12f * 10f + 1f, 0f), listener.transform.position);

        // After one second of following, the camera sits 50 units back along its view from the
        // airplane, and its size equals airplaneAnimationZoom. One more frame after a 5-unit move
        // puts it at (25, 50, 10), with the listener under it.
        follower.FollowingObject = airplane;
        GameLoop.Seconds(1f);
        Near(airplane.transform.position - camera.transform.forward * 50f, camera.transform.position);
        Assert.Equal(follower.airplaneAnimationZoom, camera.orthographicSize);
        airplane.transform.position += new Vector3(5f, 0f, 0f);
        GameLoop.Frame();
        Near(new Vector3(25f, 50f, 10f), camera.transform.position);
        Near(new Vector3(25f, 1f / 12f * 50f + 1f, 10f), listener.transform.position);

        // A moving touch for one frame turns FollowObject off, after which a further move of the
        // airplane leaves the camera at (25, 50, 10).
        Input.touches = new[] { new Touch { phase = TouchPhase.Moved } };
        GameLoop.Frame();
        Input.touches = new Touch[0];
        Assert.False(follower.FollowObject);
        airplane.transform.position += new Vector3(5f, 0f, 0f);
        GameLoop.Frame();
        Near(new Vector3(25f, 50f, 10f), camera.transform.position);

        // FocusOnRunway is expected to take the camera, within one second, to the fixed position
        // and rotation listed here and to size 20.
        follower.FocusOnRunway();
        GameLoop.Seconds(1f);
        Near(new Vector3(-105.5f, 30f, 7.5f), camera.transform.position);
        Assert.True(Quaternion.Angle(Quaternion.Euler(40f, 15f, -3.5f), camera.transform.rotation) < 0.01f);
        Assert.Equal(20f, camera.orthographicSize);
    }
}
