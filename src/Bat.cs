using Fusion;
using UnityEngine;

/// <summary>
/// Plays its Animation component when hit, if one is assigned.
/// </summary>
public class Bat : MonoBehaviour
{
    private Animation _animation;

    public void Hit()
    {
        if (_animation != null)
        {
            _animation.Play();
        }
    }
}
