using UnityEngine;

// moves the credits up while enabled, from the start each time it is enabled
public class CreditsScroll : MonoBehaviour
{
    public float speed = 50f;

    RectTransform rectTransform;
    Vector2 startPosition;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        startPosition = rectTransform.anchoredPosition;
    }

    void OnEnable()
    {
        rectTransform.anchoredPosition = startPosition;
    }

    void Update()
    {
        rectTransform.anchoredPosition += Vector2.up * speed * Time.deltaTime;
    }
}
