/*
 * Opens and closes the global menu wrapper.
 */
using UnityEngine;

public class GlobalUIMenu : MonoBehaviour
{
    public GameObject MenuWrapper;
    public GlobalUIMenuModal MainMenu;

    void Awake()
    {
        
    }
    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Opening also turns on MainMenu so the main page shows. Closing hides only the wrapper and
    /// leaves each page's own active state as it was.
    /// </summary>
    public void Toggle()
    {
        if(MenuWrapper.activeSelf)
        {
            MenuWrapper.SetActive(false);
        }
        else
        {
            MenuWrapper.SetActive(true);
            MainMenu.gameObject.SetActive(true);
        }
    }
}
