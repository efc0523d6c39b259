/*
 * Builds the level-select screen and tracks which tile is selected. Awake registers the static
 * instance and instantiates LevelBlock tiles from levelSelectData, nine per swipe page with one
 * dot per page. Start reads the save data to mark each tile as coming soon, locked, unlocked with
 * stars, or showing a money or airplane count. It then selects the furthest reached level and
 * gives the swipe component its starting page. Setting ActiveLevelBlock fills the detail panel,
 * and StartLevel loads the scene for that tile.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI.Modals;
using UnityEngine.Events;

public class LevelsBlockWrapper : MonoBehaviour
{
    public static LevelsBlockWrapper instance = null;

    public Button playButton;

    public Image detailLevelImage;
    public Text detailYearText;
    public Text detailHeaderText;
    public Text detailDescText;

    public LevelBlock levelBlockPrefab;
    public RectTransform BlockContentPrefab;

    public LevelSelectData levelSelectData;

    public RectTransform dotsContainer;
    public Image dotPrefab;

    /// <summary>
    /// CreateLevelBlocks fills this in levelSelectData order, so position i holds story level i+1
    /// when that entry has no negative customLevelIndex.
    /// </summary>
    [HideInInspector] public List<LevelBlock> levelBlocks;
    private LevelBlock activeLevelBlock;
    public GameObject credits;
    public GameObject yolanda;

    public RectTransform swipeContent;
    public SwipeTutorial swipe;

    public HelpModal helpModal;
    public CreditsModal creditsModal;


    public LevelBlock ActiveLevelBlock
    {
        get
        {
            return activeLevelBlock;
        }
        set
        {
            // Callers must pass a non-null tile, because SetActive and ShowDetail are called on
            // the new value.
            if (activeLevelBlock != null)
            {
                activeLevelBlock.SetActive(false);
            }
            activeLevelBlock = value;
            activeLevelBlock.SetActive(true);
            ShowDetail();
        }
    }

    /// <summary>
    /// Tiles per swipe page; both CreateLevelBlocks and the starting-page formula in Start depend
    /// on it.
    /// </summary>
    private int levelsInBlock = 9;

    private void Awake()
    {
        // InitInstance runs first, so instance is set before any tile's click listener can use it.
        InitInstance();
        CreateLevelBlocks();
    }

    private void Start()
    {
        SaveData data = globalUIManager.instance.saveData;

        for (int i = 0; i < levelBlocks.Count; i++)
        {
            if (levelBlocks[i].IsComingSoon())
            {
                levelBlocks[i].ComingSoon();
            }
            else if (levelBlocks[i].IsComingSoon2())
            {
                levelBlocks[i].ComingSoon2();
            }
            else if (levelBlocks[i].setup.customLevelIndex < 0)
            {
                // Special levels keep their save entry under their negative customLevelIndex. For
                // -1 the saved airplane count is shown, for other negatives the saved score, and 0
                // when nothing is saved yet.
                if (data.levels.ContainsKey(levelBlocks[i].setup.customLevelIndex))
                {
                    if (levelBlocks[i].setup.customLevelIndex == -1)
                    {
                        levelBlocks[i].SetAirplanesText(data.levels[levelBlocks[i].setup.customLevelIndex].AirplanesCount);
                    }
                    else
                    {
                        levelBlocks[i].SetMoneyText(data.levels[levelBlocks[i].setup.customLevelIndex].Score);
                    }
                }
                else if (levelBlocks[i].setup.customLevelIndex == -1)
                {
                    levelBlocks[i].SetAirplanesText(0);
                }
                else
                {
                    levelBlocks[i].SetMoneyText(0);
                }
            }
            else
            {
                // Story tiles are keyed by level number i+1 and unlock once reachedLevel is at
                // least that number; reachedLevel 3 unlocks positions 0 to 2.
                if (data.reachedLevel >= i + 1)
                {
                    if (data.levels.ContainsKey(i + 1))
                    {
                        levelBlocks[i].UnlockedLevel(data.levels[i + 1].Stars);
                    }
                    else
                    {
                        levelBlocks[i].UnlockedLevel(0);
                    }

                }
                else
                {
                    levelBlocks[i].LockedLevel();
                }
            }
        }

        // reachedLevel is 1-based, so the tile at reachedLevel-1 is chosen; if that tile is a
        // coming-soon placeholder, the one before it is selected.
        LevelBlock newLB = levelBlocks[data.reachedLevel - 1];

        if (!newLB.IsComingSoon())
        {
            ActiveLevelBlock = newLB;
        }
        else
        {
            ActiveLevelBlock = levelBlocks[data.reachedLevel - 2];
        }
        // Converts the reached level to a zero-based page: reachedLevel 10 with 9 per page gives
        // ceil(10/9)-1 = 1, the second page, and reachedLevel 9 gives page 0.
        swipe.startingPage = Mathf.CeilToInt((float)data.reachedLevel / (float)levelsInBlock) - 1;

        // The swipe component is only enabled here, after startingPage has been assigned.
        swipe.enabled = true;
    }

    public void StartLevel()
    {
        globalUIManager.instance.yearLevel = ActiveLevelBlock.setup.yearTextLevel;
        // A negative level gives a scene name of LevelS plus its two-digit absolute value, so -1
        // becomes LevelS01; a positive level gives names like Level 07.
        if (ActiveLevelBlock.level < 0)
        {
            localUIManager.instance.LoadSceneByName("LevelS" + Mathf.Abs(ActiveLevelBlock.level).ToString("00"));
        }
        else
        {
            localUIManager.instance.LoadSceneByName("Level " + ActiveLevelBlock.level.ToString("00"));
        }
    }

    public void OpenHelp()
    {
        helpModal.OpenModal();
    }

    public void CloseHelp()
    {
        helpModal.CloseModal();
    }

    public void OpenCredits()
    {
        creditsModal.OpenModal();
    }

    public void CloseCredits()
    {
        creditsModal.CloseModal();
    }

    private void InitInstance()
    {
        // The first instance keeps the slot, and any later duplicate destroys its own GameObject.
        if (instance == null)
        {
            instance = this;

        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void CreateLevelBlocks()
    {
        int index = 0;
        int block = 1;

        RectTransform blockContent = CreateBlockContent();

        // A new page starts once index+1 passes levelsInBlock*block; with 9 per page, index 9 (the
        // tenth level) opens page 2.
        for (index = 0; index < levelSelectData.levels.Count; index++)
        {
            // Special entries keep their negative customLevelIndex as their level number, and the
            // rest are numbered by position, so index 0 becomes level 1.
            int newLevel = levelSelectData.levels[index].customLevelIndex < 0 ? levelSelectData.levels[index].customLevelIndex : index + 1;
            if (index + 1 > levelsInBlock * block)
            {
                block++;
                blockContent = CreateBlockContent();
            }

            LevelBlock lb = Instantiate(levelBlockPrefab, blockContent.transform);

            lb.level = newLevel;
            // Translation keys come from the level number: level 3 gives LVL3Header and LVL3, and
            // level -1 gives LVL-1Header.
            lb.headerKey = "LVL" + newLevel + "Header";
            lb.descKey = "LVL" + newLevel;

            lb.SetupBlock(levelSelectData.levels[index]);

            levelBlocks.Add(lb);
        }

        // When the last page is exactly full (for example 18 levels on two pages), an extra page
        // is created for the yolanda object; otherwise yolanda joins the last page.
        if (index >= levelsInBlock * block)
        {
            blockContent = CreateBlockContent();
        }

        yolanda.transform.SetParent(blockContent);
        yolanda.transform.SetAsLastSibling();
    }

    private RectTransform CreateBlockContent()
    {
        // Each page gets a matching dot in dotsContainer.
        Instantiate(dotPrefab, dotsContainer);
        return Instantiate(BlockContentPrefab, swipeContent);
    }

    private void ShowDetail()
    {
        detailLevelImage.sprite = ActiveLevelBlock.setup.largeSprite;
        detailYearText.text = ActiveLevelBlock.setup.yearTextDetail;
        // Header and description are looked up in Translator with the keys built in
        // CreateLevelBlocks.
        detailHeaderText.text = Translator.Instance.GetPhrase(ActiveLevelBlock.headerKey);
        detailDescText.text = Translator.Instance.GetPhrase(ActiveLevelBlock.descKey);
    }
}
