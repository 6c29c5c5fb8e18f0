using UnityEngine;
using Random = UnityEngine.Random;

public class CatapultScript : MonoBehaviour
{
    [SerializeField]
    private GameObject ThrowCollider;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Launches any body entering the trigger up and to the left. This assumes the body has a
    /// Rigidbody.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        other.gameObject.GetComponent<Rigidbody>().AddForce(Vector3.up * 800f);
        other.gameObject.GetComponent<Rigidbody>().AddForce(Vector3.left * 500f);
    }
}
