using UnityEngine;

/// <summary>
/// Marker component with no behavior of its own.
/// </summary>
public class SpecialItem:MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }
}
