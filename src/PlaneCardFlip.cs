/*
 * Flips a UI card between two faces with a y-axis turn timed by unscaled delta time, so the flip
 * still runs when the time scale is zero. Flip180 picks the face opposite the one passed in, hides
 * it, and sets both faces' starting rotations. It then starts FlipToSide, which turns both faces
 * by the same amount each frame. Once the incoming face is edge-on, the coroutine brings it to the
 * front and makes it the only active face.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaneCardFlip : MonoBehaviour {
    public RectTransform side0;
    public RectTransform side1;
    public float FlipSpeed = 3f;

    RectTransform rt;

    void Start() {
        rt = GetComponent<RectTransform>();
    }

	/// <summary>
	/// From should be side0 or side1; the other side becomes To, the face shown when the flip ends.
	/// </summary>
	public void Flip180(RectTransform From) {
        RectTransform To = new RectTransform();

        if (side0==From){
            To = side1;
        } else
        {
            if (side1 == From){
                To = side0;
            }
        }

        // Starting pose: To is hidden and turned away at 180 degrees, From is shown facing front
        // at 0, and both then turn in step.
        To.gameObject.SetActive(false);
        From.gameObject.SetActive(true);
        To.rotation = Quaternion.Euler(0, 180, 0);
        From.rotation = Quaternion.Euler(0, 0, 0);

        StartCoroutine(FlipToSide(From,To)); }

    IEnumerator FlipToSide(RectTransform From, RectTransform To) {
        // To starts at 180, so the halfway test below fires once To passes 270 degrees.
        float CurrRotation = To.rotation.eulerAngles.y;
        bool IndexReset = false;

        // eulerAngles.y stays within 0 to 360, so the loop ends when To's angle wraps past 360 to
        // a small value, which means it has come round to face front.
        while (To.rotation.eulerAngles.y >= 180)
        {
            float PreCalcTo = To.rotation.eulerAngles.y + 180 * FlipSpeed * Time.unscaledDeltaTime;
            if (PreCalcTo > 0 && PreCalcTo < 180)
            {
                To.rotation = Quaternion.Euler(0, To.rotation.eulerAngles.y + 180 * FlipSpeed * Time.unscaledDeltaTime, 0);
                From.rotation = Quaternion.Euler(0, From.rotation.eulerAngles.y + 180 * FlipSpeed * Time.unscaledDeltaTime, 0);
            }
            else
            {
                // Both faces turn by 180 × FlipSpeed degrees per second; with FlipSpeed 3 that is
                // 540 degrees per second, so the half turn takes about a third of a second.
                To.rotation = Quaternion.Euler(0, To.rotation.eulerAngles.y + 180 * FlipSpeed * Time.unscaledDeltaTime, 0);
                From.rotation = Quaternion.Euler(0, From.rotation.eulerAngles.y + 180 * FlipSpeed * Time.unscaledDeltaTime, 0);
                if (!IndexReset){
                    // Past 270 To is edge-on, so drawing it last and switching which face is
                    // active here is not visible to the player.
                    if (To.rotation.eulerAngles.y > CurrRotation + 90){
                        To.transform.SetAsLastSibling();
                        IndexReset = true;
                        To.gameObject.SetActive(true);
                        From.gameObject.SetActive(false);
                    }
                }
            }
            yield return null;
        }
        // The last step usually overshoots, so both faces are snapped to exact final angles, To at
        // 0 and From at 180.
        if (From.rotation.eulerAngles.y != 180){
            To.rotation = Quaternion.Euler(0, 0, 0);
            From.rotation = Quaternion.Euler(0, 180, 0);
        }
        // Makes sure the swap still happens if one long frame carried To past the halfway test and
        // out of the loop.
        if (!IndexReset){
            To.transform.SetAsLastSibling();
            To.gameObject.SetActive(true);
            From.gameObject.SetActive(false);
        }
    }
}
