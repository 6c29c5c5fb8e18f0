/*
 * Shows the first tutorial prompt, canvas1, for four seconds when a Player touches this object.
 * The coroutine handle is never cleared here, so canvas1 shows once unless JumpTester stops it and
 * resets the handle.
 */
using System.Collections;
using System.Collections.Generic;
using Fusion;
using UnityEngine;

public class MoveTester : NetworkBehaviour
{
    public Canvas canvas1;

    public Coroutine canvas1Coroutine = null;

    public override void Spawned()
    {
        // 초기 상태: Canvas1은 비활성화
        canvas1.gameObject.SetActive(false);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            if (canvas1Coroutine == null)
            {
                canvas1Coroutine = StartCoroutine(DisplayCanvas1());
            }
        }
    }

    IEnumerator DisplayCanvas1()
    {
        canvas1.gameObject.SetActive(true); // Canvas1 활성화
        yield return new WaitForSeconds(4); // 4초 대기
        canvas1.gameObject.SetActive(false); // Canvas1 비활성화
    }
}
