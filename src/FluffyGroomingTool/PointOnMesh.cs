/*
 * Holds a position on a mesh together with three triangle indices and three vertex positions.
 */
using UnityEngine;

namespace FluffyGroomingTool
{
    public struct PointOnMesh
    {
        public Vector3 pos;
        public int triangleIndex1;
        public int triangleIndex2;
        public int triangleIndex3;
        public Vector3 vertex1;
        public Vector3 vertex2;
        public Vector3 vertex3;
    }
}
