/*
 * Shared AI helpers for networked enemies; subclasses call them from their own Update to sense,
 * chase, patrol, shoot and, when ragdolled, pull a physics body after the agent. FieldOfViewCheck
 * sets canSeePlayer and may choose a chaseTarget. ChasePlayer then steers to lastKnownPosition
 * and, once sight is lost and that point is reached, starts a timer that clears the target. The
 * walkPoint and walkPointSet pair is shared with subclass patrol code, and alreadyAttacked gates
 * AttackPlayer until an Invoke clears it. Inside this class the target is changed through
 * RPC_SetTarget, which assigns chaseTarget locally.
 */
using System.Collections;
using System.Collections.Generic;
using Fusion;
using UnityEngine;
using UnityEngine.AI;

namespace ThrowBuild
{
    public abstract class Enemy : NetworkBehaviour
    {
        public NavMeshAgent agent;
        public Transform chaseTarget;
        public Vector3 lastKnownPosition;
        public LayerMask whatIsGround, whatIsPlayer;

        public Vector3 walkPoint;
        protected bool walkPointSet;
        public float walkPointRange;

        public float timeBetweenAttacks;
        public Transform attackPoint;
        bool alreadyAttacked;

        public float sightRange, attackRange, stopAndAttackRange, timeToResetChase;
        public bool canSeePlayer;
        public bool isChasingPlayer;
        public bool getLastKnownPosition;
        protected Coroutine resetChaseCoroutine;
        public GameObject projectile;

        public bool isRagdoll;
        public Rigidbody _ragdollRb;

        public float health;
        public float angle;

