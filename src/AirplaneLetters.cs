/*
 * Serializable holder for one array of skinned mesh renderers, LetterPos.
 */
using UnityEngine;

[System.Serializable]
public struct AirplaneLetters
{
	public SkinnedMeshRenderer[] LetterPos;
}
