using UnityEngine;

/// <summary>
/// Relay on a frame piece forwarding to the CGolem found on this object or its parents.
/// </summary>
public class CGolemFrame : MonoBehaviour
{
    // Start is called before the first frame update
    
    void Start()
    {
        
    }
    public int getState()
    {
        return GetComponentInParent<CGolem>().getState();
    }

    public void isOnFrame(bool needsRepo, Vector3 repoTo)
    {
        GetComponentInParent<CGolem>().isOnFrame(needsRepo, repoTo);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
