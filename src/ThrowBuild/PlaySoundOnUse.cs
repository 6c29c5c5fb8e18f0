/*
 * Plays the assigned clip once at this object's position at a volume from 0 to 1 whenever PlayClip
 * is called, using a temporary one-shot audio source.
 */
using UnityEngine;
using Fusion;

namespace ThrowBuild
{
    public class PlaySoundOnUse : NetworkBehaviour
    {
        [Range(0f, 1f)]
        [SerializeField] private float volume = 0.4f;
        [SerializeField] private AudioClip clip;

        public void PlayClip()
        {
            AudioSource.PlayClipAtPoint(clip, transform.position, volume);
        }
    }
}
