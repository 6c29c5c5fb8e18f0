/*
 * While ShootCamOn is true, LateUpdate eases the camera's rotation toward the target's and moves a
 * damped point toward the target. It then places the camera distanceFromTarget behind that point
 * along its forward axis, at the fixed world height camHeight, and aims it at the point.
 */
using UnityEngine;
using Fusion;

namespace ThrowBuild
{
    public class ShootCamFollow : NetworkBehaviour
    {
        [SerializeField] private Transform thisTransform;
        public Transform target;
        
        public float distanceFromTarget = 2f;
        public float camHeight = 1f;
        public float rotationDamp = 4f;
        public float posDamp = 4f;
        
        void Awake()
        {
            thisTransform = GetComponent<Transform>();
        }

        void LateUpdate()
        {
            if(ShootCamOn)
            {
                // vel starts at zero every frame, so SmoothDamp carries no speed from one frame to
                // the next.
                Vector3 vel = Vector3.zero;
                thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation, target.rotation, rotationDamp * Time.deltaTime); 
                Vector3 posWithDamp = thisTransform.position = Vector3.SmoothDamp(thisTransform.position, target.position, ref vel, posDamp * Time.deltaTime);

                thisTransform.position = posWithDamp - thisTransform.forward * distanceFromTarget;
                thisTransform.position = new Vector3(thisTransform.position.x , camHeight , thisTransform.position.z);

                thisTransform.LookAt(posWithDamp);
            }
        }

        public bool ShootCamOn { get; set; }
    }
}
