using UnityEngine;

/// <summary>
/// This script pushes all rigidbodies that the character touches.
/// </summary>
public class BasicRigidBodyPush : MonoBehaviour
{
    /// <summary>
    /// While this is false, nothing is pushed.
    /// </summary>
    public bool canPush;
    [Range(0.5f, 5f)] public float strength = 1.1f;
    public LayerMask pushLayers;

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (canPush) PushRigidBodies(hit);
    }

    /// <summary>
    /// The push uses VelocityChange, so every body gets the same speed change whatever its mass.
    /// </summary>
    private void PushRigidBodies(ControllerColliderHit hit)
    {
        // https://docs.unity3d.com/ScriptReference/CharacterController.OnControllerColliderHit.html

        // make sure we hit a non kinematic rigidbody
        Rigidbody body = hit.collider.attachedRigidbody;
        if (body == null || body.isKinematic) return;

        // make sure we only push desired layer(s)
        var bodyLayerMask = 1 << body.gameObject.layer;
        // Layer 8 gives mask 256. A body is pushed only if its layer bit is set in pushLayers.
        if ((bodyLayerMask & pushLayers.value) == 0) return;

        // We dont want to push objects below us
        if (hit.moveDirection.y < -0.3f) return;

        // Calculate push direction from move direction,
        // we only push objects to the sides never up and down
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0f, hit.moveDirection.z);

        // Apply the push
        body.AddForce(pushDir * strength, ForceMode.VelocityChange);
    }
}
