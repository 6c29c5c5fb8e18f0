using Fusion;
using UnityEngine;

/// <summary>
/// Plays its Animation component when hit, if it has one.
/// </summary>
public class Bat : MonoBehaviour
{
    private Animation _animation;

    void Awake()
    {
        _animation = GetComponent<Animation>();
    }

    public void Hit()
    {
        if (_animation != null)
        {
            _animation.Play();
        }
    }
}
