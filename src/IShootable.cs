/*
 * Shooting contract: Shoot takes the acting GameObject, and OnShoot exposes an event.
 */
using UnityEngine;
using UnityEngine.Events;

public interface IShootable
{
    public UnityEvent OnShoot { get; }
    public void Shoot(GameObject actor);
}
