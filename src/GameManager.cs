/*
 * Runs one level's money, score and end-of-level outcome through a single shared instance. The
 * Money and Score setters push each change to the game UI status bar, and every Money write also
 * checks for a loss. Start loads the starting money, the star score ceiling and the music playlist
 * from the level data. EndOfLevel turns the score into stars, then either saves and shows a win or
 * shows a loss.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    // PUBLIC VARIABLES //
    public static GameManager instance = null;
    [HideInInspector] public bool GameWonBool = false;
    [HideInInspector] public bool GameOverBool = false;
    public int currentLevel;
    public int levelToUnlock;

    // PRIVATE VARIABLES //
    private int money;
    private float score;

    private int maxStarsScore;

    // PROPERTIES //
    public int Money
    {
        get {return money;}
        set {
            money = value; 
            UI.Canvas.GameUI.GameUICanvas.instance.statusBar.moneyText.Text(money.ToString(), anim:true);
            IsGameOver();
        }
    }
    public float Score
    {
        get
        {
            return score;
        }
        set
        {
            score = value;
            // The bar shows score as a fraction of maxStarsScore, which is zero until Start reads
            // it from the level data.
            UI.Canvas.GameUI.GameUICanvas.instance.statusBar.SetStarsProgress(score / maxStarsScore);
        }
    }

    // LIFECYCLE //

    void Awake()
    {
        // The first instance to wake becomes the shared one; any later copy destroys its own game
        // object.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
    void Start()
    {
        Money = DataManager.instance.LevelData.VariablesData.startMoney;
        maxStarsScore = DataManager.instance.LevelData.VariablesData.maxStarsScore;
        AudioManager.instance.Playlist = DataManager.instance.LevelData.VariablesData.playlist;
    }

    public bool IsLevel(int level)
    {
        return currentLevel == level;
    }

    public void IsGameOver()
    {
        // Only a negative balance loses the level, so exactly zero money is still playable, and no
        // loss is raised once the level is won.
        if ((Money < 0) && !GameWonBool)
        {
            GameOver();
        }
    }
    public void GameOver(bool showMoney = false)
    {
        UI.Canvas.GameUI.GameUICanvas.instance.menuModalsWrapper.endLevelModal.ShowResult(0, Money, gameOver: true, showMoney);
        GameOverBool = true;
    }
    public void EndOfLevelSpecial(int level, bool showResult)
    {
        // Saves the current level with no stars and the wave manager's airplane count; the level
        // argument is not read.
        globalUIManager.instance.SaveLevel(currentLevel, new LevelSaveData(
                    money: Money,
                    stars: 0,
                    airplanesCount: WavesManager.instance.AirplanesCount), 0);
        if (showResult)
        {
            UI.Canvas.GameUI.GameUICanvas.instance.menuModalsWrapper.endLevelModal.ShowResult(0, Money, true, true);
            GameOverBool = true;
        }
    }
    public void GameWon(int stars, bool showMoney = false)
    {
        UI.Canvas.GameUI.GameUICanvas.instance.menuModalsWrapper.endLevelModal.ShowResult(stars, Money, gameOver: false, showMoney);
        GameWonBool = true;
    }
    public void EndOfLevel()
    {
        var stars = GetStarsCount();
        // A score below the first threshold earns no stars and ends as a loss without saving.
        if (stars > 0)
        {
            globalUIManager.instance.SaveLevel(currentLevel, new LevelSaveData(
                    money: Money,
                    stars: stars,
                    airplanesCount: 0), levelToUnlock);
            GameWon(stars);
        }
        else
        {
            GameOver();
        }
    }
    public bool EnoughMoney(int value)
    {
        // Spending exactly the whole balance is allowed, e.g. 50 money and a cost of 50 gives
        // true.
        return (Money - value >= 0);
    }

    public int GetStarsCount()
    {
        // For a ceiling of 10 the thresholds are ceil(3.33)=4 and ceil(6.67)=7, so scores 0–3 give
        // 0 stars, 4–6 give 1, 7–9 give 2, and 10 or more give 3.
        float starsLevel = maxStarsScore / 3f;
        if (Score < Mathf.CeilToInt(starsLevel)) return 0;
        if (Score >= maxStarsScore) return 3;
        if (Score >= Mathf.CeilToInt(starsLevel * 2)) return 2;
        return 1;
    }

    public void MakeCoinSound()
    {
        AudioManager.instance.PlaySFXSound(DataManager.instance.LevelData.GlobalData.coinSound);
    }
    public void LoadScene(string Scene)
    {
        SceneManager.LoadScene(Scene);
    }
}
