/*
 * Shrinks a dust storm on the state authority and sizes the particle shape on every peer. Time
 * runs at double speed; from 30 to 270 the scale is (300 - time) / 30, so 9 at 30 and 5 at 150,
 * and the shape is 30 times that.
 */
using Fusion;
using UnityEngine;

public class DustStormScript : NetworkBehaviour
{
    public ParticleSystem dustStorm;

    ParticleSystem.ShapeModule shape;

    float time;

    public override void Spawned()
    {
        shape = dustStorm.shape;
    }

    public override void Render()
    {
        if (HasStateAuthority)
        {
            time += Time.deltaTime* 2;
            Debug.Log("DustStormScript : "+time);
            if(time >= 30 && time < 270)
            {
                transform.localScale = new Vector3((300 - time) / 30, 1, (300 - time) / 30);
            }
        }

        SetDustStormScale();
    }

    void SetDustStormScale()
    {
        shape.scale = new Vector3(transform.localScale.x * 30, transform.localScale.z * 30, 30);
    }
}
