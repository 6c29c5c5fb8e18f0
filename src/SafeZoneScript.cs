using UnityEngine;
using TMPro;
using Fusion;


/// <summary>
/// Marks players inside or outside the zone; only the state authority changes the flag.
/// </summary>
public class SafeZoneScript : NetworkBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    //In the saftey zone
    public void OnTriggerEnter(Collider other)
    {
        if (HasStateAuthority)
        {
            if (other.gameObject.tag == "Player")
            {
                Debug.Log("Player has entered the safe zone");
                // The avatar script sits on the root, since the collider tagged Player may be a
                // child object.
                other.gameObject.transform.root.GetComponent<PlayerAvatarScript>().isInSafeZone = true;

            }
        }
    }
    //outside the safety zone
    public void OnTriggerExit(Collider other)
    {
        if (HasStateAuthority)
        {
            if (other.gameObject.tag == "Player")
            {
                Debug.Log("Player has exited the safe zone");
                other.gameObject.transform.root.GetComponent<PlayerAvatarScript>().isInSafeZone = false;

            }
        }
    }
}
