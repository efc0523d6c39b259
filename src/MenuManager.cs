/*
 * Keeps a static MenuManager instance and destroys the GameObject of any later copy; OnGUI draws
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{

    public static MenuManager instance;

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

    private void OnGUI () {
        
    }
}
