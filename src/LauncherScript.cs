/*
 * Lifts a platform and launches an object. Once ActivateLauncher is called, a collision with an
 * object tagged Source records its Rigidbody and starts the cycle. Update raises the launcher to
 * maxHeight, lowers it to the height recorded in Start, then deactivates it. Until then,
 * FixedUpdate pushes the recorded body upward on each physics step.
 */
using UnityEngine;

public class LauncherScript : MonoBehaviour
{
    public float liftSpeed = 250f;
    public float maxHeight = 30f;
    public float initialHeight;

    /// <summary>
    /// Impulse applied on every physics step once launched, while the launcher is active.
    /// </summary>
    private float launchForce = 200f;

    private bool isActivated = false;
    private bool isLaunched = false;
    private bool isLifting = false;

    public GameObject launchedObject;
    public Rigidbody rb;

    public void ActivateLauncher()
    {
        isActivated = true;
    }

    public void DeactivateLauncher()
    {
        isActivated = false;
    }

    void Start()
    {
        initialHeight = transform.position.y;
    }

    void OnCollisionEnter(Collision collision)
    {
        if(isActivated)
        {
            if (collision.gameObject.CompareTag("Source"))
            {
                launchedObject = collision.gameObject;
                rb = launchedObject.GetComponent<Rigidbody>();
                isLaunched = true;
                isLifting = true;
            }
        }
    }

    void FixedUpdate()
    {
        // 날아가는 오브젝트 유지
        if (isLaunched && isActivated)
        {
            rb.AddForce(Vector3.up * launchForce, ForceMode.Impulse);
        }
    }

    void Update()
    {
        if (isActivated)
        {
            // MoveTowards never overshoots: at liftSpeed 250 and a 0.02 s frame it moves 5 units,
            // so rising 30 units takes six frames. Within 0.01 of either end, the next branch
            // flips direction or stops.
            if (isLifting && maxHeight - transform.position.y > 0.01)
            {
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, maxHeight, transform.position.z), liftSpeed * Time.deltaTime);
            }
            else if (isLifting && maxHeight - transform.position.y < 0.01)
            {
                isLifting = false;
            }
            else if (!isLifting && transform.position.y - initialHeight > 0.01)
            {
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, initialHeight, transform.position.z), liftSpeed * Time.deltaTime);
            }
            else if (!isLifting && transform.position.y - initialHeight < 0.01)
            {
                // Deactivating also ends the upward impulses in FixedUpdate.
                isActivated = false;
            }
        }
    }
}