        /// <summary>
        /// Checks the current target first: if nothing on the ground layers lies on the straight
        /// line to it, the target stays visible at any angle or distance. The sphere scan runs only
        /// when there is no target or that line is blocked. It picks the nearest player inside the
        /// view cone with a clear line.
        /// </summary>
        protected void FieldOfViewCheck()
        {
            bool directTarget = false;
            canSeePlayer = false;

            if(chaseTarget != null)
            {
                Vector3 directionToTarget = (chaseTarget.position - transform.position).normalized;
                float distanceToTarget = Vector3.Distance(transform.position, chaseTarget.position);

                // 看得到玩家
                if (!Physics.Raycast(transform.position, directionToTarget, distanceToTarget, whatIsGround))
                {
                    directTarget = true;
                    canSeePlayer = true;
                }
            }

            if(directTarget == false || chaseTarget == null)
            {
                float closestDistance = Mathf.Infinity;

                // 球型检测器，查看周围是否有玩家
                foreach (Collider player in Physics.OverlapSphere(transform.position, sightRange, whatIsPlayer))
                {
                    Transform playerTransform = player.transform;
                    Vector3 directionToTarget = (playerTransform.position - transform.position).normalized;

                    // Half the angle is used because Vector3.Angle measures from forward to one
                    // side. With angle 90, a player up to 45 degrees off forward passes.
                    if (Vector3.Angle(transform.forward, directionToTarget) < angle / 2)
                    {
                        float distanceToTarget = Vector3.Distance(transform.position, playerTransform.position);

                        if (distanceToTarget <= sightRange && distanceToTarget < closestDistance && !Physics.Raycast(transform.position, directionToTarget, distanceToTarget, whatIsGround))
                        {
                            closestDistance = distanceToTarget;
                            canSeePlayer = true;
                            // This is called for each closer candidate as the loop runs, so the
                            // last call leaves the nearest visible player as the target.
                            RPC_SetTarget(playerTransform);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks a random point when none is pending and walks to it. Once within 1 unit it clears
        /// walkPointSet, so the next call picks another point. If no ground is found under the new
        /// point, SetDestination is skipped and the agent keeps its previous destination.
        /// </summary>
        protected void RandomPatroling()
        {
            if (!walkPointSet) SearchWalkPoint();

            if (walkPointSet) agent.SetDestination(walkPoint);

            Vector3 distanceToWalkPoint = transform.position - walkPoint;

            //Walkpoint reached
            if (distanceToWalkPoint.magnitude < 1f)
                walkPointSet = false;
        }
        private void SearchWalkPoint()
        {
            float randomZ = Random.Range(-walkPointRange, walkPointRange);
            float randomX = Random.Range(-walkPointRange, walkPointRange);

            // Keeps the current height and moves X and Z by up to walkPointRange each. With a
            // range of 10, the point lies in a 20 by 20 square around the enemy.
            walkPoint = new Vector3(transform.position.x + randomX, transform.position.y, transform.position.z + randomZ);

            // The point is accepted only if ground lies within 2 units below it; otherwise a later
            // call tries again.
            if (Physics.Raycast(walkPoint, -transform.up, 2f, whatIsGround))
                walkPointSet = true;
        }

        /// <summary>
        /// While the target is visible, this records its position and cancels any pending reset.
        /// After sight is lost, the enemy keeps heading to lastKnownPosition. Arriving within 1
        /// unit sets getLastKnownPosition, and the next call without sight starts the reset timer.
        /// </summary>
        protected void ChasePlayer()
        {
            if(canSeePlayer)
            {
                lastKnownPosition = chaseTarget.position;

                getLastKnownPosition = false;
                isChasingPlayer = true;

                // 追踪玩家时，如果下个路线变得可视，则重置停止追踪的信息
                if(resetChaseCoroutine != null)
                {
                    Debug.Log("stop reset chase coroutine");
                    StopCoroutine(resetChaseCoroutine);
                    resetChaseCoroutine = null;
                }
            }
            else if(resetChaseCoroutine == null && getLastKnownPosition)
            {
                Debug.Log("start reset chase coroutine");
                resetChaseCoroutine = StartCoroutine(ResetChaseCoroutine());
            }

            // 如果到达玩家消失的点坐标
            if (Vector3.Distance(transform.position, lastKnownPosition) <= 1f && !getLastKnownPosition)
            {
                getLastKnownPosition = true;
            }

            // 敌人没有视野范围，只能知道玩家最后一次出现的位置
            agent.SetDestination(lastKnownPosition);
        }

        /// <summary>
        /// Waits timeToResetChase seconds, then drops the target; ChasePlayer stops this timer if
        /// the target is seen again first.
        /// </summary>
        IEnumerator ResetChaseCoroutine()
        {
            yield return new WaitForSeconds(timeToResetChase);
            ResetChase();
        }

        void ResetChase()
        {
            isChasingPlayer = false;
            RPC_SetTarget(null);
        }

        /// <summary>
        /// Stops the agent by sending it to its own position and turns to face the target. It fires
        /// at most one projectile per timeBetweenAttacks seconds.
        /// </summary>
        protected void AttackPlayer()
        {
                //Make sure enemy still
            agent.SetDestination(transform.position);

            transform.LookAt(chaseTarget);

            if (!alreadyAttacked)
            {
                ///Attack code here
                Rigidbody rb = Instantiate(projectile, attackPoint.position, Quaternion.identity).GetComponent<Rigidbody>();

                // Applies two impulses along the enemy's axes, 32 forward and 3 up, so the shot
                // arcs slightly upward. The projectile prefab must carry a Rigidbody.
                rb.AddForce(transform.forward * 32f, ForceMode.Impulse);
                rb.AddForce(transform.up * 3f, ForceMode.Impulse);
                ///End of attack code

                alreadyAttacked = true;
                // Invoke finds the method by this string, so it must keep matching ResetAttack.
                Invoke("ResetAttack", timeBetweenAttacks);
            }
        }
        private void ResetAttack()
        {
            alreadyAttacked = false;
        }

        /// <summary>
        /// Distance is measured to each player's ragdollPlayer object, not the avatar itself, and
        /// the nearest one becomes the target. With no players found, the target becomes null.
        /// </summary>
        protected void FindClosestPlayer()
        {
            float closestDistance = Mathf.Infinity;
            GameObject closestPlayer = null;

            PlayerAvatarScript[] players = FindObjectsOfType<PlayerAvatarScript>();

            foreach (PlayerAvatarScript player in players)
            {
                float distanceToPlayer = Vector3.Distance(transform.position, player.ragdollPlayer.transform.position);

                if (distanceToPlayer < closestDistance)
                {
                    closestDistance = distanceToPlayer;
                    closestPlayer = player.ragdollPlayer;
                }
            }

            RPC_SetTarget(closestPlayer != null ? closestPlayer.transform : null);
        }

        /// <summary>
        /// Each range check returns false when there is no target and uses straight-line distance,
        /// not path length.
        /// </summary>
        protected bool isTargetInSightRange()
        {
            if(chaseTarget != null && Vector3.Distance(transform.position, chaseTarget.position) <= sightRange) return true;
            else return false;
        }
        protected bool isTargetInAttackRange()
        {
            if(chaseTarget != null && Vector3.Distance(transform.position, chaseTarget.position) <= attackRange) return true;
            else return false;
        }

        protected bool isTargetInStopAndAttackRange()
        {
            if(chaseTarget != null && Vector3.Distance(transform.position, chaseTarget.position) <= stopAndAttackRange) return true;
            else return false;
        }

        /// <summary>
        /// Any hit that brings health to zero or below schedules destruction after 0.5 seconds, and
        /// each later hit in that window schedules it again.
        /// </summary>
        public void TakeDamage(int damage)
        {
            health -= damage;

            if (health <= 0)
            {
                Invoke(nameof(DestroyEnemy), 0.5f);
            }
        }

        private void DestroyEnemy()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Makes the ragdoll body follow the agent's transform. Between 0.2 and 2 units away, the
        /// body is pushed horizontally toward it, with speed capped at agent.speed. Within 0.2
        /// units it is stopped, and at 2 units or more the agent is moved to the body instead.
        /// </summary>
        protected void RagdollUpdate()
        {
            Vector3 rbPosition = transform.position - _ragdollRb.position;

            if (rbPosition.magnitude > 0.2f && rbPosition.magnitude < 2f)
            {
                Vector3 vec = transform.position - _ragdollRb.position;
                vec.y = 0;
                vec.Normalize();
                _ragdollRb.AddForce(vec * 1500, ForceMode.Force);
                if (_ragdollRb.velocity.magnitude > agent.speed) _ragdollRb.velocity = _ragdollRb.velocity.normalized * agent.speed;
            }
            else if(rbPosition.magnitude <= 0.2f)
            {
                _ragdollRb.velocity = Vector3.zero;
            }
            else if(rbPosition.magnitude >= 2f)
            {
                agent.nextPosition = _ragdollRb.position;
            }

            // The body's yaw follows the enemy's, offset by 180 degrees, with pitch and roll held
            // at zero.
            _ragdollRb.MoveRotation(Quaternion.Euler(0f, 180f + gameObject.transform.rotation.eulerAngles.y, 0f));
        }

        #region Network Sync
        /// <summary>
        /// Assigns chaseTarget on this instance only; passing null clears the target.
        /// </summary>
        public void RPC_SetTarget(Transform targetTransform)
        {
            chaseTarget = targetTransform;
        }

        #endregion
    }
} 
