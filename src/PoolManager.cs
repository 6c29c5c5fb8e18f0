/*
 * Keeps one scene-wide pool of networked bullets; the server spawns them in advance, and getting
 * or releasing a bullet switches it on or off on all clients by RPC.
 */
using Fusion;
using UnityEngine;
using UnityEngine.Pool;
public class PoolManager : NetworkBehaviour
{
    //一些模型可能会被重复生成，用对象池
    private static PoolManager instance;
    public static PoolManager Instance
    {
        get
        {
            return instance;
        }
    }

    public override void Spawned()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A second manager removes its own object and skips pool setup, so Instance keeps
            // pointing at the first one.
            Destroy(gameObject);
            return;
        }

        // Collection check is on, and capacity starts at 10; at most 30 released bullets are kept,
        // and any extra ones go to OnDestroyBullet and are despawned.
        _pool = new ObjectPool<Bullet>(CreateBullet, OnGetBullet, OnReleaseBullet, OnDestroyBullet, true, 10, 30);

        // Prewarm pool
        if (Runner.IsServer)
        {
            // Creating 30 bullets and releasing them fills the pool to its maximum size.
            for (int i = 0; i < 30; i++)
            {
                var bullet = CreateBullet();
                _pool.Release(bullet);
            }
        }
    }

    [SerializeField]
    private NetworkPrefabRef _bulletPrefab;
    public IObjectPool<Bullet> _pool;

    private Bullet CreateBullet()
    {
        Bullet bullet=Runner.Spawn(_bulletPrefab).GetComponent<Bullet>();
        bullet.transform.SetParent(transform);
        bullet.SetManagedPool(_pool);
        return bullet;
    }

    void OnGetBullet(Bullet bullet)
    {
        if (Runner.IsServer)
        {
            bullet.RPC_SetActive(true);
        }
    }

    void OnReleaseBullet(Bullet bullet)
    {
        if (Runner.IsServer)
        {
            bullet.RPC_SetActive(false);
        }
    }

    void OnDestroyBullet(Bullet bullet)
    {
        Runner.Despawn(bullet.GetComponent<NetworkObject>());
    }
}
