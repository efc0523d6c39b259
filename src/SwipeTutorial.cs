using UnityEngine;
using UnityEngine.UI;

// the level pages' swiper: each child of the scroll content is a page, shown from startingPage once enabled
public class SwipeTutorial : MonoBehaviour
{
    public int startingPage;

    ScrollRect scrollRect;

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    void OnEnable()
    {
        int pages = scrollRect.content.childCount;
        scrollRect.horizontalNormalizedPosition = pages > 1 ? (float)startingPage / (pages - 1) : 0f;
    }
}
