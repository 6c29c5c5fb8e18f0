using Fusion;
using UnityEngine;

/// <summary>
/// Moves up and down by 1 unit and launches any player that lands on it.
/// </summary>
public class TrampolineBehaviour : MonoBehaviour
{
    public float speed = 1.5f;
    public Vector3 startPosition;
    public Vector3 endPosition;
    public GameObject playerBodyToBeShooted;

    private void OnCollisionEnter(Collision collision)
    {
        // The player tag sits on the parent of the colliding body part; a collider without a parent
        // is not a player part.
        if (collision.gameObject.transform.parent != null && collision.gameObject.transform.parent.CompareTag("Player"))
        {
            playerBodyToBeShooted = collision.gameObject;
            // Every rigidbody of the player gets the impulse, so a ragdoll rises as one body.
            Rigidbody[] rbLs = playerBodyToBeShooted.transform.parent.GetComponentsInChildren<Rigidbody>();
            foreach (var rb in rbLs)
            {
                // Add an upward force to the player when they collide with the platform
                rb.AddForce(Vector3.up * 25.0f, ForceMode.Impulse);

            }
        }
    }


    private void Start()
    {
        // Set the start and end positions of the platform's movement
        startPosition = transform.position;
        // Travel range is 1 unit above the starting point.
        endPosition = startPosition + Vector3.up * 1f;
    }

    // Update is called once per frame
    private void Update()
    {
        TrampolineMove();
    }

    //platform moving
    private void TrampolineMove()
    {
        //using ping-pong to make it move up and down
        float sinValue = Mathf.PingPong(Time.time * speed, 1.0f);
        // set platform's position value
        transform.position = Vector3.Lerp(startPosition, endPosition, sinValue);
    }
}
