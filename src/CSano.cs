/*
 * Hides or shows the object by switching the MeshRenderers on it and its active children; getThis
 * returns the component itself.
 */
using UnityEngine;

public class CSano : MonoBehaviour
{
    void Start()
    {
        
    }
    public CSano getThis()
    {
        return this;
    }
    public void deactivate()
    {
        foreach (MeshRenderer r in GetComponentsInChildren<MeshRenderer>())
        {
            r.enabled = false;
        }
    }
    public void activate()
    {
        foreach (MeshRenderer r in GetComponentsInChildren<MeshRenderer>())
        {
            r.enabled = true;
        }
    }
    void Update()
    {
        
    }
}
