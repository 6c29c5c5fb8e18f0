/*
 * At Start, welds this object to aroundLid by connecting its FixedJoint to that object's
 * Rigidbody.
 */
using UnityEngine;
using Fusion;

public class LidBehaviour : NetworkBehaviour
{
    FixedJoint _fixedJoint;

    public GameObject aroundLid;

    void Start()
    {
        _fixedJoint = GetComponent<FixedJoint>();
        _fixedJoint.connectedBody = aroundLid.GetComponent<Rigidbody>();
    }
}
