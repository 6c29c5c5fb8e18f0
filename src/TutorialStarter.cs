using System.Collections;
using System.Collections.Generic;
using Fusion;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the opening hint for 4 s on each player contact.
/// </summary>
public class TutorialStarter : NetworkBehaviour
{
    public Canvas canvas0;


    public override void Spawned()
    {
        canvas0.gameObject.SetActive(false);
    }


    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // There is no guard, so repeated contacts start overlapping coroutines, and an earlier
            // one can hide the panel early.
            StartCoroutine(DisplayCanvas0());

        }
    }

    private IEnumerator DisplayCanvas0()
    {
        canvas0.gameObject.SetActive(true);
        yield return new WaitForSeconds(4f);
        canvas0.gameObject.SetActive(false);


    }
}
