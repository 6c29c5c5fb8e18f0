/*
 * Freezes this object's rigidbody in place, or launches it straight up with a 10000 impulse;
 * neither method does anything if there is no Rigidbody.
 */
using UnityEngine;

public class ChildColliderScript : MonoBehaviour
{
    private float launchForce = 10000f;
    public void FreezeAll()
    {
        
        Rigidbody cubeRigidbody = GetComponent<Rigidbody>();

        if (cubeRigidbody != null)
        {
            // 움직임과 회전을 정지
            cubeRigidbody.velocity = Vector3.zero;
            cubeRigidbody.angularVelocity = Vector3.zero;

            // 모든 축에 대해 물리 엔진 적용 제거
            cubeRigidbody.constraints = RigidbodyConstraints.FreezeAll;
        }
    }

    public void ShootedByLauncher()
    {
        Rigidbody cubeRigidbody = GetComponent<Rigidbody>();

        if (cubeRigidbody != null)
        {
            // In Impulse mode, 10000 units of momentum change the speed by 10000 divided by the
            // mass.
            cubeRigidbody.AddForce(Vector3.up * launchForce, ForceMode.Impulse);
        }
    }
}
