/*
 * Each frame, W opens the assigned ManagementModal, or closes it if already open, and S closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Modals;

public class _ModalTest : MonoBehaviour
{
    public ManagementModal ManagementModal;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.W))
            ManagementModal.OpenModal();
        else if (Input.GetKeyDown(KeyCode.S))
            ManagementModal.CloseModal();
    }
}
