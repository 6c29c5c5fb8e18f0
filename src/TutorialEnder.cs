/*
 * Ends the tutorial when a player touches this object: it cancels and hides BombTester's two timed
 * panels, shows a closing panel for 3 s, then ends the game session.
 */
using System.Collections;
using System.Collections.Generic;
using Fusion;
using TMPro;
using UnityEngine;

public class TutorialEnder : NetworkBehaviour
{
    public Canvas canvas10;
    private Coroutine canvas10Coroutine;
    public BombTester bombTester;


    public override void Spawned()
    {
        canvas10.gameObject.SetActive(false);
    }


    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            if (bombTester.canvas8Coroutine != null)
            {
                // The coroutine is stopped on BombTester, which started it, and the panel hidden.
                bombTester.StopCoroutine(bombTester.canvas8Coroutine);
                bombTester.canvas8Coroutine = null;
                bombTester.canvas8.gameObject.SetActive(false);

            }

            if (bombTester.canvas9Coroutine != null)
            {
                bombTester.StopCoroutine(bombTester.canvas9Coroutine);
                bombTester.canvas9Coroutine = null;
                bombTester.canvas9.gameObject.SetActive(false);

            }

            // canvas10Coroutine is never reset, so only the first player contact starts the
            // closing sequence; later contacts still hide the BombTester panels.
            if (canvas10Coroutine == null)
            {
                canvas10Coroutine = StartCoroutine(Displaycanvas10());
            }
        }
    }

    private IEnumerator Displaycanvas10()
    {
        canvas10.gameObject.SetActive(true);
        yield return new WaitForSeconds(3f);
        canvas10.gameObject.SetActive(false);
        // Runs after the 3 s wait, so the closing panel is hidden before the session ends.
        GameManager.Instance.EndGameSession();
    }
}
