/*
 * Declares three character states; inactive is zero and the default.
 */
using UnityEngine;
using UnityEngine.AI;


public enum CharacterState
{
    inactive, particleLogic, precisePositioning
}
