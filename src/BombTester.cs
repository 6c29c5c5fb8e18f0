/*
 * Runs a tutorial step. A Player-tagged object touching this object while the pickup tester's
 * canvas 7 coroutine is running stops that coroutine and hides canvas 7. It then shows canvas 8
 * for four seconds and sets a flag that Update uses to show canvas 9 for three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using Fusion;
using UnityEngine;

public class BombTester : NetworkBehaviour
{
    public Canvas canvas8;
    public Canvas canvas9;

    private bool canvas9Activated = false;

    public ItemPickUpTester itemPickUpTester;
    
    public Coroutine canvas8Coroutine;
    public Coroutine canvas9Coroutine;

    
    public override void Spawned()
    {
        canvas8.gameObject.SetActive(false);
        canvas9.gameObject.SetActive(false);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // Fires only while the previous step's coroutine is running, and never once the
            // sequence has reached canvas 9.
            if (!canvas9Activated && itemPickUpTester.canvas7Coroutine != null)
            {
                
                itemPickUpTester.StopCoroutine(itemPickUpTester.canvas7Coroutine);
                itemPickUpTester.canvas7Coroutine = null;
                itemPickUpTester.canvas7.gameObject.SetActive(false);
                itemPickUpTester.canvas7Activated = false;
                

                canvas8Coroutine = StartCoroutine(DisplayCanvas8());
            }
            
        }
        
    }

    // Update is called once per frame
    void Update()
    {

        if (canvas9Activated)
        {
            if (canvas8Coroutine != null)
            {                
                canvas8Coroutine = null;
            }

            // canvas9Coroutine is not cleared in this class, so canvas 9 is shown only once.
            if (canvas9Coroutine == null)
            {
                canvas9Coroutine = StartCoroutine(DisplayCanvas9());
            }
            
        }
    }

    IEnumerator DisplayCanvas8()
    {
        canvas8.gameObject.SetActive(true);
        yield return new WaitForSeconds(4f);
        canvas8.gameObject.SetActive(false);
        canvas9Activated = true;
        
    }

    IEnumerator DisplayCanvas9()
    {
        
        canvas9.gameObject.SetActive(true);
        yield return new WaitForSeconds(3f);
        canvas9.gameObject.SetActive(false);
        
    }
}
