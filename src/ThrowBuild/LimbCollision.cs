/*
 * Declares an empty network behaviour for limb collision, with no fields or methods.
 */
using UnityEngine;
using Fusion;

namespace ThrowBuild
{
    public class LimbCollision : NetworkBehaviour
    {
    }
}
