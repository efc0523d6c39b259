/*
 * Each frame, pressing Escape builds and shows an MNPopup asking to exit. Only its Yes action
 * quits the application; No and dismissal do nothing.
 */
using UnityEngine;

public class QuitApplication : MonoBehaviour
{

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MNPopup ExitPopup = new MNPopup("Exit", "Do you really want to exit?");

            ExitPopup.AddAction("Yes", delegate () {
                Application.Quit();

            });

            ExitPopup.AddAction("No", delegate () {

            });

            ExitPopup.AddDismissListener(delegate () {

            });

            ExitPopup.Show();

        }
    }

}
