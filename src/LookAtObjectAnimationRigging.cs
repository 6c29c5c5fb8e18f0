/*
 * Blends the Rig's weight toward 1 after T and toward 0 after Y, closing about Time.deltaTime * 10
 * of the remaining gap each frame, roughly 16% at 60 fps.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class LookAtObjectAnimationRigging : MonoBehaviour
{
    private Rig rig;
    private float targetWeight = 0f;

    void Awake()
    {
        rig = GetComponent<Rig>();
    }

    void Update()
    {
        rig.weight = Mathf.Lerp(rig.weight, targetWeight, Time.deltaTime * 10f);

        if (Input.GetKeyDown(KeyCode.T))
        {
            targetWeight = 1f;
        }

        if (Input.GetKeyDown(KeyCode.Y))
        {
            targetWeight = 0f;
        }
    }
}
