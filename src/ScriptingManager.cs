/*
 * Singleton that holds the scene's LevelScripting and exposes it as each concrete level type.
 * Every getter is a direct cast, so reading a type other than the assigned script's throws
 * InvalidCastException.
 */
using UnityEngine;

public class ScriptingManager : MonoBehaviour
{
    public static ScriptingManager instance;
    public LevelScripting levelScripting;

    public ScriptingLevel04 ScriptingLevel04 { get => (ScriptingLevel04)levelScripting; }
    public ScriptingLevelS01 ScriptingLevelS01 { get => (ScriptingLevelS01)levelScripting; }
    public ScriptingLevelS02 ScriptingLevelS02 { get => (ScriptingLevelS02)levelScripting; }

    private void Awake()
    {
        InitInstance();
    }

    private void InitInstance()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
    }
}
