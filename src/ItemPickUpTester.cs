/*
 * Shows the last tutorial prompts. A Player collision stops and hides HoldTester's canvas5 and
 * shows canvas6 for four seconds, then sets canvas7Activated so Update shows canvas7 for four
 * seconds. The canvas7Activated check in the collision handler keeps canvas6 from starting while
 * canvas7 is pending or shown.
 */
using System.Collections;
using System.Collections.Generic;
using Fusion;
using UnityEngine;

public class ItemPickUpTester : NetworkBehaviour
{
    public Canvas canvas6;
    public Canvas canvas7;

    public bool canvas7Activated = false;

    public HoldTester holdTester;

    public Coroutine canvas6Coroutine = null;
    public Coroutine canvas7Coroutine = null;

    public override void Spawned()
    {
        canvas6.gameObject.SetActive(false);
        canvas7.gameObject.SetActive(false);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player") && !canvas7Activated)
        {
            if (holdTester.canvas5Coroutine != null)
            {
                // HoldTester의 Canvas5 실행 중단
                holdTester.StopCoroutine(holdTester.canvas5Coroutine);
                holdTester.canvas5Coroutine = null;
                holdTester.canvas5.gameObject.SetActive(false); // Canvas5 비활성화
            }

            // Only one canvas6 coroutine runs at a time; collisions while it is showing do
            // nothing.
            if (canvas6Coroutine == null)
            {
                canvas6Coroutine = StartCoroutine(Displaycanvas6());
            }
        }
    }

    private void Update()
    {
        if (canvas7Activated)
        {
            if(canvas6Coroutine != null)
            {
                // Clearing the handle lets a later Player collision show canvas6 again once
                // canvas7Activated is false.
                canvas6Coroutine = null;
            }
            canvas7Coroutine = StartCoroutine(Displaycanvas7());
        }
    }

    IEnumerator Displaycanvas6()
    {
        canvas6.gameObject.SetActive(true); // Canvas6 활성화
        yield return new WaitForSeconds(4); // 4초 대기
        canvas6.gameObject.SetActive(false); // Canvas6 비활성화

        canvas7Activated = true;
    }

    IEnumerator Displaycanvas7()
    {
        canvas7.gameObject.SetActive(true); // Canvas7 활성화
        yield return new WaitForSeconds(4); // 4초 대기
        canvas7.gameObject.SetActive(false); // Canvas7 비활성화

        canvas7Activated = false;
    }
}
