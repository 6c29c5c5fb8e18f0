/*
 * Breaks up an ice field in three waves on the state authority. At spawn it collects the Rigidbody
 * of each direct child of the three ice groups, and Render counts elapsed time. At 30, 60 and 90
 * seconds it starts one coroutine per group, which releases that group's pieces to physics one at
 * a time in random order.
 */
using Fusion;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcebergScript : NetworkBehaviour
{
    [SerializeField] GameObject firstice,secondice,thirdice;

    List<Rigidbody> firstIceRbs = new List<Rigidbody>();
    List<Rigidbody> secondIceRbs = new List<Rigidbody>();
    List<Rigidbody> thirdIceRbs = new List<Rigidbody>();

    Coroutine firstIceCoroutine;
    Coroutine secondIceCoroutine;
    Coroutine thirdIceCoroutine;

    /// <summary>
    /// Seconds since spawn, summed from Render's frame times and only advanced on the state
    /// authority.
    /// </summary>
    float timer = 0;

    public override void Spawned()
    {
        if(HasStateAuthority)
        {
            SetIceberg();
        }
    }

    public override void Render()
    {
        if (HasStateAuthority)
        {
            timer += Time.deltaTime;

            Debug.Log("IcebergScript : " + timer);
            if (timer >= 30)
            {
                // The null check starts each group's coroutine once, although the time condition
                // stays true on every later frame.
                if(firstIceCoroutine == null)
                {
                    firstIceCoroutine = StartCoroutine(ToggleKinematicRandom(firstIceRbs));
                }
            }

            if (timer >= 60)
            {
                if (secondIceCoroutine == null)
                {
                    secondIceCoroutine = StartCoroutine(ToggleKinematicRandom(secondIceRbs));
                }
            }

            if (timer >= 90)
            {
                if (thirdIceCoroutine == null)
                {
                    thirdIceCoroutine = StartCoroutine(ToggleKinematicRandom(thirdIceRbs));
                }
            }
        }
    }

    private void SetIceberg()
    {
        // firstice 하위 오브젝트 순회
        for (int i = 0; i < firstice.transform.childCount; i++)
        {
            firstIceRbs.Add(firstice.transform.GetChild(i).gameObject.GetComponent<Rigidbody>());
        }

        // secondice 하위 오브젝트 순회
        for (int i = 0; i < secondice.transform.childCount; i++)
        {
            secondIceRbs.Add(secondice.transform.GetChild(i).gameObject.GetComponent<Rigidbody>());
        }

        // thirdice 하위 오브젝트 순회
        for (int i = 0; i < thirdice.transform.childCount; i++)
        {
            thirdIceRbs.Add(thirdice.transform.GetChild(i).gameObject.GetComponent<Rigidbody>());
        }
    }

    /// <summary>
    /// Setting isKinematic to false hands a piece to physics; removing it keeps Random.Range(0,
    /// Count) within the remaining pieces, and the loop ends when none are left.
    /// </summary>
    IEnumerator ToggleKinematicRandom(List<Rigidbody> iceRbs)
    {
        while (iceRbs.Count > 0)
        {
            // 무작위 인덱스 선택
            int randomIndex = Random.Range(0, iceRbs.Count);

            // 선택한 얼음 덩어리의 Rigidbody를 isKinematic = false로 설정
            iceRbs[randomIndex].isKinematic = false;
            Debug.Log("IcebergScript : " + iceRbs[randomIndex].name + " rigidbody isKinematic is false");

            // 선택된 얼음 덩어리를 리스트에서 제거
            iceRbs.RemoveAt(randomIndex);

            // 다음 얼음 덩어리 처리를 위해 10~20초 대기
            yield return new WaitForSeconds(Random.Range(10, 21));
        }
    }
}
