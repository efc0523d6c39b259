using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SmallScriptsTests
{
    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void HoldingTheSpeedButtonDoublesTheTimeScaleAndLettingGoRestoresIt()
    {
        GameLoop.Reset();
        var speed = Add<TimeChanger>("Speed");
        var pointer = new PointerEventData(null);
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
        for (char c = 'A'; c <= 'Z'; c++) symbols.Add(c.ToString());
        for (int i = 0; i <= 9; i++) symbols.Add(i.ToString());
        symbols.Add("-");
        foreach (var s in symbols) GameLoop.AddResource("Letters", new Material(s));
        var buttonPrefab = GameLoop.Asset(() =>
        {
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
            letter.symbolIndex = 2;
            letter.symbolImage = Add<Image>("Symbol", letter.transform);
        });
        GameLoop.Frame();

        Assert.Equal(2, manager.scrollViewContent.childCount);
        var red = manager.scrollViewContent.GetChild(1);
        Assert.Equal("Red", red.Find("Image").GetComponent<Image>().sprite.name);
        red.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Red", airplane.airplaneMeshRenderer.material.name);

        string Painted() => airplane.lettersPos[2].material.name;
        Assert.Equal("A", Painted());
        letter.NextSymbol();
        Assert.Equal("B", Painted());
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
        GameLoop.Seconds(2f);
        Assert.Equal(yaw + 30f, pivot.eulerAngles.y, 2);
    }
}
