/*
 * An enemy that remembers where it was placed and goes back there when it has no target. Each
 * frame it updates the ragdoll if one is used and runs the view check. It then either attacks and
 * chases or walks home.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ThrowBuild
{
    public class EnemyA : Enemy
    {
        public Vector3 initialPosition;
        public Quaternion initialRotation;

        private void Start()
        {
            initialPosition = transform.position;
            initialRotation = transform.rotation;
        }
        private void Update()
        {
            if (isRagdoll)
            {
                RagdollUpdate();
            }

            FieldOfViewCheck();

            if (chaseTarget != null)
            {
                // When the target is in attack range and visible, the enemy shoots. It keeps
                // chasing unless it is already within stopAndAttackRange, so it fires while
                // closing in.
                if (isTargetInAttackRange() && canSeePlayer)
                {
                    AttackPlayer();

                    if (!isTargetInStopAndAttackRange())
                        ChasePlayer();
                }
                else
                {
                    ChasePlayer();
                }
            }
            else
            {
                GoToInitialTransform();
            }
        }

        void GoToInitialTransform()
        {
            agent.SetDestination(initialPosition);

            // 恢复角度
            if (Vector3.Distance(transform.position, initialPosition) <= 1f)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, initialRotation, Time.deltaTime * 2f);
            }
        }
    }
}
