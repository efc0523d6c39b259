// Stand-in for the native popup plug-in (MNPopup): Show puts the question on the text screen as a small UI object
// "MNPopup" with a button per action and a "Dismiss" button; pressing one runs its action and closes the popup.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MNPopup
{
    readonly string title, message;
    readonly List<(string name, Action action)> actions = new List<(string, Action)>();
    Action dismissed;

    public MNPopup(string title, string message)
    {
        this.title = title;
        this.message = message;
    }

    public void AddAction(string name, Action action) => actions.Add((name, action));
    public void AddDismissListener(Action listener) => dismissed += listener;

    public void Show()
    {
        var popup = new GameObject("MNPopup", typeof(Canvas));
        AddText(popup, "Title", title);
        AddText(popup, "Message", message);
        foreach (var (name, action) in actions) AddButton(popup, name, action);
        AddButton(popup, "Dismiss", dismissed);
    }

    static void AddText(GameObject popup, string name, string text)
    {
        var go = new GameObject(name, typeof(Text));
        go.transform.SetParent(popup.transform, false);
        go.GetComponent<Text>().text = text;
    }

    static void AddButton(GameObject popup, string name, Action action)
    {
        var go = new GameObject(name, typeof(Button));
        go.transform.SetParent(popup.transform, false);
        go.GetComponent<Button>().onClick.AddListener(() =>
        {
            action?.Invoke();
            UnityEngine.Object.Destroy(popup);
        });
    }
}
