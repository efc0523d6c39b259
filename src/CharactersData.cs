/*
 * Level asset that lists character prefabs by role and adds three animator controllers. Each entry
 * pairs a character prefab with a list of materials.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CharactersDataFile", menuName = "Level/Characters", order = 4)]
public class CharactersData : ScriptableObject
{
    public RuntimeAnimatorController maleCompareAnimator;
    public RuntimeAnimatorController wavingMaleAnimator;
    public RuntimeAnimatorController wavingFemaleAnimator;

    public List<ld_CharacterPrefab> Passengers = new List<ld_CharacterPrefab>();
    public List<ld_CharacterPrefab> Pilots = new List<ld_CharacterPrefab>();
    public List<ld_CharacterPrefab> MilitaryPilots = new List<ld_CharacterPrefab>();
    public List<ld_CharacterPrefab> Germans = new List<ld_CharacterPrefab>();
    public List<ld_CharacterPrefab> Stewards = new List<ld_CharacterPrefab>();
    public List<ld_CharacterPrefab> Santa = new List<ld_CharacterPrefab>();
    public List<ld_CharacterPrefab> Elves = new List<ld_CharacterPrefab>();

    /// <summary>
    /// Serializable, so Unity shows and saves each prefab-and-materials pair in the inspector lists
    /// above, one list per role.
    /// </summary>
    [System.Serializable]
    public struct ld_CharacterPrefab
    {
        public _CharacterController Character;
        public List<Material> Materials;
    }
}
