/*
 * Drives a physics joint to follow a target Transform on each network tick. For most parts it sets
 * the ConfigurableJoint's target rotation from the target's local rotation, which Mirror inverts
 * and Elbow premultiplies with a fixed offset. Arm parts instead get torque toward the target's
 * world rotation. Clients also send the computed rotation by RPC so the state authority sets the
 * same joint target.
 */
using UnityEngine;
using Fusion;

public class CopyMotion : NetworkBehaviour
{
    public Transform target;
    public bool mirror;
    public bool Elbow;
    public bool Arm;

    /// <summary>
    /// Elbow offset of (-90, 0, 90) degrees, premultiplied onto the copied rotation.
    /// </summary>
    private float x = -90;
    private float y;
    private float z = 90;

    private ConfigurableJoint cj;
    private Quaternion rotation;
    public bool isCopying = true;

    public float damping = 0.1f;
    public float maxTorque = 1000f;

    public override void Spawned()
    {
        cj = GetComponent<ConfigurableJoint>();
        _rb = GetComponent<Rigidbody>();
    }

    public override void FixedUpdateNetwork()
    {
        if (isCopying)
        {
            // Arm parts are steered only by torque; returning here leaves cj.targetRotation
            // unchanged.
            if (Arm)
            {
                Debug.Log("Applying Torque");

                ApplyTorqueTowardsTarget();
                return;
            }

            if (!mirror)
            {
                if (Elbow)
                {
                    rotation = target.localRotation;
                    Quaternion offset = Quaternion.Euler(x, y, z);
                    rotation = offset * rotation;
                }
                else
                {
                    rotation = target.localRotation;
                }
            }
            else if (Elbow)
            {
                rotation = Quaternion.Inverse(target.localRotation);
                Quaternion offset = Quaternion.Euler(x, y, z);
                rotation = offset * rotation;
            }
            else
            {
                rotation = Quaternion.Inverse(target.localRotation);
            }

            cj.targetRotation = rotation;

            if (Runner.IsClient)
                RPC_CopyMotion(rotation);
        }
    }

    Rigidbody _rb;

    private void ApplyTorqueTowardsTarget()
    {
        Quaternion currentRotation = transform.rotation;

        Quaternion targetRotation = target.rotation;

        Quaternion deltaRotation = targetRotation * Quaternion.Inverse(currentRotation);

        // Convert the Quaternion to torque (angular force)
        deltaRotation.ToAngleAxis(out float angle, out Vector3 axis);
        // Angles past 180 degrees are taken the short way round, as a negative angle.
        if (angle > 180f) angle -= 360f;

        if (Mathf.Abs(angle) > 0.1f) // Small threshold to avoid unnecessary adjustments
        {
            // Degrees become radians divided by damping, so a smaller damping pulls harder: 30
            // degrees with damping 0.1 gives about 5.24 along the axis, before the clamp to
            // maxTorque.
            Vector3 torque = axis * (angle * Mathf.Deg2Rad / damping); // Damping for smooth motion

            torque = Vector3.ClampMagnitude(torque, maxTorque);

            Debug.Log("Applying Torque" + torque);

            // Apply torque to the Rigidbody
            _rb.AddTorque(torque, ForceMode.Acceleration);
        }
    }

    /// <summary>
    /// Runs on the state authority when sent by the input authority, so the authoritative joint
    /// gets the client's rotation.
    /// </summary>
    [Rpc(sources: RpcSources.InputAuthority, targets: RpcTargets.StateAuthority, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_CopyMotion(Quaternion rotation)
    {
        cj.targetRotation = rotation;
    }

    public void SetCopyMotion(bool isCopying)
    {
        this.isCopying = isCopying;
    }
}
