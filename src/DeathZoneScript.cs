/*
 * Checks the hierarchy root of anything entering this trigger; a root tagged Player gets
 * PlayerDeath called on its PlayerAvatarScript, so any limb collider counts.
 */
using UnityEngine;

public class DeathZoneScript : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("DeathZoneScript OnTriggerEnter");
        if (other.gameObject.transform.root.CompareTag("Player"))
        {
            Debug.Log("DeathZoneScript OnTriggerEnter PlayerDeath");

            other.gameObject.transform.root.GetComponent<PlayerAvatarScript>().PlayerDeath();
        }
    }
}
