/*
 * Base class for in-game info banners. It caches the banner's RectTransform and the main camera's
 * CameraTargetFollower, and shades stars by level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class ActivableBanner : MonoBehaviour
{
    public List<CanvasGroup> stars;

    [System.NonSerialized]
    public RectTransform rt;

    protected CameraTargetFollower ctf;
    protected virtual void Awake()
    {
        rt = GetComponent<RectTransform>();
        // Needs a camera tagged MainCamera that carries a CameraTargetFollower.
        ctf = Camera.main.GetComponent<CameraTargetFollower>();
    }

    protected virtual void OnGUI()
    {
    }
    /// <summary>
    /// i is zero-based: a star is fully opaque when i + 1 &lt;= level and half transparent
    /// otherwise. At level 2, stars 0 and 1 get alpha 1 and star 2 gets 0.5.
    /// </summary>
    protected void ChangeStarOpacity(CanvasGroup star, int i ,int level, float opacity = 0.5f)
    {
        if (i + 1 <= level)
        {
            star.alpha = 1;
        }
        else
            star.alpha = 0.5f;
    }
}
