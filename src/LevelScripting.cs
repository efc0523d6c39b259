/*
 * Empty base component for per-level scripts, which ScriptingManager casts to the concrete level
 * type.
 */
using UnityEngine;

public class LevelScripting : MonoBehaviour
{
}
