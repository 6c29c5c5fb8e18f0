/*
 * Turns a cannon from keyboard input while CanonOperated is true. W and S pitch the barrel child
 * about its own local X axis, A and D turn the whole object about its local Y axis, and Z gives up
 * control. Code outside this class must set CanonOperated to true to start steering. The movement
 * methods use barrel, which Start looks up by child name, so they need Start to have run first.
 */
using UnityEngine;
using Fusion;

namespace ThrowBuild
{
    public class CanonBehaviour : NetworkBehaviour
    {
        /// <summary>
        /// Degrees per second, scaled by Time.deltaTime, so holding W for one second pitches the
        /// barrel 4 degrees at any frame rate.
        /// </summary>
        private float upDownRotationSpeed = 4f;
        private float leftRightRotationSpeed = 3f;
        public Transform barrel;
        public bool CanonOperated { get; set; }

        private void Start()
        {
            barrel = gameObject.transform.Find("Barrel");
        }

        void Update()
        {
            if (CanonOperated)
            {
                if (Input.GetKey(KeyCode.W))
                {
                    CanonMoveUp();
                }
                if (Input.GetKey(KeyCode.S))
                {
                    CanonMoveDown();
                }
                if (Input.GetKey(KeyCode.A))
                {
                    CanonMoveLeft();
                }
                if (Input.GetKey(KeyCode.D))
                {
                    CanonMoveRight();
                }
                if (Input.GetKeyDown(KeyCode.Z))
                {
                    CanonOperated = false;
                }
            }
        }
        public void CanonMoveUp()
        {
            barrel.Rotate(Vector3.left, upDownRotationSpeed * Time.deltaTime, Space.Self);
        }

        public void CanonMoveDown()
        {
            barrel.Rotate(Vector3.right, upDownRotationSpeed * Time.deltaTime, Space.Self);
        }

        public void CanonMoveLeft()
        {
            // Left and right turn this transform rather than the barrel, so the barrel turns with
            // the base and keeps its pitch.
            transform.Rotate(Vector3.down, leftRightRotationSpeed * Time.deltaTime, Space.Self);
        }

        public void CanonMoveRight()
        {
            transform.Rotate(Vector3.up, leftRightRotationSpeed * Time.deltaTime, Space.Self);
        }
    }
}
