/*
 * A single message line. It caches its Text and Animator in Start and hides itself. Given a
 * MessageStruct, it sets the text color and content and shows itself. MessageDone hides it again
 * and tells its owning MessagePanel to drop it from the active list.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Tabs;

public class MessageText : MonoBehaviour
{
    public enum Type { warning, error, info, custom }
    [HideInInspector]
    public MessagePanel msgPanel;

    Text text;
    Animator animator;

    /// <summary>
    /// A field counts as free exactly when its GameObject is inactive; MessagePanel uses this to
    /// pick a slot.
    /// </summary>
    public bool IsActive => gameObject.activeSelf;

    private void Start()
    {
        text = GetComponent<Text>();
        animator = GetComponent<Animator>();
        Enable(false);
    }
    public void ResetAnimation()
    {
        animator.Rebind();
    }
    public void Enable(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void ShowMessage(MessagePanel.MessageStruct msg)
    {
        // Custom messages keep the color they carry; other types get theirs from
        // GetMessageStyleProperties, which writes into this method's own copy of the struct.
        if (msg.type != Type.custom)
            GetMessageStyleProperties(ref msg);

        text.color = msg.color;
        text.text = msg.text;
        Enable(true);
    }

    public void MessageDone()
    {
        Enable(false);
        // msgPanel is set by MessagePanel when it creates the field, so the panel's active list
        // stays in step with what is visible.
        msgPanel.MessageDone(this);
    }

    void GetMessageStyleProperties(ref MessagePanel.MessageStruct msg)
    {
        switch (msg.type)
        {
            case Type.info:
                msg.color = Color.blue;
                break;
            case Type.error:
                msg.color = Color.red;
                break;
            case Type.warning:
                msg.color = new Color32(244, 161, 66, 255);
                break;
        }
    }

}
