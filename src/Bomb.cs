/*
 * A bomb that, once Party is called for a hand holding an object, blinks between its idle and
 * emissive materials and then explodes. The explosion plays feedback on all clients, hides and
 * freezes the bomb, and detaches it from the holder's hand. It then damages and knocks back each
 * avatar in range once, with linear falloff, and despawns the bomb one second later.
 */
using System.Collections;
using System.Collections.Generic;
using Fusion;
using MoreMountains.Feedbacks;
using Unity.VisualScripting;
using UnityEngine;

public class Bomb : NetworkBehaviour, IParty
{
     public int explosionDelay = 3;
    public float explosionRadius = 9f;
    public float maxExplosionDamage = 300f;
    public float maxExplosionKnockBack = 2000f;

    private float idleDuration;
    private bool explosionComplete = false;
    private float emissionDuration = .15f;
    public int emissionTimePerSec = 2;
    [SerializeField] private NetworkPrefabRef explosionEffect;
    private NetworkObject explosionEffectObject;

    private Coroutine explosionCoroutine;
    private Coroutine effectRemoveCoroutine;
    private Material idleMaterial;
    public Material emitMaterial;

    private Renderer _renderer;

    public MMFeedbacks explodeFeedback;
    private MeshRenderer _meshRenderer;

    public override void Spawned()
    {
       _renderer = gameObject.GetComponent<Renderer>();
       // Caches the renderer's own material instance as the idle material, which ToggleMaterial
       // compares against.
       idleMaterial = _renderer.material;
       // Makes each blink cycle last 0.5 seconds: 0.5 - 0.15 = 0.35 seconds idle after 0.15
       // seconds emissive.
       idleDuration = .5f - emissionDuration;

       _meshRenderer = GetComponent<MeshRenderer>();
    }

    public void Party(PlayerAvatarScript playerAvatarScript, bool isRightHand)
    {
        if (isRightHand)
        {
            if (playerAvatarScript.rightObjectAttached)
            {
                explosionCoroutine = StartCoroutine(ExplodeAfterDelay(playerAvatarScript, isRightHand));
                Debug.Log("$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$");
            }
        }
        else
        {
            if (playerAvatarScript.leftObjectAttached)
            {
                Debug.Log("$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$");
                explosionCoroutine = StartCoroutine(ExplodeAfterDelay(playerAvatarScript, isRightHand));
            }
            
        }
        
    }

    IEnumerator ExplodeAfterDelay(PlayerAvatarScript playerAvatarScript, bool isRightHand)
    {
        // Runs explosionDelay * emissionTimePerSec cycles of 0.5 seconds each. With 3 and 2 that
        // is six cycles, or 3 seconds; changing emissionTimePerSec changes the count but not the
        // cycle length.
        for (int i = 0; i < explosionDelay * emissionTimePerSec; i++)
        {
           Debug.Log("bomb delay");
           RPC_ToggleMaterial();
           yield return new WaitForSeconds(emissionDuration);
           RPC_ToggleMaterial();
           yield return new WaitForSeconds(idleDuration);
        }

        Explode(playerAvatarScript, isRightHand);
        Debug.Log("explosion############################");
    }

    void Explode(PlayerAvatarScript playerAvatarScript, bool isRightHand)
    {
        // After the first call this flag makes any later call do nothing.
        if(!explosionComplete)
        {
            explosionComplete = true;
            RPC_InstantiateExplodeEffect();

            // Frozen and hidden, the bomb stays invisible for the one second before it is
            // despawned.
            GetComponent<Rigidbody>().isKinematic = true;
            _meshRenderer.enabled = false;

            effectRemoveCoroutine = StartCoroutine(EffectRemove());

            Debug.Log("explosion successful");

            // Clears the holder's grip the way a release does, so the hand does not keep a
            // reference to a despawning object and its punch button comes back.
            if (isRightHand)
            {
                playerAvatarScript.rightHandPickableItemDetecter.RPC_DetachObject();
            }
            else
            {
                playerAvatarScript.leftHandPickableItemDetecter.RPC_DetachObject();
            }

            // OverlapSphere can return several colliders from one avatar. The list ensures each
            // avatar is hit only once, measured from the first of its colliders returned.
            Collider[] colliders = Physics.OverlapSphere(transform.position, explosionRadius);
            List<PlayerAvatarScript> damagedPlayerAvatars = new List<PlayerAvatarScript>();

            foreach(Collider hit in colliders)
            {
                PlayerAvatarScript playerAvatarScriptComponent = hit.GetComponentInParent<PlayerAvatarScript>();
                if(playerAvatarScriptComponent != null && !damagedPlayerAvatars.Contains(playerAvatarScriptComponent))
                {
                    Debug.Log("PlayerAvatarScript Detected");

                    // Points from the bomb to the hit collider's transform; its length is the
                    // distance used for the falloff below.
                    Vector3 explosionForce = hit.transform.position - gameObject.transform.position;
                    // Linear falloff: at 3 units out of 9, power is 0.667, giving 200 damage and a
                    // 1333 knockback. Hits near the edge give values near zero, and a collider whose
                    // origin lies past the edge gets none.
                    float explosionPower = Mathf.Clamp01((explosionRadius - explosionForce.magnitude) / explosionRadius);
                    playerAvatarScriptComponent.Damage(explosionPower * maxExplosionDamage);
                    playerAvatarScriptComponent.Knockback(explosionPower * maxExplosionKnockBack, explosionForce);

                    damagedPlayerAvatars.Add(playerAvatarScriptComponent);
                }
            }
        
        }
    }
    
    [Rpc(RpcSources.StateAuthority , RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_ToggleMaterial()
    {
        ToggleMaterial();
    }

    /// <summary>
    /// Any material other than the cached idle one switches back to idle.
    /// </summary>
    public void ToggleMaterial()
    {
        if(_renderer.material == idleMaterial)
        {
            _renderer.material = emitMaterial;
                
        }
        else
        {
            _renderer.material = idleMaterial;
            
        }

    }

    
    [Rpc(RpcSources.StateAuthority , RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_InstantiateExplodeEffect()
    {
        Debug.Log("instantiate");
        // 폭발 이펙트
        explodeFeedback?.PlayFeedbacks();

    }

    /// <summary>
    /// The one second delay lets the explosion feedback play before the network object is
    /// despawned.
    /// </summary>
    IEnumerator EffectRemove()
    {
        yield return new WaitForSeconds(1f);
        Runner.Despawn(GetComponent<NetworkObject>());
    }
}
