using System.Collections;
using System.Collections.Generic;
using Fusion;
using UnityEngine;

/// <summary>
/// Tutorial step that shows canvas5 for 4 seconds on the first touch of a Pickable object.
/// </summary>
public class HoldTester : NetworkBehaviour
{
    public Canvas canvas3;
    public Canvas canvas5;
    private bool canvas3Disabled = false;

    // JumpTester 참조 가져오기
    public JumpTester jumpTester;

    public Coroutine canvas5Coroutine = null;

    public override void Spawned()
    {
        // 초기 상태: Canvas5는 비활성화
        canvas5.gameObject.SetActive(false);
    }

    private void Update()
    {
        // canvas3Disabled가 true일 때 Canvas3를 계속 비활성화 상태로 유지
        if (canvas3Disabled)
        {
            canvas3.gameObject.SetActive(false);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Pickable")) // Pickable 오브젝트와 충돌했는지 확인
        {
            // Stops the jump prompt early and clears its flag so the jump step does not show
            // canvas3 again.
            if (jumpTester.canvas3Coroutine != null)
            {
                // JumpTester의 Canvas3 실행 중단
                jumpTester.StopCoroutine(jumpTester.canvas3Coroutine);
                jumpTester.canvas3Coroutine = null;
                jumpTester.canvas3.gameObject.SetActive(false); // Canvas3 비활성화

                jumpTester.canvas3Activated = false;
            }

            // 이미 Canvas5가 표시 중이면 새로 실행을 스킵
            if (canvas5Coroutine == null)
            {
                // The handle is never cleared when the coroutine ends, so canvas5 shows only once.
                canvas5Coroutine = StartCoroutine(DisplayCanvas5());
            }
        }
    }

    IEnumerator DisplayCanvas5()
    {
        canvas5.gameObject.SetActive(true); // Canvas5 활성화
        yield return new WaitForSeconds(4); // 4초 대기
        canvas5.gameObject.SetActive(false); // Canvas5 비활성화
    }
}
