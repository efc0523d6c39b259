/*
 * One page of the global menu that can show and hide itself. ToggleModals hides this page and
 * shows target, which switches between pages.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GlobalUIMenuModal : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        Debug.Log(gameObject.activeSelf);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    public void ToggleModals(GlobalUIMenuModal target)
    {
        Hide();
        target.Show();
    }
}
