/*
 * Speeds up the game while the pointer is held on this object. Pointer down sets Time.timeScale to
 * SpeedJump, pointer up restores NormalSpeed, and CurrentSpeed reports the value in effect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TimeChanger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public Text SpeedInformer;
    public int NormalSpeed = 1;
    public int SpeedJump = 2;
    public RectTransform TouchArea;

    int currentSpeed = 1;


    public int CurrentSpeed
    {
        get
        {
            return currentSpeed;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        SpeedUp();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        SpeedDown();
    }

    public void SpeedUp()
    {
        currentSpeed = SpeedJump;
        // Time.timeScale is global, so every scaled-time system in the scene runs faster until
        // SpeedDown restores it.
        Time.timeScale =  currentSpeed;
    }

    public void SpeedDown()
    {
        currentSpeed = NormalSpeed;
        Time.timeScale = currentSpeed;

    }
}
