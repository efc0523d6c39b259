/*
 * Keeps one DataManager as a static instance and gives it a working copy of a LevelData asset set
 * in the inspector. Instantiate clones that asset, so changes made through LevelData leave
 * LevelDataOriginal as it was. SaveData and LoadData work on playerInfo.dat in a DB folder under
 * Application.dataPath.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

public class DataManager : MonoBehaviour
{
    public static DataManager instance;

    [SerializeField]
    private LevelData levelDataOriginal;
    private LevelData levelData;

    public LevelData LevelDataOriginal { get { return levelDataOriginal; } }
    public LevelData LevelData {
        get { return levelData; }
        set { levelData = value; }
    }

    void Awake()
    {
        // A second DataManager destroys its own GameObject and returns before cloning, so only the
        // first one holds a copy.
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
            return;
        }

        levelData = Instantiate(levelDataOriginal);
    }

    public void SaveData()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create makes the file or truncates an existing one, and throws if the DB folder
        // does not exist.
        FileStream file = File.Create(Application.dataPath + "/DB/playerInfo.dat");

            file.Close();
    }

    public void LoadData()
    {
        if (File.Exists(Application.dataPath + "/DB/playerInfo.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.dataPath + "/DB/playerInfo.dat", FileMode.Open);
            file.Close();
        }
    }
}
