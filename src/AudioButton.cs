/*
 * Music mute button. It starts from the saved mute flag, flips that flag on each click, swaps its
 * sprite to match and passes the new state to AudioManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioButton : MonoBehaviour
{
    public Button button;
    public Image image;
    public Sprite normalSprite;
    public Sprite muteSprite;

    RectTransform rect;

    bool mute;

    private void Awake()
    {
        rect = GetComponent<RectTransform>(); 
        mute = globalUIManager.instance.saveData.muteMusic;

        ChangeSprite();
        button.onClick.AddListener(MuteMusic);
    }

    void MuteMusic()
    {
        mute = !mute;
        ChangeSprite();
        AudioManager.instance.MuteMusic(mute);
    }

    void ChangeSprite()
    {
        if (mute)
            image.sprite = muteSprite;
        else
            image.sprite = normalSprite;
    }

    public void SetIngamePosition()
    {
        rect.anchorMin = new Vector2(1, 0);
        rect.anchorMax = new Vector2(1, 0);

        rect.pivot = new Vector2(1, 0);

        // With the anchors and pivot at the bottom-right, this places the button's corner 10 units
        // left of and 10 units above the parent's bottom-right corner.
        rect.anchoredPosition = new Vector3(-10,10,0);
    }

}
