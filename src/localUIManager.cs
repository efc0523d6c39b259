/*
 * Scene-local helper that sends scene changes through globalUIManager. For a named scene, it
 * stores the target in sceneNameToLoadFromLoading and loads the Loading Scene with the loader kept
 * visible; LoadingManager then loads the stored target. Each request resets Time.timeScale to 1
 * and clears this class's own target fields.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class localUIManager : MonoBehaviour
{
    public static localUIManager instance;

    [HideInInspector]
    public int SceneIndexToLoad = -1;
    [HideInInspector]
    public string SceneNameToLoad = string.Empty;

    public bool showGlobalUIMenu = true;

    void Awake()
    {
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        } else {
            return;
        }
    }

    public void RestartSceneAsync()
    {
        // Stops audio, then reloads the active scene by name behind the loader.
        AudioManager.instance.StopPlayer(true);

        globalUIManager.instance.LoadScene(true, true, SceneManager.GetActiveScene().name);
        clearSceneVars();
    }

    public void LoadSceneByName(string sceneName)
    {
        globalUIManager.instance.sceneNameToLoadFromLoading = sceneName;
        LoadLoadingScene();
    }

    public void LoadLevelsScene(bool loading)
    {
        if (loading) {
            AudioManager.instance.PlayMenuMusic();

            globalUIManager.instance.sceneNameToLoadFromLoading = "Levels Scene";
            LoadLoadingScene();
        }
        // Skip Loading scene and load directly Levels Scene
        else {
            // Loads Levels Scene synchronously, with no loader and no Loading Scene step.
            globalUIManager.instance.LoadScene(false, false, "Levels Scene");
        }
        clearSceneVars();
    }

    private void clearSceneVars()
    {
        // Restores normal speed in case the game was paused or sped up when the scene was left.
        Time.timeScale = 1;

        SceneIndexToLoad = -1;
        SceneNameToLoad = string.Empty;
    }

    private void LoadLoadingScene()
    {
        // hideLoader is false so the overlay stays up through the Loading Scene until the stored
        // target has loaded.
        globalUIManager.instance.LoadScene(true, true, "Loading Scene", -1, false);
        clearSceneVars();
    }
}
