/*
 * Holds a point, the object occupying it and a free flag that starts true.
 */
using UnityEngine;

public class Area : MonoBehaviour
{
    #region Properties

    public GameObject capturedByObject;
    public Transform point;

    public bool isFree = true;

    #endregion
}
