/*
 * Drives small UI and scene scripts through the GameLoop test harness. Each test resets the loop
 * and builds objects with the Add helper, often inside GameLoop.Build. It then advances frames or
 * simulated seconds and checks the time scale, livery and letter painting, intro skipping, card
 * flips, followers, spinners and random idle triggers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SmallScriptsTests
{
    /// <summary>
    /// Creates a named GameObject carrying one component T. SetParent with worldPositionStays false
    /// keeps its local transform at the defaults under the parent, and a null parent leaves it at
    /// the scene root.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void HoldingTheSpeedButtonDoublesTheTimeScaleAndLettingGoRestoresIt()
    {
        // The Time.time checks below read 2 after one held second and 3 after one more, so the
        // clock starts at zero after the reset.
        GameLoop.Reset();
        var speed = Add<TimeChanger>("Speed");
        var pointer = new PointerEventData(null);
        // While the button is held, one simulated second adds 2 to Time.time, so the scale is 2;
        // after release the next second adds only 1 and CurrentSpeed is back to 1.
        speed.OnPointerDown(pointer);
        GameLoop.Seconds(1f);
        Assert.Equal(2f, Time.time, 3);
        speed.OnPointerUp(pointer);
        GameLoop.Seconds(1f);
        Assert.Equal(3f, Time.time, 3);
        Assert.Equal(1, speed.CurrentSpeed);
    }

    [Fact]
    public void PreviewScreenPaintsTheChosenLiveryAndCallSignLettersAndTurnsTheAirplane()
    {
        GameLoop.Reset();
        var symbols = new List<string>();
        // The Letters resource gets 37 materials in this order: A to Z, then 0 to 9, then a dash.
        // The wrap-around checks below rely on the dash being last and 9 just before it.
        for (char c = 'A'; c <= 'Z'; c++) symbols.Add(c.ToString());
        for (int i = 0; i <= 9; i++) symbols.Add(i.ToString());
        symbols.Add("-");
        foreach (var s in symbols) GameLoop.AddResource("Letters", new Material(s));
        var buttonPrefab = GameLoop.Asset(() =>
        {
            // The prefab is a Button with a child named Image, which the assertions look up by
            // name to read the livery sprite.
            var button = Add<Button>("Livery");
            Add<Image>("Image", button.transform);
            return button;
        });
        var liveries = new List<PurchaseTextures>();
        foreach (var name in new[] { "White", "Red" })
            liveries.Add(new PurchaseTextures { buttonImage = Sprite.Create(name), airplaneTexture = new Material(name) });
        PurchaseManager manager = null;
        PurchaseAirplane airplane = null;
        PurchaseLetter letter = null;
        GameLoop.Build(() =>
        {
            Add<globalUIManager>("Global UI").SceneLoader = Add<CanvasGroup>("Loader");
            // The airplane is a child of the camera pivot, so airplane.transform.parent is what
            // the turning check reads at the end.
            airplane = Add<PurchaseAirplane>("Airplane", Add<PurchaseCamera>("Camera pivot").transform);
            airplane.airplaneMeshRenderer = Add<MeshRenderer>("Body", airplane.transform);
            airplane.lettersPos = new SkinnedMeshRenderer[6];
            for (int i = 0; i < 6; i++) airplane.lettersPos[i] = Add<SkinnedMeshRenderer>("Letter", airplane.transform);
            manager = Add<PurchaseManager>("Purchase");
            manager.scrollViewContent = Add<RectTransform>("Content");
            manager.textureButtonPrefab = buttonPrefab;
            manager.textures = liveries;
            manager.airplane = airplane;
            letter = Add<PurchaseLetter>("Letter 3", Add<PurchaseLettersWrapper>("Letters").transform);
            // symbolIndex 2 selects the third of the six slots, the one Painted reads from
            // lettersPos.
            letter.symbolIndex = 2;
            letter.symbolImage = Add<Image>("Symbol", letter.transform);
        });
        // One frame fills scrollViewContent with one button per livery, in list order, so child 1
        // is Red.
        GameLoop.Frame();

        Assert.Equal(2, manager.scrollViewContent.childCount);
        var red = manager.scrollViewContent.GetChild(1);
        Assert.Equal("Red", red.Find("Image").GetComponent<Image>().sprite.name);
        red.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Red", airplane.airplaneMeshRenderer.material.name);

        // Trace: the slot starts at A, and Next gives B. Prev twice gives A and then wraps to the
        // dash, and Prev again gives 9. Next twice gives the dash and then wraps back to A.
        string Painted() => airplane.lettersPos[2].material.name;
        Assert.Equal("A", Painted());
        letter.NextSymbol();
        Assert.Equal("B", Painted());
        // The letter's image and the airplane slot share one material instance, not two materials
        // with equal names.
        Assert.Same(airplane.lettersPos[2].material, letter.symbolImage.material);
        letter.PrevSymbol();
        letter.PrevSymbol();
        Assert.Equal("-", Painted());
        letter.PrevSymbol();
        Assert.Equal("9", Painted());
        letter.NextSymbol();
        letter.NextSymbol();
        Assert.Equal("A", Painted());

        var pivot = airplane.transform.parent;
        var yaw = pivot.eulerAngles.y;
        // Two simulated seconds turn the pivot 30 degrees about Y, 15 degrees a second.
        GameLoop.Seconds(2f);
        Assert.Equal(yaw + 30f, pivot.eulerAngles.y, 2);
    }

    [Fact]
    public void IntroSkipsWhenPressedOrInTimeAndCardFlipsToItsOtherSide()
    {
        GameLoop.Reset();
        Skiper pressed = null, timed = null;
        RectTransform front = null, back = null;
        GameLoop.Build(() =>
        {
            // The Skiper built with 53 is only ended by PressedButton in this test. The one built
            // with 1 ends by itself after one simulated second.
            foreach (var t in new[] { 53f, 1f })
            {
                var skiper = Add<Skiper>("Intro skip");
                skiper.t = t;
                skiper.x = new GameObject("Intro");
                skiper.x.SetActive(false);
                skiper.Cam = Add<Camera>("Camera");
                if (t > 2f) pressed = skiper; else timed = skiper;
            }
            var card = Add<PlaneCardFlip>("Card");
            front = Add<RectTransform>("Front", card.transform);
            back = Add<RectTransform>("Back", card.transform);
            back.gameObject.SetActive(false);
            card.side0 = front;
            card.side1 = back;
        });
        GameLoop.Frame();
        // After the first frame both have activated their x object and disabled their Cam.
        Assert.True(pressed.x.activeSelf && !pressed.Cam.enabled && timed.x.activeSelf && !timed.Cam.enabled);
        pressed.PressedButton();
        GameLoop.Frame();
        // Pressing affects only its own Skiper; timed still shows its x object.
        Assert.True(!pressed.x.activeSelf && pressed.Cam.enabled && timed.x.activeSelf);
        GameLoop.Seconds(1f);
        Assert.True(!timed.x.activeSelf && timed.Cam.enabled);

        // GetComponentInParent climbs from the front side to the card. The side passed in is the
        // one turned away.
        front.GetComponentInParent<PlaneCardFlip>().Flip180(front);
        GameLoop.Seconds(1f);
        // After a one-second flip the back side is shown as the last child (index 1), facing
        // forward. The front is hidden and turned 180 degrees about Y.
        Assert.True(back.gameObject.activeSelf && !front.gameObject.activeSelf);
        Assert.Equal(1, back.GetSiblingIndex());
        Assert.True(Quaternion.Angle(Quaternion.identity, back.rotation) < 0.01f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 180f, 0f), front.rotation) < 0.01f);
        front.GetComponentInParent<PlaneCardFlip>().Flip180(back);
        GameLoop.Seconds(1f);
        Assert.True(front.gameObject.activeSelf && !back.gameObject.activeSelf);
        Assert.Equal(1, front.GetSiblingIndex());
    }

    [Fact]
    public void MarkersFollowTheirTargetsAndSpinnersTurn()
    {
        GameLoop.Reset();
        // Seeds Unity's random generator so the randomRotation result repeats on every run.
        Random.InitState(3);
        var target = new GameObject("Bus").transform;
        target.position = new Vector3(4f, 2f, -6f);
        Hint hint = null;
        ObjectFollower marker = null;
        SelectRing ring = null;
        randomRotation jitter = null;
        loadingSpinner spinner = null;
        Camera camera = null;
        GameLoop.Build(() =>
        {
            camera = Add<Camera>("Main Camera");
            // The MainCamera tag is what Camera.main looks up.
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 10f, -20f);
            hint = new GameObject("Hint", typeof(RectTransform)).AddComponent<Hint>();
            hint.parent = target;
            hint.hintIs3D = true;
            marker = Add<ObjectFollower>("Marker");
            marker.gameObject.AddComponent<MeshRenderer>();
            marker.objectToFollow = target.gameObject;
            ring = Add<SelectRing>("Ring");
            ring.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
            jitter = Add<randomRotation>("Windsock");
            spinner = Add<loadingSpinner>("Spinner");
        });
        GameLoop.Frame();
        // The hint sits at the target's screen position as this camera projects it, and it keeps
        // up after the target moves.
        Assert.Equal(camera.WorldToScreenPoint(target.position), hint.transform.position);
        // The marker copies the target's x and z but holds its height at 0.01, even though the
        // target is at height 2.
        Assert.Equal(new Vector3(4f, 0.01f, -6f), marker.transform.position);
        target.position = new Vector3(-3f, 0f, 5f);
        GameLoop.Frame();
        Assert.Equal(camera.WorldToScreenPoint(target.position), hint.transform.position);
        Assert.Equal(new Vector3(-3f, 0.01f, 5f), marker.transform.position);
        target.gameObject.SetActive(false);
        GameLoop.Frame();
        // With the target inactive the marker hides its renderer. On reactivation it shows again
        // at the target's new spot.
        Assert.False(marker.GetComponent<MeshRenderer>().enabled);
        target.position = new Vector3(1f, 0f, 2f);
        target.gameObject.SetActive(true);
        GameLoop.Frame();
        Assert.True(marker.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(new Vector3(1f, 0.01f, 2f), marker.transform.position);

        var ringYaw = ring.transform.eulerAngles.y;
        var spin = spinner.transform.eulerAngles.z;
        GameLoop.Frames(30);
        // Over thirty frames the ring turns 20 degrees about Y and the spinner turns 30 degrees
        // backwards about Z.
        Assert.Equal(ringYaw + 20f, ring.transform.eulerAngles.y, 2);
        Assert.Equal(spin - 30f, spinner.transform.eulerAngles.z, 2);
        Assert.NotEqual(Quaternion.identity, jitter.transform.rotation);
        // The windsock was rotated, but its up axis stayed vertical, so only its heading changed.
        Assert.Equal(0f, Vector3.Angle(Vector3.up, jitter.transform.up), 2);

        var animator = Add<Animator>("Passenger");
        var idle = ScriptableObject.CreateInstance<RandomAnimations>();
        idle.clipsCount = 3;
        idle.checkingTag = "Idle";
        idle.triggerName = "Idle";
        // SetState takes a state name and a tag; Stand is tagged Idle, matching checkingTag.
        animator.SetState("Stand", "Idle");
        idle.OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        // With clipsCount 3 the trigger fired is the trigger name followed by 1, 2 or 3.
        Assert.Contains(animator.lastTrigger, new[] { "Idle1", "Idle2", "Idle3" });
        animator.SetState("Walk", "Walk");
        idle.triggerName = "Other";
        idle.OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        // In a state not tagged Idle nothing new is fired: the last trigger still begins with
        // Idle, not with Other.
        Assert.StartsWith("Idle", animator.lastTrigger);
    }
}
