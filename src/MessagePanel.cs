/*
 * Shows short colored messages in a fixed pool of MessageText fields that Awake instantiates under
 * this panel. ShowInfo, ShowError and ShowWarning wrap text in a MessageStruct and pass it to
 * ShowMessage. ShowMessage takes a free field, tracks it in activeMessages, moves it to the end of
 * the child order and hands it the message. activeMessages keeps fields in the order they were
 * shown, and a field's MessageDone callback removes it. When the pool is full, the oldest shown
 * field is taken over.
 */
using System.Collections.Generic;
using UnityEngine;
using UI.Tabs.Buttons;

public class MessagePanel : MonoBehaviour
{
    public MessageText msgPrefab;
    /// <summary>
    /// Fixed pool of maxMessages fields, created once in Awake; fields are reused, never destroyed
    /// here.
    /// </summary>
    MessageText[] msgFields;
    public int maxMessages = 5;
    List<MessageText> activeMessages = new List<MessageText>();

    private void Awake()
    {
        GenerateMessageFields();
    }

    public void ShowInfo(string text)
    {
        MessageStruct msg = new MessageStruct();
        msg.text = text;
        msg.type = MessageText.Type.info;
        ShowMessage(msg);
    }

    public void ShowError(string text)
    {
        MessageStruct msg = new MessageStruct();
        msg.text = text;
        msg.type = MessageText.Type.error;
        ShowMessage(msg);
    }

    public void ShowWarning(string text)
    {
        MessageStruct msg = new MessageStruct();
        msg.text = text;
        msg.type = MessageText.Type.warning;
        ShowMessage(msg);
    }
    public void ShowMessage(MessageStruct message)
    {
        MessageText freeField = GetAvaiableMessageField();
        if (freeField != null)
        {
            activeMessages.Add(freeField);
            // Putting the field last in the sibling order places the newest message after the
            // others in the panel's layout.
            freeField.transform.SetAsLastSibling();
            freeField.ShowMessage(message);
        }
        else
        {
            Debug.LogError("Message field not found");
        }
    }

    public void MessageDone(MessageText msg)
    {
        activeMessages.Remove(msg);
    }

    void GenerateMessageFields()
    {
        msgFields = new MessageText[maxMessages];
        for (int i = 0; i < maxMessages; i++)
        {
            MessageText msg = Instantiate(msgPrefab, transform);
            msg.msgPanel = this;
            msgFields[i] = msg;
        }
    }

    MessageText GetAvaiableMessageField()
    {
        // When every slot is taken, the oldest message at index 0 is reused and its animator
        // rebound. With maxMessages 5, the sixth message replaces the first one shown.
        if (activeMessages.Count >= maxMessages)
        {
            MessageText msgField = activeMessages[0];
            activeMessages.RemoveAt(0);
            msgField.ResetAnimation();
            return msgField;
        }
        else
        {
            // Otherwise the first inactive field in creation order is chosen; if none is inactive
            // the method returns null and ShowMessage logs an error.
            foreach (MessageText f in msgFields)
                if (!f.IsActive)
                    return f;
        }
        return null;
    }

    /// <summary>
    /// color is used only for the custom type; for the others MessageText overwrites it on its own
    /// copy of the struct.
    /// </summary>
    [System.Serializable]
    public struct MessageStruct
    {
        public string text;
        public MessageText.Type type;
        public Color color;
    }

}
