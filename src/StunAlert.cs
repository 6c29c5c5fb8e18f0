/*
 * Shows a stun alert panel for 4 s each time the player it has latched onto enters ragdoll mode.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Fusion;
using Unity.VisualScripting;

public class StunAlert : NetworkBehaviour
{
    public Canvas canvas4;
    /// <summary>
    /// Set from the first Player-tagged object that collides with this object, and never cleared
    /// afterwards.
    /// </summary>
    private PlayerAvatarScript playerAvatarScript;
    private GameObject playerAvatar;

    private bool canvas4Displayed = false;

    public override void Spawned()
    {
        // Until a player has collided, Update does nothing and the panel stays hidden.
        canvas4.gameObject.SetActive(false);
    }

    void Update()
    {
        if (playerAvatarScript != null)
        {
            if (playerAvatarScript.RagdollMode)
            {
                // The flag allows one alert per ragdoll spell and is cleared when ragdoll mode
                // ends, so the next spell shows the panel again.
                if (!canvas4Displayed)
                {
                    StartCoroutine(DisplayCanvas4());
                    canvas4Displayed = true;
                }
            }

            if (!playerAvatarScript.RagdollMode)
            {
                if (canvas4Displayed)
                {
                    canvas4Displayed = false;
                }
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            if (playerAvatar == null)
            {
                playerAvatar = collision.gameObject;
                if (playerAvatarScript == null)
                {
                    playerAvatarScript = playerAvatar.GetComponent<PlayerAvatarScript>();
                }
            }
        }
    }

    private IEnumerator DisplayCanvas4()
    {
        canvas4.gameObject.SetActive(true);
        yield return new WaitForSeconds(4f);
        canvas4.gameObject.SetActive(false);


    }
}
