/*
 * On Start, asks globalUIManager to load the scene it stored for the loading scene to open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingManager : MonoBehaviour
{
    void Start()
    {
        globalUIManager.instance.LoadSceneFromLoadingScene();
    }
}
