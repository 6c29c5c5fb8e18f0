/*
 * A pooled projectile. A pool owner hands it the pool through SetManagedPool, and Shoot moves it
 * to a pose, clears its motion and applies one impulse. It returns itself to the pool on its first
 * collision seen by the server or after seven seconds, whichever comes first.
 */
using System.Collections;
using System.Collections.Generic;
using Fusion.Addons.Physics;
using UnityEngine;
using UnityEngine.Pool;
using Fusion;
using UnityEngine.Serialization;
using Quaternion = System.Numerics.Quaternion;
using Vector3 = UnityEngine.Vector3;

public class Bullet : NetworkBehaviour
{
    private Rigidbody _rigidbody;
    private NetworkRigidbody3D _networkRigidbody;
    private IObjectPool<Bullet> _ManagedPool;
    private Coroutine _destroyBulletCoroutine;
    

    public override void Spawned()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _networkRigidbody = GetComponent<NetworkRigidbody3D>();
    }

    public void SetManagedPool(IObjectPool<Bullet> pool)
    {
        _ManagedPool = pool;
    }
    
    private float power = 35f;
    public void Shoot(Vector3 dir, Vector3 pos, UnityEngine.Quaternion rot)
    {
        transform.position = pos;
        transform.rotation = rot;
        // Teleporting the network rigidbody along with the transform places it at the new pose.
        // Zeroing both velocities clears motion left over from an earlier use from the pool.
        _networkRigidbody.Teleport(pos, rot);
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.angularVelocity = Vector3.zero;
        // An impulse of dir times 35: a unit dir gives 35 units of momentum, so the launch speed
        // depends on the rigidbody's mass.
        _rigidbody.AddForce(dir * power, ForceMode.Impulse);

        _destroyBulletCoroutine = StartCoroutine(DestroyBulletAfterTime(7));
    }

    IEnumerator DestroyBulletAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        
        DestroyBullet();
    }

    public void DestroyBullet()
    {
        // A bullet that is already inactive is not released again.
        if (gameObject.activeSelf)
        {
            _ManagedPool.Release(this);
            
            // Stopping the timer after an early release keeps it from releasing the bullet a
            // second time later.
            if(_destroyBulletCoroutine != null)
            {
                StopCoroutine(_destroyBulletCoroutine);
            }
        }
                
    }

    [Rpc(RpcSources.StateAuthority, RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (Runner.IsServer)
        {
            DestroyBullet();
        }
    }
}
