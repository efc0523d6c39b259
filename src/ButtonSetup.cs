/*
 * On Start, adds globalUIManager's click sound as a listener to this object's Button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSetup : MonoBehaviour {

    private Button btn;

    void Awake()
    {
        btn = GetComponent<Button>();
	}
	
	void Start () {
        btn.onClick.AddListener(globalUIManager.instance.MakeClickSound);
	}
}
