/*
 * An enemy that loops through fixed patrol points and switches to the shared chase and attack
 * logic when it has a target. On Start it adds the world positions of patrolPointsParent's
 * children to patrolPoints, in child order. Later moves of those child objects do not change the
 * stored points.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Fusion;

namespace ThrowBuild
{
    public class EnemyB : Enemy
    {
        public GameObject patrolPointsParent;
        public List<Vector3> patrolPoints;
        int currentPatrolIndex = 0;

        private void Start()
        {
            for (int i = 0; i < patrolPointsParent.transform.childCount; i++)
            {
                patrolPoints.Add(patrolPointsParent.transform.GetChild(i).position);
            }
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
            else if (patrolPoints.Count > 0)
            {
                RoutePatrol();
            }
        }

        /// <summary>
        /// Takes the next point only after the previous one has been reached, then advances the
        /// index with wraparound. With three points, the order is 0, 1, 2, 0.
        /// </summary>
        void RoutePatrol()
        {
            if (patrolPoints.Count == 0)
                return;

            if (!walkPointSet)
            {
                walkPoint = patrolPoints[currentPatrolIndex];
                currentPatrolIndex = (currentPatrolIndex + 1) % patrolPoints.Count;
                walkPointSet = true;
            }

            agent.SetDestination(walkPoint);

            // Coming within 1 unit clears walkPointSet, so the next call takes the following
            // point.
            Vector3 distanceToWalkPoint = transform.position - walkPoint;

            // Walkpoint reached
            if (distanceToWalkPoint.magnitude < 1f)
                walkPointSet = false;
        }
    }
}
