/*
 * Shows the jump tutorial prompts. When a Player touches this object, MoveTester's canvas1 is
 * stopped and hidden and canvas2 shows for four seconds. DisplayCanvas2 then sets
 * canvas3Activated, and Update shows canvas3 for four seconds. HoldTester can stop
 * canvas3Coroutine and reset canvas3Activated to cut canvas3 short.
 */
using System.Collections;
using System.Collections.Generic;
using Fusion;
using UnityEngine;

public class JumpTester : NetworkBehaviour
{
    public Canvas canvas1; 
    public Canvas canvas2; 
    public Canvas canvas3;

    public bool canvas3Activated = false;

    public MoveTester moveTester;

    public Coroutine canvas2Coroutine = null;
    public Coroutine canvas3Coroutine = null;

    public override void Spawned()
    {
        // 초기 상태: Canvas2와 Canvas3는 비활성화
        canvas2.gameObject.SetActive(false);
        canvas3.gameObject.SetActive(false);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // 이미 Canvas3가 활성화된 후에는 실행하지 않음
            if (!canvas3Activated)
            {
                if (moveTester.canvas1Coroutine != null)
                {
                    // MoveTester의 Canvas1 실행 중단
                    moveTester.StopCoroutine(moveTester.canvas1Coroutine);
                    moveTester.canvas1Coroutine = null;
                    moveTester.canvas1.gameObject.SetActive(false); // Canvas1 비활성화
                }

                // A running canvas2 coroutine is not restarted; its handle is only cleared in
                // Update when canvas3 starts.
                if (canvas2Coroutine == null)
                {
                    canvas2Coroutine = StartCoroutine(DisplayCanvas2());
                }
            }
        }
    }

    private void Update()
    {
        if (canvas3Activated)
        {
            // canvas3Coroutine stays set after DisplayCanvas3 ends, so canvas3 plays once unless
            // HoldTester clears the handle.
            if (canvas3Coroutine == null)
            {
                canvas2Coroutine = null;

                canvas3Coroutine = StartCoroutine(DisplayCanvas3());
            }
        }
    }

    IEnumerator DisplayCanvas2()
    {
        canvas2.gameObject.SetActive(true); // Canvas2 활성화
        yield return new WaitForSeconds(4); // 4초 대기
        canvas2.gameObject.SetActive(false); // Canvas2 비활성화

        // Canvas2가 끝나면 Canvas3 실행
        canvas3Activated = true;
    }

    IEnumerator DisplayCanvas3()
    {
        canvas3.gameObject.SetActive(true); // Canvas3 활성화
        yield return new WaitForSeconds(4); // 4초 대기
        canvas3.gameObject.SetActive(false); // Canvas3 비활성화

        canvas3Activated = false;
    }
}
