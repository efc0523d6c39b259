/*
 * Persists across scenes as a single instance that loads scenes behind a fading overlay, keeps
 * letter materials loaded from Resources, and reads and writes the player's SaveData as a binary
 * file under Application.persistentDataPath. LoadScene records the target name or index, then
 * fades the SceneLoader in and loads asynchronously, loads asynchronously without the overlay, or
 * loads synchronously. getScene resolves the target each time it is needed. When a scene finishes
 * loading, OnSceneLoaded fades the loader out, switches the camera and resets the target fields.
 * SaveLevel keeps the better of the stored and new result for each level before writing the file.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class globalUIManager : MonoBehaviour
{
    public static globalUIManager instance;

    public enum LoadingType
    {
        Async,
        Sync
    }

    /// <summary>
    /// Keyed by material name; LoadLetters uses Add, so a duplicate name or a second call throws
    /// ArgumentException.
    /// </summary>
    public Dictionary<string, Material> letters = new Dictionary<string, Material>();

    [HideInInspector]
    public string sceneNameToLoadFromLoading = string.Empty;
    [HideInInspector]
    public string yearLevel;
    /// <summary>
    /// -1 and an empty name mean no target; getScene prefers the name over the index.
    /// </summary>
    private int SceneIndexToLoad = -1;
    private string SceneNameToLoad = string.Empty;
    private AsyncOperation AsyncSceneLoad;

    private string saveFileLocation = "/saveData.gd";
    [System.NonSerialized]
    public SaveData saveData;

    private bool hideLoaderOnLoad = true;

    public CanvasGroup LoadingText;

    public AudioClip clickSound;

    public ScenesData ScenesData;
    public SettingsData SettingsData;

    public CanvasGroup SceneLoader;

    public RectTransform GlobalUIMenu;

    #region Boilerplate and helpers

        /// <summary>
        /// Only the first instance survives and is kept across scene loads. The loader starts fully
        /// visible, so the first scene appears behind it and OnSceneLoaded fades it out. Save data
        /// must be loaded before the saved language is applied, because ChangeLang reads
        /// saveData.lang.
        /// </summary>
        private void Awake()
        {
            if (instance == null) {
                instance = this;
                DontDestroyOnLoad(this);
            } else if (instance != this) {
                Destroy(gameObject);
                return;
            }

            if (SceneLoader) {
                SceneLoader.gameObject.SetActive(true);
                SceneLoader.alpha = 1f;
            } else {
                Debug.LogError("Loader is missing");
            }

            LoadLetters();
            Load();
            Translator.Instance.ChangeLang(saveData.lang);
        }

        private void OnEnable()
        {
            // Only the surviving instance subscribes, matching the check in OnDisable, so a
            // duplicate that is being destroyed never handles scene loads.
            if (instance == this)
                SceneManager.sceneLoaded += OnSceneLoaded;
            // Always active screen
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // The loader fades out only if it is showing and the last LoadScene call did not pass
            // hideLoader false. For example, loading the Loading Scene keeps the overlay up, so
            // the next load continues behind it.
            if (SceneLoader && SceneLoader.gameObject.activeSelf && hideLoaderOnLoad) {
                StartCoroutine(HideSceneLoader());
            }

            // Update: This is important -> We want user to be able to traverse the map with the eagle view right after we get into the sceen. I don't understand why "Awake" function in CameraOperator fialed to do what it should do.
            if (CameraOperator.instance) {
                // Scenes listed in ScenesData get the Game camera, and any other scene gets the
                // Eagle camera.
                if (IsSceneLevel(getScene())) {
                    CameraOperator.instance.ChangeCameraTo (CameraOperator.CameraType.Game, null);
                }
                else {
                    CameraOperator.instance.ChangeCameraTo (CameraOperator.CameraType.Eagle, null);
                }
            }

            // Reset after every load, so the next LoadScene starts with no target and with hiding
            // turned on.
            SceneIndexToLoad = -1;
            SceneNameToLoad = string.Empty;
            hideLoaderOnLoad = true;
        }

        private void OnDisable()
        {
            if (instance == this)
                SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void Update() {
        }

    #endregion

    public void MakeClickSound()
    {
        AudioManager.instance.PlaySFXSound(clickSound);
    }

    public void LoadLetters()
    {
        foreach (Object item in Resources.LoadAll("Letters", typeof(Material)))
        {
            letters.Add(item.name, (Material) item);
        }
    }

    #region Custom loader
        // Scene loader params
        // Async - the scene load will happen in back. Off value will freeze the game while loading.
        // Loader - it's a screen overlay that appears while loading. If it's not visible then we still see the game itself.
        // Good practice: Async true means the loader true, too.

        public void LoadScene(bool Async = true, bool loader = true, string name = "", int index = -1, bool hideLoader = true)
        {
            SceneIndexToLoad = index;
            SceneNameToLoad = name;
            hideLoaderOnLoad = hideLoader;

            // Display a screen overlay and wait until it's visible (done inside ShowSceneLoader())
            if (Async) {
                // With the loader on, ShowSceneLoader fades the overlay in before it starts the
                // async load; without it, the load starts at once.
                if (loader) {
                    SceneLoader.gameObject.SetActive(true);
                    StartCoroutine(ShowSceneLoader());
                } else {
                    if (hideLoader) {
                        SceneLoader.gameObject.SetActive(false);
                    }
                    // This handle is stored, but only ShowSceneLoader waits on its isDone.
                    AsyncSceneLoad = SceneManager.LoadSceneAsync(getScene());
                }
            } else {
                // Loads without a coroutine, so the game freezes while loading, as the note above
                // says.
                SceneManager.LoadScene(getScene());
            }

            // Runs right after the load is started, not after it finishes.
            Resources.UnloadUnusedAssets();
        }


        public void LoadSceneFromLoadingScene() {
            // Loads the name that localUIManager stored before it opened the Loading Scene, with
            // the loader shown and then hidden on arrival.
            LoadScene(true, true, sceneNameToLoadFromLoading, -1, true);
        }
        
        // Gets name of the scene from "name" or Settings file using scene index
        private string getScene() {
            string scene = string.Empty;
            // A name wins over an index, and with neither set the result is an empty string.
            // Example: an empty name and index 2 return ScenesData.Scenes[2].Name.
            if (SceneNameToLoad.Length > 0) {
                scene = SceneNameToLoad;
            } else if (SceneIndexToLoad >= 0) {
                scene = ScenesData.Scenes[SceneIndexToLoad].Name;
            }

            return scene;
        }

        private bool IsSceneLevel(string sceneName) {
            bool _value = false;

            // Returns true at the first matching name; an empty list gives false.
            foreach (ScenesData.SceneData _scene in ScenesData.Scenes)
            {
                _value = _scene.Name == sceneName;
                if (_value) { return _value; }
            }

            return _value;
        }

        public IEnumerator ShowSceneLoader()
        {
            // The overlay must be fully opaque before the async load starts, so the scene switch
            // happens out of sight.
            yield return IE_ShowLoader();
            AsyncSceneLoad = SceneManager.LoadSceneAsync(getScene());
            LoadingText.alpha = 1;
            bool animDir = false;
            // LoadingText pulses between 0.5 and 1 at 2 alpha per unscaled second, about 0.25 s
            // per half swing, and keeps moving even when Time.timeScale is 0.
            while (!AsyncSceneLoad.isDone)
            {
                if(LoadingText.alpha >= 1)
                {
                    animDir = false;
                }
                else if(LoadingText.alpha <= 0.5)
                {
                    animDir = true;
                }

                    if (animDir)
                    {
                        LoadingText.alpha += 2f * Time.unscaledDeltaTime;
                    }
                    else
                    {
                        LoadingText.alpha -= 2f * Time.unscaledDeltaTime;
                    }
                //waits until the next frame and loops
                yield return null;
            }

            // Once the load is done, the text is brought back to full alpha.
            while (LoadingText.alpha < 1)
            {
                LoadingText.alpha += 2f * Time.unscaledDeltaTime;
                yield return null;
            }
            LoadingText.alpha = 1;

        }

        public IEnumerator HideSceneLoader()
        {
            // Fades out at 1 alpha per unscaled second, about one second from fully visible, then
            // deactivates the overlay.
            while (SceneLoader.alpha > 0)
            {
                SceneLoader.alpha -= 1f * Time.unscaledDeltaTime;
                yield return null;
            }
            SceneLoader.alpha = 0;
            SceneLoader.gameObject.SetActive(false);
        }

        public IEnumerator IE_ShowLoader()
        {
            // Fades in at 2 alpha per unscaled second, about half a second from transparent,
            // stepping at the end of each frame.
            while (SceneLoader.alpha < 1)
            {
                SceneLoader.alpha += 2f * Time.unscaledDeltaTime;
                yield return new WaitForEndOfFrame();
            }
            SceneLoader.alpha = 1;
            yield return new WaitForEndOfFrame();
        }
    #endregion

    private void AddLevelDataSave(int level, LevelSaveData data)
    {
        // Overwrites the level's entry if one exists, otherwise inserts it.
        if (saveData.levels.ContainsKey(level)) {
            saveData.levels[level] = data;
        } else {
            saveData.levels.Add(level, data);
        }
    }

    /* File operations: save, load, overwrite, etc */

    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(Application.persistentDataPath + saveFileLocation, FileMode.OpenOrCreate);
        // The whole saveData object graph is written in one call, and Load reads it back the same
        // way.
        bf.Serialize(file, saveData);
        file.Close();
    }

    public void SaveLang(Translator.Lang lang)
    {
        saveData.lang = lang;
        Save();
    }

    public void SaveLevel(int currentLevel, LevelSaveData data, int nextLevel)
    {
        // An existing record is kept when it beats the new one. For negative level numbers the
        // test is AirplanesCount when GameManager reports level -1, and Score otherwise; for level
        // 0 and up it is Stars. Example: stored 3 stars against new 2 stars keeps the stored
        // record.
        if (saveData.levels.ContainsKey(currentLevel)) {
            // doz levels
            if (currentLevel < 0) {
                // tutorial
                if (GameManager.instance.IsLevel(-1)) {
                    if (saveData.levels[currentLevel].AirplanesCount > data.AirplanesCount)
                        data = saveData.levels[currentLevel];
                }
                // The rest
                else {
                    if (saveData.levels[currentLevel].Score > data.Score)
                        data = saveData.levels[currentLevel];
                }
            }
            // normal levels
            else {
                if (saveData.levels[currentLevel].Stars > data.Stars)
                    data = saveData.levels[currentLevel];
            }
        }
        // Don't do this in case the same level is repeated
        if (saveData.reachedLevel < nextLevel) {
            saveData.reachedLevel = nextLevel;
        }

        AddLevelDataSave(currentLevel, data);

        Save();
    }

    public void Load()
    {
        // A missing file, or one that fails to deserialize, starts fresh with a new SaveData.
        // Other exceptions still propagate, after the finally block closes the file.
        if (File.Exists(Application.persistentDataPath + saveFileLocation))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + saveFileLocation, FileMode.Open);
            try {
                saveData = (SaveData)bf.Deserialize(file);
            } catch (SerializationException) {
                saveData = new SaveData();
            } finally {
                file.Close();
            }
        }
        else {
            saveData = new SaveData();
        }
    }

    public void DeleteSaveFile() {
        // Removes only the file; saveData in memory stays as it is until Load runs again.
        File.Delete(Application.persistentDataPath + saveFileLocation);
    }

}
