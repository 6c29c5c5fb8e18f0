using UnityEngine;

/// <summary>
/// Empty component, apparently used only as a marker on item objects.
/// </summary>
public class Item : MonoBehaviour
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
