/*
 * Calls the launcher's ActivateLauncher once when a Hand-tagged collider hits this button while
 * the left mouse button is held. Releasing the mouse button arms it again.
 */
using UnityEngine;

public class ButtonScript : MonoBehaviour
{
    private bool isPushed;

    private bool buttonClicked;
    public GameObject launcher;
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Hand") && buttonClicked && !isPushed)
        {
            launcher.GetComponent<LauncherScript>().ActivateLauncher();
            isPushed = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            buttonClicked = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            buttonClicked = false;
            isPushed = false;
        }
    }
}
