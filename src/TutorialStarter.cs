/*
 * Shows a tutorial intro panel for 4 s whenever a Player-tagged object collides with this object.
 */
using System.Collections;
using System.Collections.Generic;
using Fusion;
using TMPro;
using UnityEngine;

public class TutorialStarter : NetworkBehaviour
{
    public Canvas canvas0;
    Coroutine canvas0Coroutine;


    public override void Spawned()
    {
        // Hidden at spawn, so the panel appears only after contact.
        canvas0.gameObject.SetActive(false);
    }


    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // A new contact restarts the 4 s, so an earlier coroutine cannot hide the panel early.
            if (canvas0Coroutine != null) StopCoroutine(canvas0Coroutine);
            canvas0Coroutine = StartCoroutine(DisplayCanvas0());

        }
    }

    private IEnumerator DisplayCanvas0()
    {
        canvas0.gameObject.SetActive(true);
        yield return new WaitForSeconds(4f);
        canvas0.gameObject.SetActive(false);


    }
}
