/*
 * Links a runway exit to its holding point.
 */
using UnityEngine;

public class RunwayExit : MonoBehaviour
{
    #region Properties
    public HoldingPoint holdingPoint;
    #endregion
}
