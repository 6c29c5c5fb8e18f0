/*
 * A shootable whose Shoot only raises the onUse event wired in the Inspector; the actor argument
 * is not read.
 */
using UnityEngine;
using UnityEngine.Events;
using Fusion;

namespace ThrowBuild
{
    public class Gun2 : NetworkBehaviour, IShootable
    {
        [SerializeField]
        private UnityEvent onUse;

        public UnityEvent OnShoot { get => onUse; private set => onUse = value; }

        public void Shoot(GameObject actor)
        {
            onUse?.Invoke();
        }
    }
}
