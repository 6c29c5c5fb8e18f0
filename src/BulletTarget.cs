using UnityEngine;

/// <summary>
/// This component carries no behavior.
/// </summary>
public class BulletTarget : MonoBehaviour
{
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
