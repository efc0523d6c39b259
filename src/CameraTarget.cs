/*
 * Once UserClickedButton is called, moves Cam toward target by speed units per second each frame
 * until the two positions are equal.
 */
using UnityEngine;

public class CameraTarget : MonoBehaviour
{
    public Transform target;           // Cíl - vstup - Transform
    public float speed = 0;
    public Camera Cam;

    bool posunuti2 = false;

    public CameraTarget()
    {
    }

    void Update()
    {
        if (posunuti2)
        {
            UserClickedButton();
            // MoveTowards lands exactly on the target, so this equality ends the movement.
            posunuti2 = Cam.transform.position != target.position;
        }
    }

    public void UserClickedButton()
    {
        posunuti2 = true;

        if (posunuti2)
        {
            float   moveDelta = speed * Time.deltaTime;
            Cam.transform.position = Vector3.MoveTowards(Cam.transform.position, target.position, moveDelta); //Move Towards, postupné pohybování mezi pozicemi
        }
    }
}
