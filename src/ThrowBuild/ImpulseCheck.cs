/*
 * Turns hits on a player's body part into damage, knockback and a hit effect. On Spawned it finds
 * the owning PlayerAvatarScript at the hierarchy root and a scene text object. Collisions are
 * acted on only by the instance with state authority, which then broadcasts the effect to all
 * clients.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fusion;
using TMPro;
using UnityEngine.Audio;
using Unity.VisualScripting;

namespace ThrowBuild
{
    public class ImpulseCheck : NetworkBehaviour 
    {
        // 撞击力度
        [Networked]
        private float Force { get; set; }
        public PlayerAvatarScript ragdollPlayerController;
        TMP_Text DamageText;

        Queue<float> impulseQueue = new Queue<float>();

        public override void Spawned() 
        {
            // Uses transform.root, so this component must sit under an object whose root holds the
            // PlayerAvatarScript.
            ragdollPlayerController = transform.root.GetComponent<PlayerAvatarScript>();

            // Needs an object named Damage_Text with a TMP_Text component in the scene when this
            // spawns.
            DamageText = GameObject.Find("Damage_Text").GetComponent<TMP_Text>();

        }
        // 撞击伤害
        private void OnCollisionEnter(Collision other) 
        {
            // 开启状态权限的玩家才能检测
            if (HasStateAuthority) 
            {
                // A hand deals 30 damage only while its Punch component reports IsPunching; a
                // bullet deals 20 on any contact. Both push the player with force 500 along the
                // striker's forward direction.
                if (other.gameObject.CompareTag("Hand"))
                {
                    if (other.gameObject.GetComponent<Punch>().IsPunching)
                    {
                        ragdollPlayerController.Damage(30);
                        ragdollPlayerController.Knockback(500f, other.gameObject.transform.forward);

                        // The effect appears at the first contact point of the collision.
                        RPC_PlayHitEffect(other.GetContact(0).point);
                    }
                }
                else if (other.gameObject.CompareTag("Bullet"))
                {
                    ragdollPlayerController.Damage(20);
                    ragdollPlayerController.Knockback(500f, other.gameObject.transform.forward);
                    RPC_PlayHitEffect(other.GetContact(0).point);
                }
            }
        }

        /// <summary>
        /// Sent from the state authority and run on every client. Each client spawns its own local
        /// effect, which removes itself after one second.
        /// </summary>
        [Rpc(RpcSources.StateAuthority, RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
        void RPC_PlayHitEffect(Vector3 hitPoint)
        {
            GameObject hitEffect = GameObject.Instantiate(ragdollPlayerController.hitEffectPrefab, hitPoint, Quaternion.identity);
            Destroy(hitEffect, 1);
        }
    }
}
