using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// Currently has no behaviour of its own.
/// </summary>
public class CGrid : MonoBehaviour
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
