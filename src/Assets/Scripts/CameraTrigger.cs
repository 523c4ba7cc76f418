/*
 * Turns a virtual camera object on while a collider tagged "Player" is inside this trigger, and
 * off when it leaves. On the first Update the camera is switched off unless FirstCameraOverride is
 * set.
 */
using UnityEngine;

public class CameraTrigger : MonoBehaviour
{
    [SerializeField] private GameObject virtualCamera;
    [SerializeField] private bool FirstCameraOverride;
    private bool firstFrameUpdateLoop = true;

    // Update is called once per frame
    void Update()
    {
        if (firstFrameUpdateLoop) {
            if(!FirstCameraOverride){
                DisableVirtualCamera();
            }
        }
        // Cleared after the first frame, so the start-up disable runs only once.
        firstFrameUpdateLoop = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player")) {
            EnableVirtualCamera();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player")) {
            DisableVirtualCamera();
        }
    }
    public void EnableVirtualCamera()
    {
        virtualCamera.SetActive(true);
    }

    public void DisableVirtualCamera()
    {
        virtualCamera.SetActive(false);
    }
}
