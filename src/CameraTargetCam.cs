/*
 * Turns this object to face target while a look request is active. Posunuti raises that request.
 * Update clears it when the camera is high enough relative to the target, or when the user makes a
 * quick one-finger swipe in any direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraTargetCam : MonoBehaviour {

    public Transform target;           // Cíl - vstup - Transform
    public Transform cam;
    public float speed;                // Rychlost kamery
    
    public bool posunuti2 = false;     //Podminka pohybu
    
    public float maxTime;              // Maximální čas swipe
    
    private Vector2 fingerStartPos = Vector2.zero; // Pozice
    private float fingerStartTime = 0.0f;          // Čas

    private float minSwipeDist = 50.0f; // Minimální vzdálenost
    private float maxSwipeTime = 0.5f;  // Maximální čas
    private bool isSwipe = false;       // Bool, je touch = swipe?

    //Hlavní cyklus - update - konverze vstupu a výstupu 

    public void Update () {

        if (target != null)
        {
            if (posunuti2)
            {
                // Only targets with z at most 100 are faced; beyond that the request stays raised
                // but nothing turns.
                if (target.position.z <= 100)
                {
                    transform.LookAt(target);
                }
            }

            //Výpočet vzdálenosti mezi cílem a kamerou
            float distance = Vector3.Distance(target.position, cam.position);

            // Ends the request once the camera's height reaches the camera-to-target distance
            // minus one; with a distance of 30 it clears at a height of 29 or more.
            if (cam.position.y >= (distance - 1.0f))
            {
               posunuti2 = false;
            }


            //Input
            if (Input.touchCount == 1)
            {
                // Reached only with exactly one finger down, so multi-touch never counts as a
                // swipe.
                foreach (Touch touch in Input.touches)
                {
                    switch (touch.phase)
                    {
                        //Kliknutí prstem
                        case TouchPhase.Began:
                            // Touch-down marks a swipe candidate and records the time and place
                            // that the Moved checks measure from.
                            isSwipe = true;

                            fingerStartTime = Time.time;
                            fingerStartPos = touch.position;
                            break;

                        //Zrušení dotyku
                        case TouchPhase.Canceled:
                            isSwipe = false;
                            break;

                        //Přesouvání prstu
                        case TouchPhase.Moved:

                            float gestureTime = Time.time - fingerStartTime;
                            float gestureDist = (touch.position - fingerStartPos).magnitude;

                            // A swipe needs the candidate flag, under 0.5 s since touch-down and
                            // more than 50 pixels of travel; from (100,100) to (180,120) in 0.2 s
                            // is about 82 pixels and counts.
                            if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist)
                            {
                                Vector2 direction = touch.position - fingerStartPos;
                                Vector2 swipeType = Vector2.zero;
                                //Right nebo Left swipes
                                if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
                                {
                                    // The longer axis of travel decides the direction, so the
                                    // example above becomes a right swipe, (1,0).
                                    swipeType = Vector2.right * Mathf.Sign(direction.x);
                                }
                                //Bottom nebo Top swipes
                                else
                                {
                                    swipeType = Vector2.up * Mathf.Sign(direction.y);
                                }

                                // All four directions give the same result: a qualifying swipe
                                // cancels the look request.
                                if (swipeType.x != 0.0f)
                                {
                                    if (swipeType.x > 0.0f)
                                    {
                                        posunuti2 = false;
                                    }
                                    else
                                    {
                                        posunuti2 = false;
                                    }
                                }

                                if (swipeType.y != 0.0f)
                                {
                                    if (swipeType.y > 0.0f)
                                    {
                                        posunuti2 = false;
                                    }
                                    else
                                    {
                                        posunuti2 = false;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }
    }

    public void Posunuti()
    {
        posunuti2 = true;
    }
}
