/*
 * Drives one tile of the level-select grid. SetupBlock binds a LevelSetup and picks which wrapper
 * is shown. The lock and coming-soon methods disable the button and show an overlay, and
 * UnlockedLevel tints the earned stars. SetActive swaps the active and inactive sprites when the
 * wrapper selects or deselects the tile.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBlock : MonoBehaviour {

    public Sprite inActiveBGSprite;
    public Sprite activeBGSprite;
    public Button button;

    public Image iconImage;
    public Image[] starsImages;

    public Image lockedLvlImage;
    public Image textImage;

    public RectTransform comingSoonOverlay;
    public RectTransform comingSoonOverlay2;

    public Text moneyText;
    public Text airplanesText;

    public RectTransform starsWrapper;
    public RectTransform textWrapper;
    public RectTransform airplanesWrapper;

    /// <summary>
    /// Only earned stars get this colour; the others keep the colour set on the prefab.
    /// </summary>
    public Color starActiveColor = new Color32(255, 209, 17, 255);

    /// <summary>
    /// LevelsBlockWrapper sets this before SetupBlock: index+1 for story levels, or the negative
    /// customLevelIndex for special ones. StartLevel builds the scene name from it.
    /// </summary>
    [HideInInspector] public int level;
    [HideInInspector] public LevelSetup setup;

    [HideInInspector] public string headerKey;
    [HideInInspector] public string descKey;

    public bool IsComingSoon()
    {
        return setup.comingSoon;
    }

    public void ComingSoon()
    {
        button.interactable = false;
        comingSoonOverlay.gameObject.SetActive(true);
    }

    public bool IsComingSoon2()
    {
        return setup.comingSoon2;
    }

    public void ComingSoon2()
    {
        button.interactable = false;
        comingSoonOverlay2.gameObject.SetActive(true);
    }

    public void LockedLevel()
    {
        // Unlike the coming-soon methods, which only set interactable, this disables the Button
        // component itself.
        button.enabled = false;
        lockedLvlImage.gameObject.SetActive(true);
    }

    public void UnlockedLevel(int starsCount)
    {
        // starsCount must not exceed starsImages.Length; for example 2 colours stars 0 and 1 and
        // leaves the rest unchanged.
        for (int i = 0; i < starsCount; i++)
        {
            starsImages[i].color = starActiveColor;
        }
    }

    public void SetupBlock(LevelSetup setup)
    {
        this.setup = setup;
        iconImage.sprite = setup.smallSprite;
        textImage.sprite = setup.inActiveYearSprite;

        // -1 marks the airplanes-count level, any other negative index shows the text wrapper, and
        // zero or above shows the stars.
        if (setup.customLevelIndex == -1)
        {
            airplanesWrapper.gameObject.SetActive(true);
            starsWrapper.gameObject.SetActive(false);
        }
        else if (setup.customLevelIndex < 0)
        {
            textWrapper.gameObject.SetActive(true);
            starsWrapper.gameObject.SetActive(false);
        }
        else
        {
            textWrapper.gameObject.SetActive(false);
            starsWrapper.gameObject.SetActive(true);
        }

        // A click goes through the wrapper's ActiveLevelBlock setter, which deselects the previous
        // tile, selects this one and refreshes the detail panel.
        button.onClick.AddListener(() => LevelsBlockWrapper.instance.ActiveLevelBlock = this);
    }

    public void SetActive(bool active)
    {
        if (active)
        {
            button.image.sprite = activeBGSprite;
            textImage.sprite = setup.activeYearSprite;
        }
        else
        {
            button.image.sprite = inActiveBGSprite;
            textImage.sprite = setup.inActiveYearSprite;
        }
    }

    public void SetMoneyText(int money)
    {
        moneyText.text = "$ " + money.ToString();
    }

    public void SetAirplanesText(int count)
    {
        airplanesText.text = count.ToString() + "x";
    }
}
