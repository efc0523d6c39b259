/*
 * Registers the first UpgradesManager as the static instance and destroys the GameObject of any
 * later one; it holds no other state or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using UI.Canvas.GameUI;

public class UpgradesManager : MonoBehaviour
{

    public static UpgradesManager instance;

    void Awake()
    {
        InitInstance();
    }

    #region Boilerplate and helpers

        private void InitInstance()
        {
            if (instance == null) {
                instance = this;
            } else if (instance != this) {
                Destroy(gameObject);
            }
        }

    #endregion
}
