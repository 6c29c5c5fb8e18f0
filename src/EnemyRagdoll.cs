/*
 * Stops a ragdoll's colliders on this object and its children from hitting each other by ignoring
 * every pair at Start. When a trigger meets an object tagged Ground or Wall, it adds 10 to the
 * ragdoll Rigidbody's upward velocity.
 */
using UnityEngine;
using Fusion;

public class EnemyRagdoll : NetworkBehaviour
{
    public Rigidbody _ragdollRb;
    // Start is called before the first frame update
    void Start()
    {
        Collider[] colliders = GetComponentsInChildren<Collider>();

        foreach (Collider collider1 in colliders)
        {
            foreach (Collider collider2 in colliders)
            {
                if (collider1 != collider2)
                {
                    Physics.IgnoreCollision(collider1, collider2, true);
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("#############OnTriggerEnter");

        if (other.gameObject.CompareTag("Ground") || other.gameObject.CompareTag("Wall"))
        {
            _ragdollRb.velocity = new Vector3(_ragdollRb.velocity.x, _ragdollRb.velocity.y + 10, _ragdollRb.velocity.z);
        }
    }
}
