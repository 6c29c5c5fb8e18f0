using System.Collections;
using System.Collections.Generic;
using Fusion;
using UnityEngine;

public class JasonBehaviour : NetworkBehaviour
{
    public Canvas canvas6;
    public Canvas canvas7;

    public PlayerAvatarScript playerAvatarScript;

    public GameObject pistol1;
    public GameObject pistol2;

    private bool canvas6Displayed = false;
    private bool canvas7Displayed = false;

    // Start is called before the first frame update
    void Start()
    {
        canvas6.gameObject.SetActive(false); // Initially hide the UI
    }

    // Update is called once per frame
    void Update()
    {
        if (playerAvatarScript != null)
        {
            // The first ragdoll frame starts canvas6; the next frame starts canvas7, so the two
            // overlap. Each runs only once.
            if (playerAvatarScript.RagdollMode && !canvas6Displayed)
            {
                StartCoroutine(DisplayCanvas6());
                canvas6Displayed = true;
            }
            if (playerAvatarScript.RagdollMode && canvas6Displayed && !canvas7Displayed)
            {
                StartCoroutine(DisplayCanvas7());
                canvas7Displayed = true;
            }
        }
    }

    IEnumerator DisplayCanvas6()
    {
        canvas6.gameObject.SetActive(true); // Show UI
        yield return new WaitForSeconds(4);   // Wait 4 seconds
        canvas6.gameObject.SetActive(false);  // Hide UI

        // The pistols appear only after the 4 second canvas6 prompt ends.
        pistol1.SetActive(true);
        pistol2.SetActive(true);
    }

    IEnumerator DisplayCanvas7()
    {
        canvas7.gameObject.SetActive(true); // Show UI
        yield return new WaitForSeconds(4);   // Wait 4 seconds
        canvas7.gameObject.SetActive(false);  // Hide UI
    }
}
