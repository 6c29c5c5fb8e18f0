/*
 * Drives an arm's rigidbody with torque toward an aim direction, but only on the state authority
 * and only while that arm's hand holds an item. Each network tick it first marks the CopyMotion as
 * copying. If the matching item flag on the avatar is set, it then takes a unit direction from the
 * avatar's aim point or camera rotation, applies a clamped torque toward it, and clears the
 * copying flag so aiming replaces copied motion for that tick.
 */
using System;
using Fusion;
using UnityEngine;

public class ArmAimController : NetworkBehaviour
{

    public PlayerAvatarScript playerAvatarScript;

    public CopyMotion copyMotion;

    /// <summary>
    /// Chooses which avatar item flag allows aiming and which end of the arm's up axis is pointed:
    /// +up for the right arm, -up for the left.
    /// </summary>
    public bool isRightArm;

    
    private Vector3 direction;
    public float angle;

    private Quaternion deltaRotation;
    
    /// <summary>
    /// Divides the angle error, so smaller values give more torque; at 0.001 a 10 degree error
    /// (0.1745 rad) gives a torque of 174.5.
    /// </summary>
    public float damping = 0.001f; // PID제어 계수로 설정
    public float maxTorque = 4000f;

    private Rigidbody _armRigidbody;
    
    public override void Spawned()
    {
        _armRigidbody = GetComponent<Rigidbody>();

    }

    public override void FixedUpdateNetwork()
    {
        if (HasStateAuthority)
        {
            if (copyMotion != null)
            {
                // Set to true every tick so copying is the default; it is cleared below only on
                // ticks when the arm aims.
                copyMotion.isCopying = true;
                
                // 팔에 들고 있는 아이템 없는 상태에서 끌어당기는 버그 수정을 위해 아래 코드 추가
                if (playerAvatarScript != null)
                {
                    if (isRightArm && playerAvatarScript.rightItemAttached || 
                        !isRightArm && playerAvatarScript.leftItemAttached)
                    {
                        GetAimDirection();
                        SetArmRotation();
                        copyMotion.isCopying = false;
                    }
                }
            }
        }
    }

    private void GetAimDirection()
    {
        if (playerAvatarScript.isAimUpdate)
        {
            // Player의 Aimpoint 내부변수 Vector3 타입
            direction = playerAvatarScript.AimPoint - transform.position;
        }
        else
        {
            direction = playerAvatarScript.CameraRotation * Vector3.forward;
        }
        
        // If the aim point sits exactly at the arm's position, the difference is zero and stays
        // zero after normalizing.
        direction.Normalize();
    }

    private void SetArmRotation()
    {
        if (isRightArm)
        {
            deltaRotation = Quaternion.FromToRotation(transform.up, direction);
        }
        else
        {
            deltaRotation = Quaternion.FromToRotation(-transform.up, direction);
        }

        deltaRotation.ToAngleAxis(out float angle, out Vector3 axis);
        
        // Errors of 1 degree or less apply no torque.
        if (angle > 1.0f)
        {
            Vector3 torqueVector = axis * (angle * Mathf.Deg2Rad / damping);
            
            torqueVector = Vector3.ClampMagnitude(torqueVector, maxTorque);
            // Acceleration mode ignores the rigidbody's mass and inertia.
            _armRigidbody.AddTorque(torqueVector, ForceMode.Acceleration);
        }
        
    }
}
