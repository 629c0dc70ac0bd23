using UnityEngine;

/// <summary>
/// This holds no logic; it only gives wall objects ICollidable.
/// </summary>
public class CWall : MonoBehaviour, ICollidable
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
