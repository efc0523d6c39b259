/*
 * Base class for objects whose show and hide steps run as coroutines. The public ShowBanner and
 * HideBanner return the protected enumerators, which subclasses override. By default each one
 * waits one frame and ends.
 */
using System.Collections;
using UnityEngine;


public abstract class ActivableObject : MonoBehaviour
{
    float speed = 0.2f;

    public virtual IEnumerator ShowBanner() { return ShowBannerEnumerator(); }
    public virtual IEnumerator HideBanner() { return HideBannerEnumerator(); }

    protected virtual IEnumerator HideBannerEnumerator()
    {
        yield return null;
    }
    protected virtual IEnumerator ShowBannerEnumerator()
    {
        yield return null;
    }
}
