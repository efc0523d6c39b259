/*
 * Asset listing scenes, created from the Data/Scenes menu; each entry pairs an airport object with
 * a name.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "ScenesDataFile", menuName = "Data/Scenes", order = 1)]
public class ScenesData : ScriptableObject
{
    public List<SceneData> Scenes = new List<SceneData>();

    [System.Serializable]
    public struct SceneData
    {
        public GameObject Airport;
        public string Name;
    }
}
