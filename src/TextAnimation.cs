/*
 * Sets the text of the UI Text on the same object and, unless anim is false, replays the Zoom
 * animation. The Animator is reset, then a trigger named after the enum value is fired.
 */
using UnityEngine.UI;
using UnityEngine;

public class TextAnimation : MonoBehaviour {

	private Text text;
	private Animator animator;

	void Awake()
	{
		animator = GetComponent<Animator>();
		text = GetComponent<Text>();
	}

	public enum AnimationType {None, Zoom}

	public void Text(string text, bool anim = true)
	{
		if(this.text != null)
		{
			this.text.text = text;
			if(anim)
			{
				PlayAnimation(AnimationType.Zoom);
			}
		}
	}

	public void PlayAnimation(AnimationType type)
	{
		animator.Rebind();
		animator.SetTrigger(type.ToString());
	}
}
